namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 资源类型（EntityResource.Type / TaskObject.ResourceType）
	/// </summary>
	public enum InfoResourceType
	{
		Mail = -1,
		Job = -3
	}
}

using System;
using System.Windows.Forms;
using System.Collections;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.DataManage.Entity;

namespace CPTMain
{
	/// <summary>
	/// Summary description for SystemValidate.
	/// </summary>
	public class SystemValidate
	{
		public SystemValidate()
		{
		}

		public static bool validateEmpty(string str)
		{
			return str=="";
		}

		/// <summary>
		/// True when a node of the tree is selected.
		/// </summary>
		public static bool validateSelect(TreeView tv)
		{
			return (tv.SelectedNode!=null);
		}

		/// <summary>
		/// Returns false when newdirid is a descendant of olddirid at any depth, by walking the
		/// child directories recursively. A move onto olddirid itself is not caught here.
		/// </summary>
		public static bool validateMovedir(int olddirid,int newdirid)
		{
			ArrayList idarr=EntityDirectory.GetChildDirID(olddirid);
			for(int i=0;i<idarr.Count;i++)
			{
				if(Convert.ToInt32(idarr[i])==newdirid)
				{
					return false;
				}
				if(!validateMovedir(Convert.ToInt32(idarr[i]),newdirid))
				{
					return false;
				}
			}
			return true;
		}
	}
}

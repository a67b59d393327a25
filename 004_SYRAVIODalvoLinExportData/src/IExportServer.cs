/*
 * Defines the host services handed to export modules through InitialFromServer: string settings
 * keyed by group and tag, plus login checks.
 */
namespace SYRAVIO.DalvoLin.ExportData
{
    public interface IExportServer
    {
        string GetExportSetting(string Group, string Tag);
        void SaveExportSetting(string Group, string Tag, string Value);
        bool Login(string Username, string Password);
        bool IsActiveAccount(string Username);
    }
}

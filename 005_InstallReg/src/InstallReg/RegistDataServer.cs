/*
 * Exposes install registration values from one HKEY_LOCAL_MACHINE subkey through
 * IConnectAppServer. The constructor opens or creates that key and clears any old RegError value,
 * and the properties then read SN, Proxy and ApplicationID from the same shared key. ReadMac takes
 * a MAC address from WMI network adapter data.
 */
using System;
using System.Security;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using SYRAVIO.DalvoLin.ConnectAppServer;
using System.Management;
using Microsoft.Win32;
namespace InstallReg
{
	using ConnectAppServer = SYRAVIO.DalvoLin.ConnectAppServer.ConnectAppServer;
	/// <summary>
	/// Dane rejestracji instalowanego programu odczytywane z rejestru
	/// </summary>
	class RegistDataServer:IConnectAppServer
	{
		/// <summary>
		/// Shared by all members; CreateSubKey returns it writable, so the setters can write to it.
		/// </summary>
		RegistryKey m_RegKey;
		[STAThread]
		static void Main(string[] Argvs)
		{
           RegistDataServer DataServer=new RegistDataServer();
		}
		string IConnectAppServer.SN
		{
			get
			{
				return m_RegKey.GetValue("SN").ToString();
			}
		}
		string IConnectAppServer.ProxySetting
		{
			get
			{
				return m_RegKey.GetValue("Proxy").ToString();
			}
		}
		int IConnectAppServer.ApplicationID
		{
			get
			{
				// A missing value comes back as null, which Convert.ToInt32 turns into 0.
				return Convert.ToInt32(m_RegKey.GetValue("ApplicationID"));
			}
		}
		string UserName
		{
			get
			{
				return m_RegKey.GetValue("UserName").ToString();
			}
		}
		string CompanyName
		{
			get
			{
				return m_RegKey.GetValue("CompanyName").ToString();
			}
		}
		internal RegistDataServer()
		{
			
			m_RegKey=Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\TempInfo");
			// Passing false means no exception is thrown when RegError is absent.
			m_RegKey.DeleteValue("RegError",false);
		}
		void IConnectAppServer.ServiceCompleted(ConnectAppServer  ConnectServer)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		private void SetErrorInfo(string ErrorInfo)
		{
			m_RegKey.SetValue("RegError",ErrorInfo);
		}
		private void SetSN(string MAC)
		{
			m_RegKey.SetValue("SN",MAC);
		}
		private void Close()
		{
			m_RegKey.Close();
		}
		///<summary>
		///         odczyt MAC adress
		///</summary>
		private static string ReadMac()
		{
			try
			{
				string mScope  = "Win32_NetworkAdapterConfiguration";
				string strNull = "";
				string strMac  = strNull;
				
				 ManagementClass managementClass   = new ManagementClass(mScope);
				 ManagementObjectCollection moc2   = managementClass.GetInstances();
				 // Takes the first IP-enabled adapter, disposing each object it inspects.
				 foreach (ManagementObject mo in moc2)
				 {
					 if((Boolean)mo["IPEnabled"])
					 {
						 strMac=(mo["MacAddress"].ToString()); 
						 mo.Dispose();
						 break;
					 }
					 mo.Dispose();
				 }
				// No IP-enabled adapter leaves strMac empty, which is reported with the same
				// marker as a WMI failure.
				if(strMac=="")
					return "MAC_Address_Error";

				return strMac;
			}
			catch
			{
				return "MAC_Address_Error";
			}
		}



	}
	
}

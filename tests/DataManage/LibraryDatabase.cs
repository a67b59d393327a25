using System;
using System.IO;
using System.Runtime.CompilerServices;
using SYRAVIO.GeneralBase;
using SYRAVIO.GeneralBase.DBAccess;
using Xunit;

namespace SYRAVIO.Tests.DataManage
{
	/// <summary>
	/// Every test that hands a database to EntityBase's static operator joins this collection, so none runs beside another.
	/// </summary>
	[CollectionDefinition("Database", DisableParallelization = true)]
	public class DatabaseCollection { }

	/// <summary>
	/// A fresh datamanage.mdb made by the Jet stand-in from the shipped schema, handed to the entities as Schedule.Main does.
	/// </summary>
	public abstract class LibraryDatabase : IDisposable
	{
		protected readonly string m_Dir = Path.Combine(Path.GetTempPath(), "dm-" + Guid.NewGuid().ToString("N"));
		protected readonly DBOperator m_DBO;

		protected LibraryDatabase()
		{
			Directory.CreateDirectory(m_Dir);
			m_DBO = OpenShipped("datamanage");
			EntityBase.InitialDBOperator(m_DBO);
		}

		/// <summary>
		/// Opens m_Dir\Name.mdb, made from 007_SYRAVIOVALBETOR/app/Name.sql.
		/// </summary>
		protected DBOperator OpenShipped(string Name)
		{
			File.Copy(Path.Combine(AppDir(), Name + ".sql"), Path.Combine(m_Dir, Name + ".sql"));
			return DBOperator.CreateInstance(1, m_Dir + "\\" + Name + ".mdb");
		}

		private static string AppDir([CallerFilePath] string Source = "")
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Source), "..", "..", "007_SYRAVIOVALBETOR", "app"));
		}

		public void Dispose()
		{
			m_DBO.CloseConnection();
			Directory.Delete(m_Dir, true);
		}
	}
}

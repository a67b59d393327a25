using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SYRAVIO.Tests.Common
{
	/// <summary>
	/// The main program reads its files from Application.StartupPath, which Mono takes from the
	/// process's command line: under dotnet test that is the test host's folder. A test of the main
	/// program therefore runs its body in a child process started from a temporary copy of the
	/// program folder (out/, without databases, so both are made from the shipped schemas), into
	/// which this test assembly (an exe for that) is copied too.
	/// </summary>
	public static class ProgramFolder
	{
		static readonly string TestDir = AppDomain.CurrentDomain.BaseDirectory;
		static readonly string OutDir = Path.GetFullPath(Path.Combine(TestDir, "..", "..", "out"));

		/// <summary>
		/// Runs the public static method of the type in the child process; the test fails with the
		/// child's output when the method throws or the child does not end within the time.
		/// </summary>
		public static void Run(Type type, string method, int seconds = 120)
		{
			string folder = Path.Combine(Path.GetTempPath(), "syravio-" + Guid.NewGuid().ToString("N"));
			try
			{
				// by cp: under MONO_IOMAP the copy's Image and image folders would be merged
				Shell("cp -r '" + OutDir + "/.' '" + folder + "' && rm -rf '" + folder + "'/*.mdb '" + folder + "/temp' && find '" + TestDir + "' -maxdepth 1 -type f -exec cp -n {} '" + folder + "' ';'");
				ProcessStartInfo start = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(folder, "SYRAVIO.Tests.exe") + "\" " + type.FullName + " " + method);
				start.UseShellExecute = false;
				start.RedirectStandardOutput = true;
				start.RedirectStandardError = true;
				start.WorkingDirectory = folder;
				// the favourites folder and other per-user places stay inside the copy
				start.EnvironmentVariables["HOME"] = folder;
				start.EnvironmentVariables["SYRAVIO_TESTS"] = TestDir;
				using (Process child = Process.Start(start))
				{
					var output = child.StandardOutput.ReadToEndAsync();
					var error = child.StandardError.ReadToEndAsync();
					if (!child.WaitForExit(seconds * 1000))
					{
						child.Kill();
						child.WaitForExit();
						Assert.True(false, method + " did not end in " + seconds + " s\n" + output.Result + error.Result);
					}
					Assert.True(child.ExitCode == 0, method + " failed:\n" + output.Result + error.Result);
				}
			}
			finally
			{
				Shell("rm -rf '" + folder + "'");
			}
		}

		static void Shell(string command)
		{
			using (Process shell = Process.Start(new ProcessStartInfo("sh") { UseShellExecute = false, RedirectStandardInput = true }))
			{
				shell.StandardInput.WriteLine(command);
				shell.StandardInput.Close();
				shell.WaitForExit();
				Assert.Equal(0, shell.ExitCode);
			}
		}

		/// <summary>
		/// The child: runs the method named on the command line, exits 1 with the error if it throws.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			int code = 0;
			try
			{
				Type type = Assembly.GetExecutingAssembly().GetType(args[0], true);
				type.GetMethod(args[1], BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
			}
			catch (TargetInvocationException err)
			{
				Console.Error.WriteLine(err.InnerException);
				code = 1;
			}
			// the search manager's threads are not waited for
			Environment.Exit(code);
			return code;
		}

		/// <summary>
		/// A field of a control (the main window keeps its designer fields private).
		/// </summary>
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		/// <summary>
		/// The text of a message the program shows (its own FrmMessage, or Mono's message box), null
		/// for other forms.
		/// </summary>
		public static string MessageText(Form form)
		{
			if (form.GetType().Name == "FrmMessage")
				return form.Controls.Find("lblStarInfo", true)[0].Text;
			FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			return text == null ? null : (string)text.GetValue(form);
		}
	}
}

/*
 * Copies an executable stored in the MSI Binary table to the temp folder, runs it hidden, sets
 * ISLIGHTROOMINSTALLED from its exit code, and then deletes the copy.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace Solvanex.CustomActions
{
	public class HasInstalledLightroom
	{
		const string LightroomVersionsExtractedExeName = "lightroom-versions-op10.exe";
		const string LightroomVersionsBinaryKey = "LightroomVersionsBinary";
		const string LightroomInstalledPropertyName = "ISLIGHTROOMINSTALLED";

		[CustomAction]		
		public static ActionResult HasInstalledLightroomCustomAction(Session session)
		{			
			string sql = string.Format("SELECT * FROM Binary WHERE Name = '{0}'", LightroomVersionsBinaryKey);
			string extractPath = Path.Combine(Path.GetTempPath(), LightroomVersionsExtractedExeName);

			session.Log("HasInstalledLightroomCustomAction :: Start");
			session.Log("HasInstalledLightroomCustomAction :: {0}", extractPath);

			using (View binaryView = session.Database.OpenView(sql))
			{
				binaryView.Execute();
				using (Record record = binaryView.Fetch())
				{
					// Column 2 of a Binary table row is its Data stream, which is written straight
					// to the temp file that is run below.
					record.GetStream(2, extractPath);
				}
			}

			ProcessStartInfo startInfo = new ProcessStartInfo();
			startInfo.FileName = extractPath;
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = true;

			using (Process process = Process.Start(startInfo))
			{
				// There is no timeout here because ExitCode can only be read once the process has
				// exited.
				process.WaitForExit();
				session.Log("HasInstalledLightroomCustomAction :: {0} exitCode = {1}", LightroomVersionsExtractedExeName, process.ExitCode);
				// Exit code 8 gives "0"; any other code, including 0, gives "1".
				session[LightroomInstalledPropertyName] = process.ExitCode == 8 ? "0" : "1";
			}

			try
			{
				// A failed delete is only logged and leaves the file in the temp folder; the
				// action still returns Success.
				File.Delete(extractPath);
			}
			catch
			{
				session.Log("HasInstalledLightroomCustomAction :: Could not delete {0}", extractPath);
			}

			return ActionResult.Success;
		}
	}
}

/*
 * Runs the command line passed in through CustomActionData as a hidden process and waits up to one
 * minute for it, killing it if it is still running by then.
 */
using System;
using System.Diagnostics;
using Microsoft.Deployment.WindowsInstaller;


namespace Solvanex.CustomActions
{
	public class ExecuteOclCheck
	{
		/// <summary>
		/// Milliseconds, so 60 * 1000 is 60,000, one minute.
		/// </summary>
		const int defaultTimeout = 60 * 1000;

		[CustomAction]		
		public static ActionResult ExecuteOclCheckCustomAction(Session session)
		{			
			string execOclCheckCommandLine = session.CustomActionData["ExecOclCheckCommandLine"];

			session.Log("ExecuteOclCheckCustomAction :: {0}", execOclCheckCommandLine);

			ProcessStartInfo startInfo = new ProcessStartInfo();
			startInfo.FileName = execOclCheckCommandLine;
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = true;


			using (Process process = Process.Start(startInfo))
			{
				// Put a timeout on just in case it deadlocks
				if (!process.WaitForExit(defaultTimeout))
				{
					session.Log("ExecuteOclCheckCustomAction :: oclCheck timed out");
					try 
					{
						process.Kill();
					}
					catch (Exception e)
					{
						session.Log("ExecuteOclCheckCustomAction :: Failed to kill oclCheck {0}", e.Message);
					}
				}
			}

			// Success is returned even after a timeout or a failed kill, so the outcome of this
			// check never halts the install.
			return ActionResult.Success;
		}
	}
}

using System.ComponentModel.Composition;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using Solvanex.ApplicationUpdate.Interfaces.SquirrelClass;
using PostSharp.Patterns.Contracts;

namespace Solvanex.ApplicationUpdate.Interfaces
{
    /// <summary>
    /// Launch app in its latest version.
    /// </summary>
    public interface IApplicationUpdateLauncher
    {
        /// <summary>
        /// Check if there is an application with later version on filesystem and launch it
        /// </summary>
		void LaunchLatestVersion([Required] string appName, string arguments = null);
    }
}

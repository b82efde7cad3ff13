// Stand-in for Microsoft.Deployment.WindowsInstaller.ActionResult (WiX DTF, not served here):
// only the value the code returns.
namespace Microsoft.Deployment.WindowsInstaller
{
    /// <summary>
    /// What a custom action tells Windows Installer when it returns.
    /// </summary>
    public enum ActionResult
    {
        Success
    }
}

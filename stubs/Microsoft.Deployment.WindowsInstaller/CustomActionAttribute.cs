// Stand-in for Microsoft.Deployment.WindowsInstaller.CustomActionAttribute (WiX DTF, not served
// here): marks a static method that Windows Installer calls as a custom action.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }
}

// Stand-in for Microsoft.Deployment.WindowsInstaller.CustomActionData (WiX DTF, not served here):
// the key/value pairs that the scheduling action passes to a deferred custom action.
using System.Collections.Generic;

namespace Microsoft.Deployment.WindowsInstaller
{
    public sealed class CustomActionData : Dictionary<string, string>
    {
    }
}

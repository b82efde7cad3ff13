// Stand-in for Microsoft.WindowsAPICodePack.ApplicationServices (Windows API Code Pack):
// Application Restart and Recovery. Without Windows Error Reporting the registration is only kept.
namespace Microsoft.WindowsAPICodePack.ApplicationServices
{
    public delegate int RecoveryCallback(object state);

    public class RecoveryData
    {
        public RecoveryData(RecoveryCallback callback, object state)
        {
            Callback = callback;
            State = state;
        }

        public RecoveryCallback Callback { get; set; }

        public object State { get; set; }
    }

    public class RecoverySettings
    {
        public RecoverySettings(RecoveryData data, uint interval)
        {
            RecoveryData = data;
            PingInterval = interval;
        }

        public RecoveryData RecoveryData { get; private set; }

        public uint PingInterval { get; private set; }
    }

    public static class ApplicationRestartRecoveryManager
    {
        internal static RecoverySettings Registered { get; private set; }

        public static void RegisterForApplicationRecovery(RecoverySettings settings)
        {
            Registered = settings;
        }

        /// <summary>Returns whether the user cancelled the recovery (never, here).</summary>
        public static bool ApplicationRecoveryInProgress()
        {
            return false;
        }

        public static void ApplicationRecoveryFinished(bool success)
        {
        }
    }
}

/*
 * Lets callers raise the begin and end settings-changed notifications, and switch the
 * user-modified notification on or off.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    public interface ICorrectionSettingsNotifier
    {
        void RaiseBeginSettingsChanged();

        void RaiseEndSettingsChanged();

        void EnableUserModifiedNotification();

        void DisableUserModifiedNotification();
    }
}

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Defines a Dop list listener.
    /// One instamce of this object monitors one list.
    /// </summary>
    public interface IDopListWatcher
    {
        /// <summary>
        /// This method starts the monitoring of the list.
        /// <para>
        /// Every changes on the list will be made through the DopList(or for some of them throught its DopItems)</para>
        /// </summary>
        void StartMonitoring();

        /// <summary>
        /// This method stops the monitoring of the list.
        /// <para>
        /// Every changes on the list will no more be made through the DopList(or for some of them throught its DopItems), but they won't be available.
        /// </para>
        /// </summary>
        void StopMonitoring();
    }
}

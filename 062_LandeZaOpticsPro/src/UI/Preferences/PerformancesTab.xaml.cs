namespace LandeZa.OpticsPro.UI.Preferences
{
    /// <summary>
    /// The performance tab of the preferences window; its data context is the window view model's
    /// PerformancesTab.
    /// </summary>
    public partial class PerformancesTab
    {
        public PerformancesTab()
        {
            InitializeComponent();
        }
    }
}

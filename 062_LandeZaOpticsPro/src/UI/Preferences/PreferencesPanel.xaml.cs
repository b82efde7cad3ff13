namespace LandeZa.OpticsPro.UI.Preferences
{
    /// <summary>
    /// The general tab of the preferences window; its data context is the window view model's
    /// PreferencesPanel.
    /// </summary>
    public partial class PreferencesPanel
    {
        public PreferencesPanel()
        {
            InitializeComponent();
        }
    }
}

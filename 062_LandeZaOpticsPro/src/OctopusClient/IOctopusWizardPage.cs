using System.Windows;

namespace LandeZa.OpticsPro.OctopusClient
{
    /// <summary>
    /// Represents page in Octopus wizard
    /// </summary>
    public interface IOctopusWizardPage
    {
        /// <summary>
        /// Set by the wizard so the page can switch its Next and Back buttons and resize the
        /// wizard.
        /// </summary>
        IWizard Host { get; set; }
        string Caption { get; }
        /// <summary>
        /// Called when the page becomes the visible step.
        /// </summary>
        void ActivatePage();
    }

    /// <summary>
    /// Wizard API for Pages
    /// </summary>
    public interface IWizard
    {
        /// <summary>
        /// Pages set these to control navigation while they are shown.
        /// </summary>
        bool EnableNext { get; set; }
        bool EnableBack { get; set; }
        Visibility VisibleNext { get; set; }
        Visibility VisibleBack { get; set; }

        double Width { get; set; }
        double Height { get; set; }
    }
}

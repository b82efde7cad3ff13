/*
 * Exposes whether lighting preview rectangles are shown, backed by a preferences controller: reads
 * combine a persistent and a temporary flag, writes reach only the persistent one, and a change
 * event from either flag raises ShowRectangles. Cleanup detaches those handlers and saves
 * preferences.
 */
using PelveNex.ViewModel;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Lighting.ViewModel
{
    public class LightingPreferencesViewModel : ViewModelBase
    {
        private readonly PreviewTool.ILightingPreferencesController lightingPreferencesController;

        public LightingPreferencesViewModel([NotNull] PreviewTool.ILightingPreferencesController lightingPreferencesController)
        {
            this.lightingPreferencesController = lightingPreferencesController;
            RegisterEvents();
        }

        public bool ShowRectangles
        {
            // If the temporary flag is on, setting false still leaves this reading true.
            get { return lightingPreferencesController.ShowRectangles || lightingPreferencesController.TemporarilyShowRectangles; }
            set { lightingPreferencesController.ShowRectangles = value; }
        }

        public override void Cleanup()
        {
            // Handlers are removed first so the controller stops calling into this view model,
            // then preferences are saved before base cleanup.
            UnregisterEvents();
            lightingPreferencesController.SavePreferences();
            base.Cleanup();
        }

        private void RegisterEvents()
        {
            lightingPreferencesController.ShowRectanglesChanged += OnShowRectanglesChanged;
            lightingPreferencesController.TemporarilyShowRectanglesChanged += OnShowRectanglesChanged;
        }

        private void UnregisterEvents()
        {
            lightingPreferencesController.ShowRectanglesChanged -= OnShowRectanglesChanged;
            lightingPreferencesController.TemporarilyShowRectanglesChanged -= OnShowRectanglesChanged;
        }

        private void OnShowRectanglesChanged()
        {
            RaisePropertyChanged(() => ShowRectangles);
        }
    }
}

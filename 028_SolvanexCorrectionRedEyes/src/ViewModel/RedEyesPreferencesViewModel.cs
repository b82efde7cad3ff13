/*
 * Exposes the pupil visibility preference for binding. It subscribes to both controller events on
 * construction and unsubscribes in Cleanup, which also saves the preferences.
 */
using System.Linq.Expressions;

using Solvanex.Correction.RedEyes.PreviewTool;

using PelveNex.ViewModel;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.RedEyes.ViewModel
{
    public class RedEyesPreferencesViewModel : ViewModelBase
    {
        private readonly IRedEyesPreferencesController redEyesPreferencesController;

        public RedEyesPreferencesViewModel([NotNull] IRedEyesPreferencesController redEyesPreferencesController)
        {
            this.redEyesPreferencesController = redEyesPreferencesController;

            this.RegisterEvents();
        }

        #region Bindable properties

        public bool ShowPupils
        {
            // The getter shows pupils when either flag is set, but the setter writes only the
            // stored one. For example, with TemporarilyShowPupils true, setting false still reads
            // back true.
            get { return this.redEyesPreferencesController.ShowPupils || this.redEyesPreferencesController.TemporarilyShowPupils; }
            set { this.redEyesPreferencesController.ShowPupils = value; }
        }

        #endregion

        public override void Cleanup()
        {
            this.UnregisterEvents();
            this.redEyesPreferencesController.SavePreferences();
            base.Cleanup();
        }

        #region Event managment

        private void RegisterEvents()
        {
            this.redEyesPreferencesController.ShowPupilsChanged += OnShowPupilsChanged;
            this.redEyesPreferencesController.TemporarilyShowPupilsChanged += OnShowPupilsChanged;
        }

        private void UnregisterEvents()
        {
            this.redEyesPreferencesController.ShowPupilsChanged -= OnShowPupilsChanged;
            this.redEyesPreferencesController.TemporarilyShowPupilsChanged -= OnShowPupilsChanged;
        }

        private void OnShowPupilsChanged()
        {
            // Both controller events end here and produce a single ShowPupils notification.
            this.RaisePropertyChanged(() => this.ShowPupils);
        }

        #endregion
    }
}

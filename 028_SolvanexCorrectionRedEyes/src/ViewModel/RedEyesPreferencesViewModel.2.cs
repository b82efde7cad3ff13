/*
 * Exposes the red-eye pupil preferences to the view. It reads and writes through the controller,
 * saving on every set. It listens to the controller's change events to refresh bindings. The
 * constructor subscribes before loading, so changes made from elsewhere reach the view.
 */
using LandeZa.OpticsPro.Workflow;
using Solvanex.Correction.RedEyes.PreviewTool;
using GalaSoft.MvvmLight;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;
using System;
using System.Windows.Input;

namespace Solvanex.Correction.RedEyes.ViewModel
{
    [NotifyPropertyChanged]
    public class RedEyesPreferencesViewModel : ViewModelBase
    {
        private readonly IRedEyesPreferencesController _controller;

        #region RedEye

        public bool? ShowPupils
        {
            get => _controller.ShowPupils;
            // A null from the view is stored as false, and preferences are saved right after each
            // assignment.
            set { _controller.ShowPupils = value ?? false; _controller.SavePreferences(); }
        }

        public bool? TemporarilyShowPupils
        {
            get => _controller.TemporarilyShowPupils;
            set { _controller.TemporarilyShowPupils = value ?? false; _controller.SavePreferences(); }
        }

        #endregion

        #region Commands

        public ICommand GoToGeneralPreferencesCommand
        {
            get => PreferencesController.GoToGeneralPreferencesCommand;
        }

        #endregion

        #region Constructors

        public RedEyesPreferencesViewModel([NotNull]IRedEyesPreferencesController controller)
        {
            _controller = controller;
            // One handler serves both events and always refreshes both properties, whichever
            // setting changed.
            _controller.ShowPupilsChanged += PupilsModificationAction;
            _controller.TemporarilyShowPupilsChanged += PupilsModificationAction;
            LoadPreferences();
        }

        #endregion

        #region Methods

        private void LoadPreferences()
        {
            // A null property name signals that every property changed, so all bindings re-read
            // the controller.
            RaisePropertyChanged(null);
        }

        private void PupilsModificationAction()
        {
            RaisePropertyChanged(nameof(ShowPupils));
            RaisePropertyChanged(nameof(TemporarilyShowPupils));
        }

        /// <summary>
        /// Only expressions whose property name can be resolved are forwarded; any other expression
        /// is dropped silently.
        /// </summary>
        public override void RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            //Detect Properties of parent description class to call NotifyPropertyChange manually
            if (GetPropertyName(propertyExpression) != null)
                base.RaisePropertyChanged(propertyExpression);
        }

        #endregion
    }
}

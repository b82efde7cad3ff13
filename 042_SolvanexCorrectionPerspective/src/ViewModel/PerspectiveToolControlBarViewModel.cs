/*
 * View model for the perspective tool bar. It exposes one or two color box view models built from
 * tool colors, and it reports whether the current point configuration is valid by mirroring a
 * validator that can be swapped. Update hooks the new validator's ValidityChanged and raises a
 * property change right away. Each later change from the validator raises the change again, and
 * Cleanup unhooks the validator.
 */
using System;
using System.Linq.Expressions;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Tools.ColorBoxViewModel;
using PelveNex.ViewModel;
using Solvanex.Correction.Perspective.PreviewTools;

namespace Solvanex.Correction.Perspective.ViewModel
{
    public class PerspectiveToolControlBarViewModel : ViewModelBase
    {
        private readonly ColorBoxViewModel colorBox1ViewModel;
        private readonly ColorBoxViewModel colorBox2ViewModel;
        private IPointsConfigurationValidator pointsConfigurationValidator;

        /// <summary>
        /// With a single color, ColorBox2ViewModel stays null.
        /// </summary>
        public PerspectiveToolControlBarViewModel(ToolColor toolColor1)
        {
            if (toolColor1 == null)
            {
                throw new ArgumentNullException("toolColor1");
            }

            colorBox1ViewModel = new ColorBoxViewModel(toolColor1);
        }

        /// <summary>
        /// Builds the first color box through the one-color constructor, then checks and builds the
        /// second.
        /// </summary>
        public PerspectiveToolControlBarViewModel(ToolColor toolColor1, ToolColor toolColor2)
            : this(toolColor1)
        {
            if (toolColor2 == null)
            {
                throw new ArgumentNullException("toolColor2");
            }

            colorBox2ViewModel = new ColorBoxViewModel(toolColor2);
        }

        public override void Cleanup()
        {
            // Unhooks the validator before the base cleanup, so no change notification arrives
            // during or after cleanup.
            UnregisterEvents();
            base.Cleanup();
        }

        /// <summary>
        /// Reads the current validator directly, so Update must have been called before this is
        /// read.
        /// </summary>
        public bool IsPointsConfigurationValid
        {
            get
            {
                return pointsConfigurationValidator.IsValid;
            }
        }

        public ColorBoxViewModel ColorBox1ViewModel
        {
            get
            {
                return colorBox1ViewModel;
            }
        }

        public ColorBoxViewModel ColorBox2ViewModel
        {
            get
            {
                return colorBox2ViewModel;
            }
        }

        /// <summary>
        /// The old validator is unhooked before the null check, so a null argument throws and
        /// leaves no validator subscribed.
        /// </summary>
        public void Update(IPointsConfigurationValidator validator)
        {
            if (pointsConfigurationValidator != null)
            {
                UnregisterEvents();
            }

            if (validator == null)
            {
                throw new ArgumentNullException("validator");
            }

            pointsConfigurationValidator = validator;
            RegisterEvents();
            // Raising at once lets bindings pick up the new validator's state even if that
            // validator never reports a change.
            OnValidityChanged();
        }

        private void RegisterEvents()
        {
            pointsConfigurationValidator.ValidityChanged += OnValidityChanged;
        }

        private void UnregisterEvents()
        {
            // The null guard lets Cleanup run when Update was never called.
            if (pointsConfigurationValidator != null)
            {
                pointsConfigurationValidator.ValidityChanged -= OnValidityChanged;
            }
        }

        private void OnValidityChanged()
        {
            RaisePropertyChanged(() => IsPointsConfigurationValid);
        }
    }
}

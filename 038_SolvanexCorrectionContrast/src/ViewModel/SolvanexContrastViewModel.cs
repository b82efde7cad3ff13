/*
 * View model for the basic contrast correction; it reads and writes Active, Contrast and the
 * micro-contrast settings through the settings controller. Micro-contrast has two modes. With auto
 * on, MicroContrast shows a cached value refreshed from controller feedback, and the stored manual
 * value is removed. With auto off, the stored value is shown and edited. ControllerInitialized
 * hooks the feedback event, sets up the ranges, seeds the cache and syncs IsGlobalAuto;
 * IsGlobalAuto always mirrors MicroContrastAuto. Cleanup unhooks the feedback event.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using Solvanex.Correction.Common.ViewModel;
using PelveNex.Helpers;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using System.Collections.Generic;
namespace Solvanex.Correction.Contrast.ViewModel
{
    internal class SolvanexContrastViewModel : CorrectionPaletteViewModelBase<ISolvanexContrastCorrection>
    {
        /// <summary>
        /// Last micro-contrast feedback value. It is seeded from DefaultMicroContrast, replaced
        /// only by feedback received while auto is on, and copied into the stored manual value when
        /// auto is switched off.
        /// </summary>
        private float feedbackMicroContrast;

        public override bool Active
        {
            get
            {
                return Controller.GetValueOrDefault<ISolvanexContrastCorrection, bool>(c => c.Active);
            }
            set
            {
                Controller.SetValue<ISolvanexContrastCorrection>(c => c.Active, value, true);
            }
        }

        #region Contrast

        public float Contrast
        {
            get
            {
                return Controller.GetValueOrDefault<ISolvanexContrastCorrection, float>(c => c.Contrast);
            }
            set
            {
                Controller.SetValue<ISolvanexContrastCorrection>(c => c.Contrast, value, true);
            }
        }

        /// <summary>
        /// Expose Contrast lens defaut value
        /// </summary>
        public float DefaultContrast { get; private set; }

        /// <summary>
        /// Expose Default Contrast lens min value
        /// </summary>
        public float MinContrast { get; private set; }

        /// <summary>
        /// Expose Default Contrast lens max value
        /// </summary>
        public float MaxContrast { get; private set; }

        #endregion Contrast

        #region MicroContrast

        public float MicroContrast
        {
            get
            {
                // In auto mode the stored MicroContrast is ignored, because switching auto on
                // removes it.
                if (MicroContrastAuto)
                {
                    return feedbackMicroContrast;
                }
                return Controller.GetValueOrDefault<ISolvanexContrastCorrection, float>(c => c.MicroContrast);
            }
            set
            {
                // A write that MathHelper.IsEqualTo judges equal to the displayed value within
                // 0.0001 is dropped. In auto mode this means writing back the current feedback
                // value does not leave auto.
                if (MathHelper.IsEqualTo(value, MicroContrast, 0.0001f))
                {
                    return;
                }

                using (Controller.OpenTransaction())
                {
                    // A manual edit first turns auto off and then stores the new value, both in
                    // the same transaction, and finally refreshes IsGlobalAuto.
                    Controller.SetValue<ISolvanexContrastCorrection>(c => c.MicroContrastAuto, false, true);
                    Controller.SetValue<ISolvanexContrastCorrection>(c => c.MicroContrast, value, true);
                    UpdateGlobalAuto();
                }
            }
        }

        public bool MicroContrastAuto
        {
            get
            {
                return Controller.GetValueOrDefault<ISolvanexContrastCorrection, bool>(c => c.MicroContrastAuto);
            }
            set
            {
                // Setting the mode that is already current returns early, so no transaction is
                // opened and nothing is rewritten.
                if (MicroContrastAuto == value)
                {
                    return;
                }
                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<ISolvanexContrastCorrection>(c => c.MicroContrastAuto, value, true);
                    if (!value)
                    {
                        // Switching to manual keeps the last feedback value as the starting manual
                        // value. For example, if the feedback was 0.3, the stored MicroContrast
                        // becomes 0.3, so the displayed value does not change.
                        Controller.SetValue<ISolvanexContrastCorrection>(c => c.MicroContrast, feedbackMicroContrast, true);
                    }
                    else
                    {
                        // Switching to auto drops the manual value. MicroContrast is raised
                        // because its getter now returns the feedback cache instead.
                        Controller.RemoveValue<ISolvanexContrastCorrection>(c => c.MicroContrast);
                        RaisePropertyChanged(() => MicroContrast);
                    }
                    UpdateGlobalAuto();
                }
            }
        }
        /// <summary>
        /// Expose MicroContrast defaut value
        /// </summary>
        public float DefaultMicroContrast { get; private set; }

        /// <summary>
        /// Expose Default MicroContrast min value
        /// </summary>
        public float MinMicroContrast { get; private set; }

        /// <summary>
        /// Expose Default MicroContrast max value
        /// </summary>
        public float MaxMicroContrast { get; private set; }
        #endregion MicroContrast

        #region Public Method

        /// <summary>
        /// Initialize the controller type specific
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);
            // The matching unsubscribe is in Cleanup, so each initialization needs a Cleanup to
            // balance it.
            Controller.FeedbackValuesChanged += OnFeedbackValuesChanged;
            //init min/max value per controller
            InitMinMaxDefaultValue<float>(c => c.Contrast, () => MinContrast, () => MaxContrast, () => DefaultContrast);
            InitMinMaxDefaultValue<float>(c => c.MicroContrast, () => MinMicroContrast, () => MaxMicroContrast, () => DefaultMicroContrast);
            // Runs after the range setup that is given DefaultMicroContrast, so the cache is
            // seeded from that property's value at this point.
            InitDefaultFeedbackValues();
            UpdateGlobalAuto();
        }

        public override void Cleanup()
        {
            Controller.FeedbackValuesChanged -= this.OnFeedbackValuesChanged;
            base.Cleanup();
        }

        protected override void ControllerValueChanged(System.Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);
            if (correctionType == typeof(ISolvanexContrastCorrection))
            {
                // The MicroContrast getter depends on MicroContrastAuto, so an auto change
                // reported by the controller also refreshes MicroContrast.
                if (propertyName == nameof(ISolvanexContrastCorrection.MicroContrastAuto))
                {
                    RaisePropertyChanged(() => MicroContrast);
                }

                // Any change to this correction type re-syncs IsGlobalAuto, not only changes to
                // MicroContrastAuto.
                UpdateGlobalAuto();
            }

        }
        #endregion Public Method

        #region Private Method

        private void InitDefaultFeedbackValues()
        {
            feedbackMicroContrast = DefaultMicroContrast;
        }

        private void OnFeedbackValuesChanged(Dictionary<System.Type, List<string>> parameters, UpdateSource source)
        {
            // Feedback is taken only from Prepare updates while the correction is active and not
            // in preset editing. In every other case the cache keeps its last value.
            if (source != UpdateSource.Prepare || !Active || IsPresetEdition)
            {
                return;
            }

            if (MicroContrastAuto)
            {
                object feedbackMicroContrastObject;
                // If no feedback value is available, the cache and the display are left unchanged;
                // when one is found, the boxed value is cast straight to float.
                if (Controller.TryGetFeedbackValue<ISolvanexContrastCorrection>(c=>c.MicroContrastFeedback, out feedbackMicroContrastObject))
                {
                    feedbackMicroContrast = (float)feedbackMicroContrastObject;
                    RaisePropertyChanged(() => MicroContrast);
                }
            }
        }

        private void UpdateGlobalAuto()
        {
            IsGlobalAuto = MicroContrastAuto;
        }
        
        #endregion Private Method
    }
}

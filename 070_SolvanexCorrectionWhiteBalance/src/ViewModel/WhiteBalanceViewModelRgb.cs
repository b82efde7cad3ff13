/*
 * View model for the RGB white balance palette. It keeps no correction values of its own: each
 * getter and setter reads or writes them through Controller. ControllerInitialized decides whether
 * the palette is visible. When it is, InitRgb fills the default, minimum and maximum temperature
 * from the controller and raises change notifications so bound controls update.
 */
using System.Linq.Expressions;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.UI.Interfaces;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using GalaSoft.MvvmLight;

namespace Solvanex.Correction.WhiteBalance.ViewModel
{
    /// <summary>
    /// WhiteBalanceViewModelRgb
    /// </summary>
    internal class WhiteBalanceViewModelRgb : CorrectionToolPaletteViewModelBase<IWhiteBalanceCorrectionRgb>
    {
        /// <summary>
        /// cTor
        /// </summary>
        /// <param name="previewToolViewModelFactory">Factory</param>
        /// <param name="previewTool">preview</param>
        public WhiteBalanceViewModelRgb(IPreviewToolViewModelFactory previewToolViewModelFactory, IPreviewTool previewTool)
            : base(previewToolViewModelFactory, previewTool)
        {
            // Nothing to do
        }

        #region Plain properties

        /// <summary>
        /// Set by InitRgb from the controller default; stays 0 until a visible palette has been
        /// initialized.
        /// </summary>
        public float DefaultRgbTemperature { get; private set; }

        /// <summary>
        /// Set only when the temperature validator is a range validator; otherwise keeps its
        /// earlier value.
        /// </summary>
        public float MinRgbTemperature { get; private set; }

        public float MaxRgbTemperature { get; private set; }

        #endregion

        #region IWbCorrectionRgb members

        /// <summary>
        /// Model.Active with Active getter and setter
        /// </summary>
        public override bool Active
        {
            get
            {
                // Read from the controller each time, so it reflects the current settings.
                return Controller.GetValueOrDefault<IWhiteBalanceCorrectionRgb, bool>(c => c.Active);
            }
            set
            {
                Controller.SetValue<IWhiteBalanceCorrectionRgb>(c => c.Active, value);
            }
        }

        /// <summary>
        /// RGB Temperature
        /// </summary>
        public float RgbTemperature
        {
            get
            {
                return Controller.GetValueOrDefault<IWhiteBalanceCorrectionRgb, float>(c => c.RgbTemperature);
            }
            set
            {
                // Exact float comparison; an unchanged value returns early, so RgbColor is not
                // cleared and no transaction is opened.
                if (value == Controller.GetValueOrDefault<IWhiteBalanceCorrectionRgb, float>(c => c.RgbTemperature))
                {
                    return;
                }
                // Groups the two writes below into one controller transaction.
                using (Controller.OpenTransaction())
                {
                    // Any RgbColor is reset to null whenever a new temperature is written.
                    Controller.SetValue<IWhiteBalanceCorrectionRgb>(c => c.RgbColor, null);
                    Controller.SetValue<IWhiteBalanceCorrectionRgb>(c => c.RgbTemperature, value);
                }
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Shows the palette unless the item state is mixed, then initializes the RGB ranges
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            // Base initialization runs first; InitRgb below reads through Controller.
            base.ControllerInitialized(newController);

            // Force color correction to be visible if in preset mode or item state is not mixed.
            IsVisible = (IsPresetEdition || (newController.SourceItemState & (SourceItemState.SourceItemRaw | SourceItemState.SourceItemRgb)) != (SourceItemState.SourceItemRaw | SourceItemState.SourceItemRgb));
            if (!IsVisible)
            {
                // A hidden palette skips range setup, so Default/Min/Max keep their previous
                // values.
                return;
            }
            
            // Init Optional value using value validator
            InitRgb();
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Init RGB ranges
        /// </summary>
        private void InitRgb()
        {
            DefaultRgbTemperature = (float)Controller.GetDefaultValue<IWhiteBalanceCorrectionRgb>(k => k.RgbTemperature);
            // The private setters raise no notification, so each value is announced explicitly.
            RaisePropertyChanged(() => DefaultRgbTemperature);

            // 'as' gives null for other validator types, which leaves Min and Max unchanged.
            var temperatureValidator = Controller.GetValueValidator<IWhiteBalanceCorrectionRgb>(k => k.RgbTemperature) as IAppKitValueRangeValidator;
            if (temperatureValidator != null)
            {
                MinRgbTemperature = (float)temperatureValidator.MinValue;
                RaisePropertyChanged(() => MinRgbTemperature);

                MaxRgbTemperature = (float)temperatureValidator.MaxValue;
                RaisePropertyChanged(() => MaxRgbTemperature);
            }
        }

        #endregion
    }
}

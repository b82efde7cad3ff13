/*
 * Connects the lighting correction to the palette UI: every value is read and written through the
 * base class's Controller, and property changes are raised again when the controller reports
 * changes. It creates three version-specific child view models, attaches them, and passes lighting
 * mode changes to the V3 one. Standard versus multi-spot mode comes only from the stored
 * RegionPriorityMode, and the lighting modes on offer shrink in multi-spot mode. IsGlobalAuto is
 * recomputed from the V1 and V3 children on controller initialization, on any lighting value
 * change and on a mode switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.UI.Interfaces;
using PelveNex.ViewModel;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using PelveNex.Extensibility;
using GalaSoft.MvvmLight;
using PostSharp.Patterns.Contracts;
using Solvanex.Correction.Lighting.PreviewTool;
using PelveNex.CorrectionEngine.Settings;

namespace Solvanex.Correction.Lighting.ViewModel
{
    internal class LightingPaletteViewModel : CorrectionToolPaletteViewModelBase<ILightingCorrection>
    {
        #region private members

        private readonly LightingV3ViewModel lightingV3ViewModel;
        private readonly LightingV2ViewModel lightingV2ViewModel;
        private readonly LightingV1ViewModel lightingV1ViewModel;

        /// <summary>
        /// The full set of LightingMode values and the reduced set offered in multi-spot mode;
        /// AvailableLightingModes returns one of the two.
        /// </summary>
        readonly IEnumerable<LightingMode> standardLightingModes;
        readonly IEnumerable<LightingMode> multiSpotLightingMode;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of <see cref="LightingPaletteViewModel"/>.
        /// </summary>
        public LightingPaletteViewModel(IPreviewToolViewModelFactory previewToolViewModelFactory, IPreviewTool previewTool) : base(previewToolViewModelFactory, previewTool)
        {
            lightingV1ViewModel = new LightingV1ViewModel();
            Attach(lightingV1ViewModel);

            lightingV2ViewModel = new LightingV2ViewModel();
            Attach(lightingV2ViewModel);

            lightingV3ViewModel = new LightingV3ViewModel();
            Attach(lightingV3ViewModel);

            // Except is deferred, so the multi-spot sequence is re-evaluated on each enumeration;
            // it is the full enum list without Legacy and ManualV2.
            standardLightingModes = Enum.GetValues(typeof(LightingMode)).OfType<LightingMode>();
            multiSpotLightingMode = standardLightingModes.Except(new[] { LightingMode.Legacy, LightingMode.ManualV2 });
        }
        #endregion

        #region CorrectionToolPaletteViewModelBase<ILightingCorrection> Members

        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);
            // Recomputes the global auto flag from the children once a controller is available.
            UpdateGlobalAuto();
        }

        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            // Changes to other correction types only go through the base handling.
            if (typeof(ILightingCorrection) == correctionType)
            {
                UpdateGlobalAuto();

                // A RegionPriorityMode change can flip between standard and multi-spot, which also
                // changes the offered modes, so all three dependent properties are raised.
                if (propertyName == nameof(ILightingCorrection.RegionPriorityMode))
                {
                    RaisePropertyChanged(() => IsStandardMode);
                    RaisePropertyChanged(() => IsMultiSpotMode);
                    RaisePropertyChanged(() => AvailableLightingModes);
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether this instance is correction active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is correction active; otherwise, <c>false</c>.
        /// </value>
        public override bool Active
        {
            get { return Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.Active); }
            set { Controller.SetValue<ILightingCorrection>(c => c.Active, value, true, true); }
        }

        /// <summary>
        /// Gets the available lighting modes.
        /// </summary>
        /// <value>
        /// The available lighting modes.
        /// </value>
        public IEnumerable<LightingMode> AvailableLightingModes
        {
            get
            {
                // For example, with RegionPriorityMode Auto this returns every mode except Legacy
                // and ManualV2; with None it returns all of them.
                return IsMultiSpotMode ? multiSpotLightingMode : standardLightingModes;
            }
        }

        /// <summary>
        /// Gets or sets the lighting mode.
        /// </summary>
        /// <value>
        /// The lighting mode.
        /// </value>
        public LightingMode LightingMode
        {
            get { return Controller.GetValueOrDefault<ILightingCorrection, LightingMode>(c => c.LightingMode); }
            set
            {
                // The old mode is read before writing so the V3 view model gets both old and new
                // values; an unchanged value returns before any transaction is opened.
                LightingMode lightingMode = Controller.GetValueOrDefault<ILightingCorrection, LightingMode>(c => c.LightingMode);
                if (value == lightingMode) return;

                // The mode write, the V3 update and the auto recompute all run inside one
                // controller transaction.
                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<ILightingCorrection>(c => c.LightingMode, value);
                    RaisePropertyChanged(() => LightingMode);

                    lightingV3ViewModel.UpdateLightingMode(lightingMode, value);

                    UpdateGlobalAuto();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [standard mode].
        /// </summary>
        /// <value>
        /// <c>true</c> if [standard mode]; otherwise, <c>false</c>.
        /// </value>
        public bool IsStandardMode
        {
            // Standard exactly when RegionPriorityMode is None; IsMultiSpotMode tests the
            // opposite, so the two always disagree.
            get { return Controller.GetValueOrDefault<ILightingCorrection, LightingRegionPriorityMode>(c => c.RegionPriorityMode) == LightingRegionPriorityMode.None; }
            set
            {
                // Setting false stores nothing, but the notifications below still fire so bound
                // controls fall back to the stored state.
                if (value)
                {
                    Controller.SetValue<ILightingCorrection>(c => c.RegionPriorityMode, LightingRegionPriorityMode.None);
                }

                RaisePropertyChanged(() => IsStandardMode);
                RaisePropertyChanged(() => IsMultiSpotMode);
                RaisePropertyChanged(() => AvailableLightingModes);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [multispot mode].
        /// </summary>
        /// <value>
        /// <c>true</c> if [multispot mode]; otherwise, <c>false</c>.
        /// </value>
        public bool IsMultiSpotMode
        {
            get { return Controller.GetValueOrDefault<ILightingCorrection, LightingRegionPriorityMode>(c => c.RegionPriorityMode) != LightingRegionPriorityMode.None; }
            set
            {
                if (value)
                {
                    // Manual when at least one region is stored, Auto when the list is empty; e.g.
                    // one drawn region gives Manual.
                    LightingRegionPriorityMode regionPriorityMode = Controller.GetValueOrDefault<ILightingCorrection, List<Point[]>>(x => x.Regions).Any() ?
                        LightingRegionPriorityMode.Manual :
                        LightingRegionPriorityMode.Auto;

                    using (Controller.OpenTransaction())
                    {
                        Controller.SetValue<ILightingCorrection>(c => c.RegionPriorityMode, regionPriorityMode);

                        // The priority mode is now non-None, so this checks against the multi-spot
                        // list; a current Legacy or ManualV2 mode is replaced by the controller
                        // default through the LightingMode setter, which also updates V3 and the
                        // auto flag.
                        if (!AvailableLightingModes.Contains(LightingMode))
                            LightingMode = (LightingMode)Controller.GetDefaultValue<ILightingCorrection>(x => x.LightingMode);
                    }
                }

                RaisePropertyChanged(() => IsStandardMode);
                RaisePropertyChanged(() => IsMultiSpotMode);
                RaisePropertyChanged(() => AvailableLightingModes);
            }
        }

        public LightingV3ViewModel LightingV3ViewModel
        {
            get { return lightingV3ViewModel; }
        }

        public LightingV2ViewModel LightingV2ViewModel
        {
            get { return lightingV2ViewModel; }
        }

        public LightingV1ViewModel LightingV1ViewModel
        {
            get { return lightingV1ViewModel; }
        }

        void UpdateGlobalAuto()
        {
            // True when either the V1 or the V3 child reports auto; the V2 child is not consulted.
            IsGlobalAuto = LightingV1ViewModel.IsAuto || lightingV3ViewModel.IsAuto;
        }
    }
}

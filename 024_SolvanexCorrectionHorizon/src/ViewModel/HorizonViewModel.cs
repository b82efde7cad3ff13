/*
 * Backs the horizon palette. Active and Horizon read and write the correction settings through the
 * base class's Controller. The constructor builds a preview-tool view model once from the injected
 * factory and tool. When a controller is attached, the allowed range is read from its validator
 * before the piecewise-linear converter is built. That order matters because the converter's
 * points come from minHorizon and maxHorizon. Slider steps come from the converter once it exists
 * and from fixed constants before then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Solvanex.Correction.Common.Converters;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.ViewModel;

using LandeZa.OpticsPro.Interfaces;

using GalaSoft.MvvmLight;

using PelveNex.CorrectionEngine.Settings.Interfaces;

using PelveNex.DataBinding.Extensions;
using PelveNex.UI.Interfaces;
using PelveNex.UI.Mvvm;

namespace Solvanex.Correction.Horizon.ViewModel
{
    internal class HorizonViewModel : CorrectionPaletteViewModelBase<IHorizonCorrection>
    {
        /// <summary>
        /// Fallback slider steps used until the converter exists. They are also passed to the
        /// converter as its base steps.
        /// </summary>
        internal const double SmallChangeStep = 0.01d;
        internal const double LargeChangeStep = 0.1d;
        
        /// <summary>
        /// These bounds stay 0 when the controller offers no range validator for Horizon.
        /// </summary>
        private float minHorizon;
        private float maxHorizon;
        private float defaultHorizon;
        private PiecewiseLinearConverter piecewiseLinearConverter;

        /// <summary>
        /// The preview-tool view model is created here and lives as long as this view model;
        /// Cleanup releases it.
        /// </summary>
        internal HorizonViewModel(IPreviewToolViewModelFactory previewToolViewModelFactory, IPreviewTool horizonPreviewTool)
        {
            if (previewToolViewModelFactory == null)
            {
                throw new ArgumentNullException("previewToolViewModelFactory");
            }

            if (horizonPreviewTool == null)
            {
                throw new ArgumentNullException("horizonPreviewTool");
            }

            this.HorizonPreviewToolViewModel = previewToolViewModelFactory.Create(horizonPreviewTool);
        }

        public override bool Active
        {
            get
            {
                return this.Controller.GetValueOrDefault<IHorizonCorrection, bool>((IHorizonCorrection c) => c.Active);
            }
            set
            {
                this.Controller.SetValue((IHorizonCorrection c) => c.Active, value);
            }
        }

        public PreviewToolViewModel HorizonPreviewToolViewModel { get; private set; }

        public float Horizon
        {
            get
            {
                return this.Controller.GetValueOrDefault<IHorizonCorrection, float>((IHorizonCorrection c) => c.Horizon);
            }
            set
            {
                this.Controller.SetValue((IHorizonCorrection c) => c.Horizon, value);
            }
        }

        public float DefaultHorizon
        {
            get
            {
                return this.defaultHorizon;
            }
            private set
            {
                this.defaultHorizon = value;
                this.RaisePropertyChanged(() => this.DefaultHorizon); 
            }
        }

        public float MinHorizon
        {
            get
            {
                return this.minHorizon;
            }
            private set
            {
                this.minHorizon = value;
                this.RaisePropertyChanged(() => this.MinHorizon); 
            }
        }

        public float MaxHorizon
        {
            get
            {
                return this.maxHorizon;
            }
            private set
            {
                this.maxHorizon = value;
                this.RaisePropertyChanged(() => this.MaxHorizon); 
            }
        }

        /// <summary>
        /// The steps follow the converter once it is created. ControllerValueChanged raises change
        /// notifications for both after each Horizon change, so bindings read them again.
        /// </summary>
        public double LargeChange
        {
            get
            {
                return this.piecewiseLinearConverter == null ? LargeChangeStep :this.piecewiseLinearConverter.LargeChange;
            }
        }

        public double SmallChange
        {
            get
            {
                return this.piecewiseLinearConverter == null ? SmallChangeStep :this.piecewiseLinearConverter.SmallChange;
            }
        }

        public PiecewiseLinearConverter PiecewiseLinearConverter
        {
            get
            {
                return this.piecewiseLinearConverter;
            }
            private set
            {
                // A notification is raised only when a different converter instance is assigned.
                if (this.piecewiseLinearConverter != value)
                {
                    this.piecewiseLinearConverter = value;
                    this.RaisePropertyChanged(() => this.PiecewiseLinearConverter);  
                }
            }
        }
        public override void ControllerInitialized(ICorrectionSettingsController controller)
        {
            base.ControllerInitialized(controller);
            this.InitMinMaxDefault();
            this.InitConverter();
        }

        /// <summary>
        /// Compares against the name taken from the Horizon expression rather than a literal
        /// string, so the check stays in step if the property is renamed.
        /// </summary>
        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IHorizonCorrection>(x => x.Horizon))
            {
                this.RaisePropertyChanged(() => this.SmallChange);   
                this.RaisePropertyChanged(() => this.LargeChange);
            }
        }

        /// <summary>
        /// Builds four control points: the ends (min,min) and (max,max), and inner points at -5 and
        /// 5 set to 70% of min and max. Example: with min -20 and max 20, the points are (-20,-20),
        /// (-5,-14), (5,14) and (20,20). The middle segment then has slope 2.8, against 0.4 on each
        /// outer one. The current Horizon value is passed as the converter's starting value.
        /// </summary>
        private void InitConverter()
        {
            List<Point> points = new List<Point>();
            points.Add(new Point(this.minHorizon,this.minHorizon));
            points.Add(new Point(-5, this.minHorizon * 0.7));
            points.Add(new Point(5, this.maxHorizon * 0.7));
            points.Add(new Point(this.maxHorizon, this.maxHorizon));
           
            this.PiecewiseLinearConverter = new PiecewiseLinearConverter(points.ToArray(), SmallChangeStep, LargeChangeStep,(double)this.Horizon);
        }

        /// <summary>
        /// Base cleanup runs first, then the preview-tool view model created in the constructor is
        /// cleaned up.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            this.HorizonPreviewToolViewModel.Cleanup();
        }

        private void InitMinMaxDefault()
        {
            // If there is no validator, or it is not a range validator, the cast yields null. The
            // bounds then keep their earlier values, which are 0 the first time.
            var validator = this.Controller.GetValueValidator((IHorizonCorrection k) => k.Horizon) as IAppKitValueRangeValidator;
            if (validator != null)
            {
                this.MinHorizon = (float)validator.MinValue;
                this.MaxHorizon = (float)validator.MaxValue;
            }
        }
    }
}

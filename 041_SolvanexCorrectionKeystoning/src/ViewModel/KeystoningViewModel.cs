/*
 * A palette view model that exposes keystoning correction values through Controller. UpDown,
 * LeftRight and HVRatio are shown in the orientation of the associated item's Rotation. Getters
 * convert the stored values for display, and setters convert the displayed values back before
 * storing them. The converters pass values through unchanged when Controller.Source or its
 * AssociatedItem is null, or when the rotation is none of the three turns. Horizon and Scale pass
 * straight through. The Min, Max and Default properties are filled once by InitMinMaxDefault from
 * the controller's defaults and range validators. PropertyChanged is raised for the
 * rotation-dependent properties when controller values change or when the item reports a
 * StoreRotation change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Keystoning.ViewModel
{
    internal class KeystoningViewModel : CorrectionPaletteViewModelBase<IKeystoningCorrection>
    {
        #region UpDown
        private int minUpDown;
        private int maxUpDown;
        public override bool Active
        {
            get
            {
                return Controller.GetValueOrDefault<IKeystoningCorrection, Boolean>(c => c.Active);
            }
            set
            {
                Controller.SetValue<IKeystoningCorrection>(c => c.Active, value, true, true);
            }
        }
        /// <summary>
        /// Reads both stored values, because under a quarter turn the displayed UpDown comes from
        /// the stored LeftRight. For example, with Clockwise90, stored UpDown 10 and LeftRight 4
        /// display as (-4, 10), so this returns -4.
        /// </summary>
        public int UpDown
        {
            get
            {
                var rot = Controller.GetValueOrDefault<IKeystoningCorrection, int>(c => c.UpDown);
                var lr = Controller.GetValueOrDefault<IKeystoningCorrection, int>(c => c.LeftRight);
                var res = ConvertUpDownLeftRightToRotated(rot, lr);
                return res.Item1;
            }
            // Pairs the new displayed UpDown with the current displayed LeftRight, converts them
            // back and stores both. Continuing the example, setting -6 while the displayed
            // LeftRight is 10 under Clockwise90 stores (10, 6), which displays again as (-6, 10).
            set
            {
                var ud = value;
                var lr = this.LeftRight;
                var res = ConvertRotatedToUpDownLeftRight(ud, lr);

                Controller.SetValue<IKeystoningCorrection>(c => c.UpDown, res.Item1, true, true);
                Controller.SetValue<IKeystoningCorrection>(c => c.LeftRight, res.Item2, true, true);
            }
        }

        /// <summary>
        /// The range comes from the validator of the stored UpDown parameter and is not swapped
        /// with LeftRight when the rotation is a quarter turn.
        /// </summary>
        public int MinUpDown
        {
            get { return this.minUpDown; }
            private set { this.minUpDown = value; RaisePropertyChanged(() => this.MinUpDown); }
        }

        public int MaxUpDown
        {
            get { return this.maxUpDown; }
            private set { this.maxUpDown = value; RaisePropertyChanged(() => this.MaxUpDown); }
        }

        /// <summary>
        /// Set to 0 when the controller has no default for UpDown.
        /// </summary>
        private int defaultUpDown;

        public int DefaultUpDown
        {
            get { return this.defaultUpDown; }
            private set { this.defaultUpDown = value; RaisePropertyChanged(() => this.DefaultUpDown); }
        }
        #endregion
        #region LeftRight
        private int minLeftRight;
        private int maxLeftRight;

        /// <summary>
        /// Uses the same conversion as UpDown but takes the second item. For example, with
        /// Clockwise270, stored (10, 4) displays as (4, -10), so this returns -10.
        /// </summary>
        public int LeftRight
        {
            get
            {
                var rot = Controller.GetValueOrDefault<IKeystoningCorrection, int>(c => c.UpDown);
                var lr = Controller.GetValueOrDefault<IKeystoningCorrection, int>(c => c.LeftRight);
                var res = ConvertUpDownLeftRightToRotated(rot, lr);
                return res.Item2;
            }
            // Mirrors the UpDown setter: it keeps the current displayed UpDown and rewrites both
            // stored values.
            set
            {
                var ud = this.UpDown;
                var lr = value;
                var res = ConvertRotatedToUpDownLeftRight(ud, lr);

                Controller.SetValue<IKeystoningCorrection>(c => c.UpDown, res.Item1, true, true);
                Controller.SetValue<IKeystoningCorrection>(c => c.LeftRight, res.Item2, true, true);
            }
        }

        private int defaultLeftRight;

        public int DefaultLeftRight
        {
            get { return this.defaultLeftRight; }
            private set { this.defaultLeftRight = value; RaisePropertyChanged(() => this.DefaultLeftRight); }
        }
        public int MinLeftRight
        {
            get { return this.minLeftRight; }
            private set { this.minLeftRight = value; RaisePropertyChanged(() => this.MinLeftRight); }
        }

        public int MaxLeftRight
        {
            get { return this.maxLeftRight; }
            private set { this.maxLeftRight = value; RaisePropertyChanged(() => this.MaxLeftRight); }
        }

        #endregion

        #region Horizon
        /// <summary>
        /// Horizon doesn't depend on rotation and is read and written as stored.
        /// </summary>
        public float Horizon
        {
            get { return Controller.GetValueOrDefault<IKeystoningCorrection, float>(c => c.Horizon); }
            set { Controller.SetValue<IKeystoningCorrection>(c => c.Horizon, value, true, true); }
        }

        private float defaultHorizon;

        public float DefaultHorizon
        {
            get { return this.defaultHorizon; }
            private set { this.defaultHorizon = value; RaisePropertyChanged(() => this.DefaultHorizon); }
        }
        private float minHorizon;

        public float MinHorizon
        {
            get { return this.minHorizon; }
            private set { this.minHorizon = value; RaisePropertyChanged(() => this.MinHorizon); }
        }
        private float maxHorizon;

        public float MaxHorizon
        {
            get { return this.maxHorizon; }
            private set { this.maxHorizon = value; RaisePropertyChanged(() => this.MaxHorizon); }
        }

        #endregion

        #region HVRatio
        /// <summary>
        /// The sign is flipped on quarter turns in both directions, so a value round-trips. For
        /// example, with Clockwise270, a stored 15 reads as -15, and setting -15 stores 15 again.
        /// </summary>
        public int HVRatio
        {
            get { return ConvertHvRatioToRotated(Controller.GetValueOrDefault<IKeystoningCorrection, int>(c => c.HVRatio)); }
            set { Controller.SetValue<IKeystoningCorrection>(c => c.HVRatio, ConvertRotatedToHvRatio(value), true, true); }
        }

        private int minHVRatio;

        public int MinHVRatio
        {
            get { return this.minHVRatio; }
            private set { this.minHVRatio = value; RaisePropertyChanged(() => this.MinHVRatio); }
        }

        private int maxHVRatio;

        public int MaxHVRatio
        {
            get { return this.maxHVRatio; }
            private set { this.maxHVRatio = value; RaisePropertyChanged(() => this.MaxHVRatio); }
        }

        private int defaultHVRatio;

        public int DefaultHVRatio
        {
            get { return this.defaultHVRatio; }
            private set { this.defaultHVRatio = value; RaisePropertyChanged(() => this.DefaultHVRatio); }
        }
        #endregion

        #region Scale
        /// <summary>
        /// Scale is stored and shown without conversion.
        /// </summary>
        public int Scale
        {
            get { return Controller.GetValueOrDefault<IKeystoningCorrection, int>(c => c.Scale); }
            set { Controller.SetValue<IKeystoningCorrection>(c => c.Scale, value, true, true); }
        }

        private int defaultScale;
        public int DefaultScale
        {
            get { return this.defaultScale; }
            private set { this.defaultScale = value; RaisePropertyChanged(() => this.DefaultScale); }
        }

        private int minScale;

        public int MinScale
        {
            get { return this.minScale; }
            private set { this.minScale = value; RaisePropertyChanged(() => this.MinScale); }
        }

        private int maxScale;

        public int MaxScale
        {
            get { return this.maxScale; }
            private set { this.maxScale = value; RaisePropertyChanged(() => this.MaxScale); }
        }
        #endregion

        /// <summary>
        /// Subscribes to the associated item's PropertyChanged so that rotation changes refresh the
        /// displayed values. It then loads the ranges and defaults once.
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController controller)
        {
            base.ControllerInitialized(controller);

            if (Controller.Source != null
                && Controller.Source.AssociatedItem != null)
            {
                Controller.Source.AssociatedItem.PropertyChanged += OnItemPropertyChanged;
            }

            this.InitMinMaxDefault();
        }

        /// <summary>
        /// A change to either UpDown or LeftRight raises both properties, because each displayed
        /// value can depend on either stored one. The literal strings must match the
        /// IKeystoningCorrection member names.
        /// </summary>
        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            if (correctionType == typeof(IKeystoningCorrection))
            {
                if (propertyName == "UpDown" || propertyName == "LeftRight")
                {
                    RaisePropertyChanged(() => UpDown);
                    RaisePropertyChanged(() => LeftRight);
                }
                else if (propertyName == "HVRatio")
                {
                    RaisePropertyChanged(() => HVRatio);
                }
            }
        }
        /// <summary>
        /// Removes the handler added in ControllerInitialized, using the same null checks on Source
        /// and AssociatedItem.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            if (Controller.Source != null
                && Controller.Source.AssociatedItem != null)
            {
                Controller.Source.AssociatedItem.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        /// <summary>
        /// Only a StoreRotation change matters here. It affects just the three properties that pass
        /// through the rotation converters.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StoreRotation")
            {
                RaisePropertyChanged(() => UpDown);
                RaisePropertyChanged(() => LeftRight);
                RaisePropertyChanged(() => HVRatio);
            }
        }

        /// <summary>
        /// For each parameter, the default comes from the controller, or is 0 when there is none.
        /// Min and Max are set only when the validator is an IAppKitValueRangeValidator; otherwise
        /// they keep their previous values, which are 0 on first use.
        /// </summary>
        private void InitMinMaxDefault()
        {

            if (Controller.HasDefaultValue<IKeystoningCorrection>(k => k.UpDown))
            {
                this.DefaultUpDown = (int)Controller.GetDefaultValue<IKeystoningCorrection>(k => k.UpDown);
            }
            else
            {
                this.DefaultUpDown = 0;
            }
            // The as cast yields null for validators that don't define a range, which skips the
            // Min/Max assignment.
            var min1 = (Controller.GetValueValidator<IKeystoningCorrection>(k => k.UpDown) as IAppKitValueRangeValidator);
            if (min1 != null)
            {
                this.MinUpDown = (int)min1.MinValue;
                this.MaxUpDown = (int)min1.MaxValue;
            }


            if (Controller.HasDefaultValue<IKeystoningCorrection>(k => k.LeftRight))
            {
                this.DefaultLeftRight = (int)Controller.GetDefaultValue<IKeystoningCorrection>(k => k.LeftRight);
            }
            else
            {
                this.DefaultLeftRight = 0;
            }
            min1 = (Controller.GetValueValidator<IKeystoningCorrection>(k => k.LeftRight) as IAppKitValueRangeValidator);
            if (min1 != null)
            {
                this.MinLeftRight = (int)min1.MinValue;
                this.MaxLeftRight = (int)min1.MaxValue;
            }

            // HVRatio differs from the other parameters: its range is set only when a range
            // validator and a default both exist. Otherwise its default is 0 and its range is left
            // unchanged.
            var hvRatioValidator = (Controller.GetValueValidator<IKeystoningCorrection>(k => k.HVRatio) as IAppKitValueRangeValidator);
            if (hvRatioValidator != null &&
            Controller.HasDefaultValue<IKeystoningCorrection>(k => k.HVRatio))
            {
                this.MinHVRatio = (int)hvRatioValidator.MinValue;
                this.MaxHVRatio = (int)hvRatioValidator.MaxValue;
                this.DefaultHVRatio = (int)Controller.GetDefaultValue<IKeystoningCorrection>(k => k.HVRatio);
            }
            else
            {
                this.DefaultHVRatio = 0;
            }

            if (Controller.HasDefaultValue<IKeystoningCorrection>(k => k.Horizon))
            {
                this.DefaultHorizon = (float)Controller.GetDefaultValue<IKeystoningCorrection>(k => k.Horizon);
            }
            else
            {
                this.DefaultHorizon = 0;
            }

            var horizonValidator = (Controller.GetValueValidator<IKeystoningCorrection>(k => k.Horizon) as IAppKitValueRangeValidator);
            if (horizonValidator != null)
            {
                this.MinHorizon = (float)horizonValidator.MinValue;
                this.MaxHorizon = (float)horizonValidator.MaxValue;
            }

            if (Controller.HasDefaultValue<IKeystoningCorrection>(k => k.Scale))
            {
                this.DefaultScale = (int)Controller.GetDefaultValue<IKeystoningCorrection>(k => k.Scale);
            }
            else
            {
                this.DefaultScale = 0;
            }

            var scaleValidator = (Controller.GetValueValidator<IKeystoningCorrection>(k => k.Scale) as IAppKitValueRangeValidator);
            if (scaleValidator != null)
            {
                this.MinScale = (int)scaleValidator.MinValue;
                this.MaxScale = (int)scaleValidator.MaxValue;
            }
        }

        /// <summary>
        /// Converts displayed values back to stored ones, using the same swaps and negations as
        /// RotationValidator but reading the item's Rotation instead of EXIF data. The rotation is
        /// wrapped into 0..3 by adding 4 before the modulo. For example, -1 becomes 3 and 5 becomes
        /// 1. Values below -4 still come out negative, because C# % keeps the dividend's sign, so
        /// they match no case and are returned unchanged.
        /// </summary>
        private Tuple<int, int> ConvertRotatedToUpDownLeftRight(int rUd, int rLr)
        {
            if (Controller.Source != null
                && Controller.Source.AssociatedItem != null)
            {
                ImageRotation rot = (ImageRotation)(((int)Controller.Source.AssociatedItem.Rotation + 4) % 4);
                switch (rot)
                {
                    case ImageRotation.Clockwise90:
                        return new Tuple<int, int>(rLr, -rUd);
                    case ImageRotation.Clockwise180:
                        return new Tuple<int, int>(-rUd, -rLr);
                    case ImageRotation.Clockwise270:
                        return new Tuple<int, int>(-rLr, rUd);
                }
            }
            return new Tuple<int, int>(rUd, rLr);
        }

        /// <summary>
        /// This is the exact inverse of ConvertRotatedToUpDownLeftRight for each rotation. For
        /// example, under Clockwise90 the forward map gives (rLr, -rUd), so recovering the
        /// displayed pair from stored (ud, lr) gives (-lr, ud).
        /// </summary>
        private Tuple<int, int> ConvertUpDownLeftRightToRotated(int ud, int lr)
        {
            if (Controller.Source != null
                && Controller.Source.AssociatedItem != null)
            {
                ImageRotation rot = (ImageRotation)(((int)Controller.Source.AssociatedItem.Rotation + 4) % 4);
                switch (rot)
                {
                    case ImageRotation.Clockwise90:
                        return new Tuple<int, int>(-lr, ud);
                    case ImageRotation.Clockwise180:
                        return new Tuple<int, int>(-ud, -lr);
                    case ImageRotation.Clockwise270:
                        return new Tuple<int, int>(lr, -ud);
                }
            }
            return new Tuple<int, int>(ud, lr);
        }

        /// <summary>
        /// Negation is its own inverse, so this method and ConvertHvRatioToRotated share the same
        /// body and can be applied in either direction.
        /// </summary>
        private Int32 ConvertRotatedToHvRatio(Int32 ratio)
        {
            if (Controller.Source != null
                && Controller.Source.AssociatedItem != null)
            {
                ImageRotation rot = (ImageRotation)(((int)Controller.Source.AssociatedItem.Rotation + 4) % 4);
                switch (rot)
                {
                    case ImageRotation.Clockwise90:
                    case ImageRotation.Clockwise270:
                        return ratio * -1;
                }
            }
            return ratio;
        }

        private Int32 ConvertHvRatioToRotated(Int32 ratio)
        {
            if (Controller.Source != null
                && Controller.Source.AssociatedItem != null)
            {
                ImageRotation rot = (ImageRotation)(((int)Controller.Source.AssociatedItem.Rotation + 4) % 4);
                switch (rot)
                {
                    case ImageRotation.Clockwise90:
                    case ImageRotation.Clockwise270:
                        return ratio * -1;
                }
            }
            return ratio;
        }

    }
}

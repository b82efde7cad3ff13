/*
 * Exposes the hue, saturation and luminance of one color channel as bindable properties, reading
 * and writing them through a settings controller with the three property expressions passed in.
 * The constructor fills each value's default, minimum and maximum from the controller, then picks
 * the gradient colors for the channel. The HSL view model passes each HSL setting change name to
 * NotifyPropertyChanged. That method strips this channel's prefix and raises a change only when
 * the rest names a property of this class.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Media;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.ViewModel;

namespace Solvanex.Correction.HSL
{
    internal class HSLTripletViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor casts the passed interface to this concrete type, so any other
        /// implementation throws InvalidCastException.
        /// </summary>
        private readonly CorrectionSettingsController controller;
        /// <summary>
        /// The start of the setting names handled here, such as "Blue" or "Master". Notifications
        /// arrive only if it matches the names the three expressions select.
        /// </summary>
        private readonly string prefixCorrectionProperty;

        /// <summary>
        /// Each expression selects one setting, e.g. c =&gt; c.BlueHue, and serves as the key for
        /// every controller read, write, default and validator lookup.
        /// </summary>
        private readonly Expression<Func<IHSLCorrection, object>> hueCorrectionProperty;
        private readonly Expression<Func<IHSLCorrection, object>> saturationCorrectionProperty;
        private readonly Expression<Func<IHSLCorrection, object>> luminanceCorrectionProperty;

        public HSLTripletViewModel(ICorrectionSettingsController controller,
            ViewModel.HSLViewModel.Channel channel,
            string prefixCorrectionProperty,
            Expression<Func<IHSLCorrection, object>> hueCorrectionProperty,
            Expression<Func<IHSLCorrection, object>> saturationCorrectionProperty,
            Expression<Func<IHSLCorrection, object>> luminanceCorrectionProperty)
        {
            this.controller = (CorrectionSettingsController)controller;
            this.prefixCorrectionProperty = prefixCorrectionProperty;
            this.hueCorrectionProperty = hueCorrectionProperty;
            this.saturationCorrectionProperty = saturationCorrectionProperty;
            this.luminanceCorrectionProperty = luminanceCorrectionProperty;

            // This must follow the field assignments, because it reads the controller and the
            // expressions.
            InitMinMaxDefault();
            InitGradients(channel);
        }

        #region Hue

        public float Hue
        {
            // Nothing is cached, so each get asks the controller. The setter raises no change
            // event itself, so a refresh reaches listeners only through NotifyPropertyChanged.
            get { return controller.GetValueOrDefault<IHSLCorrection, float>(hueCorrectionProperty); }
            set { controller.SetValue(hueCorrectionProperty, value, true, true); }
        }

        /// <summary>
        /// This is 0 when the controller defines no default for the hue setting.
        /// </summary>
        public float DefaultHue { get; private set; }

        /// <summary>
        /// MinHue and MaxHue stay 0 when the setting's validator is not an
        /// IAppKitValueRangeValidator.
        /// </summary>
        public float MinHue { get; private set; }

        public float MaxHue { get; private set; }

        #endregion Hue

        #region Saturation

        public float Saturation
        {
            get { return controller.GetValueOrDefault<IHSLCorrection, float>(saturationCorrectionProperty); }
            set { controller.SetValue(saturationCorrectionProperty, value, true, true); }
        }

        public float DefaultSaturation { get; private set; }

        public float MinSaturation { get; private set; }

        public float MaxSaturation { get; private set; }

        #endregion Saturation

        #region Luminance

        public float Luminance
        {
            get { return controller.GetValueOrDefault<IHSLCorrection, float>(luminanceCorrectionProperty); }
            set { controller.SetValue(luminanceCorrectionProperty, value, true, true); }
        }

        public float DefaultLuminance { get; private set; }

        public float MinLuminance { get; private set; }

        public float MaxLuminance { get; private set; }

        #endregion Luminance

        #region Hue Colors

        /// <summary>
        /// These are seven stops of a hue gradient, set once by InitGradients with no change event.
        /// HueColor4 is the channel's own color.
        /// </summary>
        public Color HueColor1 { get; private set; }
        public Color HueColor2 { get; private set; }
        public Color HueColor3 { get; private set; }
        public Color HueColor4 { get; private set; }
        public Color HueColor5 { get; private set; }
        public Color HueColor6 { get; private set; }
        public Color HueColor7 { get; private set; }

        #endregion Hue Colors

        #region Other Colors

        /// <summary>
        /// These are white and gray for the master channel, and the channel's own color otherwise.
        /// </summary>
        public Color SaturationColor { get; private set; }
        public Color LuminanceColor { get; private set; }

        #endregion Other Colors

        /// <summary>
        /// With prefix "Blue", "BlueSaturation" becomes "Saturation", which is a property here, so
        /// a Saturation change is raised. "RedHue" fails the prefix test and "BlueX" fails the
        /// property lookup, so both are ignored.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (propertyName.StartsWith(prefixCorrectionProperty))
            {
                var myPropertyName = propertyName.Remove(0, prefixCorrectionProperty.Length);
                if (GetType().GetProperty(myPropertyName) != null)
                {
                    RaisePropertyChanged(myPropertyName);
                }
            }
        }

        private void InitMinMaxDefault()
        {
            InitMinMaxDefaultHue();
            InitMinMaxDefaultSaturation();
            InitMinMaxDefaultLuminance();
        }

        /// <summary>
        /// The default comes from the controller when it has one, and is 0 otherwise. Min and max
        /// come only from a range validator. Change events are raised in every case so listeners
        /// see the values.
        /// </summary>
        private void InitMinMaxDefaultHue()
        {
            if (controller.HasDefaultValue<IHSLCorrection>(hueCorrectionProperty))
            {
                DefaultHue = (float)controller.GetDefaultValue(hueCorrectionProperty);
            }
            else
            {
                DefaultHue = 0;
            }

            var validator = controller.GetValueValidator(hueCorrectionProperty) as IAppKitValueRangeValidator;
            if (validator != null)
            {
                MinHue = (float)validator.MinValue;
                MaxHue = (float)validator.MaxValue;
            }

            RaisePropertyChanged(() => DefaultHue);
            RaisePropertyChanged(() => MinHue);
            RaisePropertyChanged(() => MaxHue);
        }

        /// <summary>
        /// This follows the same steps as the hue version, for the saturation setting.
        /// </summary>
        private void InitMinMaxDefaultSaturation()
        {
            if (controller.HasDefaultValue<IHSLCorrection>(saturationCorrectionProperty))
            {
                DefaultSaturation = (float)controller.GetDefaultValue(saturationCorrectionProperty);
            }
            else
            {
                DefaultSaturation = 0;
            }

            var validator = controller.GetValueValidator(saturationCorrectionProperty) as IAppKitValueRangeValidator;
            if (validator != null)
            {
                MinSaturation = (float)validator.MinValue;
                MaxSaturation = (float)validator.MaxValue;
            }

            RaisePropertyChanged(() => DefaultSaturation);
            RaisePropertyChanged(() => MinSaturation);
            RaisePropertyChanged(() => MaxSaturation);
        }

        /// <summary>
        /// This follows the same steps as the hue version, for the luminance setting.
        /// </summary>
        private void InitMinMaxDefaultLuminance()
        {
            if (controller.HasDefaultValue<IHSLCorrection>(luminanceCorrectionProperty))
            {
                DefaultLuminance = (float)controller.GetDefaultValue(luminanceCorrectionProperty);
            }
            else
            {
                DefaultLuminance = 0;
            }

            var validator = controller.GetValueValidator(luminanceCorrectionProperty) as IAppKitValueRangeValidator;
            if (validator != null)
            {
                MinLuminance = (float)validator.MinValue;
                MaxLuminance = (float)validator.MaxValue;
            }

            RaisePropertyChanged(() => DefaultLuminance);
            RaisePropertyChanged(() => MinLuminance);
            RaisePropertyChanged(() => MaxLuminance);
        }

        /// <summary>
        /// For Red, at index 0, the stops use indexes 3, 4, 5, 0, 1, 2, 3: Cyan, Blue, Magenta,
        /// Red, Yellow, Green, Cyan. The channel's color therefore sits in the middle. Master uses
        /// index 3 and gets Red through Magenta and back to Red.
        /// </summary>
        private void InitGradients(ViewModel.HSLViewModel.Channel channel)
        {
            // This gives each channel's position in the colors array below. All shares 3 with
            // Cyan, which makes its gradient start at Red. Every Channel value has an entry, so
            // the lookup cannot miss.
            var orderedIndexes = new System.Collections.Generic.Dictionary<ViewModel.HSLViewModel.Channel, int>
            {
                {ViewModel.HSLViewModel.Channel.Red, 0},
                {ViewModel.HSLViewModel.Channel.Yellow, 1},
                {ViewModel.HSLViewModel.Channel.Green, 2},
                {ViewModel.HSLViewModel.Channel.Cyan, 3},
                // BLUE
                {ViewModel.HSLViewModel.Channel.Blue, 4},
                {ViewModel.HSLViewModel.Channel.Magenta, 5},
                // MASTER
                {ViewModel.HSLViewModel.Channel.All, 3}
            };

            var colors = new[] { Colors.Red, Colors.Yellow, Colors.Green, Colors.Cyan, Colors.Blue, Colors.Magenta };

            var index = orderedIndexes[channel];
            // Offsets 3, 4, 5, 0, 1, 2, 3 modulo 6 cover all six colors with one repeat, so
            // HueColor1 and HueColor7 always match.
            this.HueColor1 = colors[(index + 3) % colors.Length];
            this.HueColor2 = colors[(index + 4) % colors.Length];
            this.HueColor3 = colors[(index + 5) % colors.Length];
            this.HueColor4 = colors[(index + 0) % colors.Length];
            this.HueColor5 = colors[(index + 1) % colors.Length];
            this.HueColor6 = colors[(index + 2) % colors.Length];
            this.HueColor7 = colors[(index + 3) % colors.Length];
            this.SaturationColor = (channel == ViewModel.HSLViewModel.Channel.All) ? Colors.White : this.HueColor4;
            this.LuminanceColor = (channel == ViewModel.HSLViewModel.Channel.All) ? Colors.Gray : this.HueColor4;
        }
    }
}

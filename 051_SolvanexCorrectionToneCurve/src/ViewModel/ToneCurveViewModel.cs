/*
 * Backs the tone curve palette by exposing the activation flag, a selected channel and that
 * channel's gamma. Each channel's points and gamma are read and written through the controller by
 * mapping a ChannelType to a property expression on IToneCurveCorrection. A view picks a channel
 * through CurrentChannel, reads it with GetPoints and GetGamma, and writes back with SetPoints and
 * SetGamma. ContextChanged fires both when the channel changes and when the controller reports any
 * tone curve change, which tells subscribers to re-read the curve. The endpoint coordinates are
 * local state only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Solvanex.Correction.ToneCurve.ViewModel
{
    using System.Linq.Expressions;
    using Solvanex.Correction.Common.ViewModel;
    using PelveNex.LocalizationHelpers;
    using LandeZa.OpticsPro.Interfaces;

    /// <summary>
    /// Tone curve correction view model.
    /// </summary>
    internal class ToneCurveViewModel : CorrectionPaletteViewModelBase<IToneCurveCorrection>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ToneCurveViewModel"/> class.
        /// </summary>
        public ToneCurveViewModel()
        {
        }

        /// <summary>
        /// Raised with no arguments after the channel changes or after any tone curve setting
        /// changes in the controller; subscribers re-read points and gamma themselves.
        /// </summary>
        public event Action ContextChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether correction palette is active.
        /// </summary>
        public override bool Active
        {
            get
            {
                return this.Controller.GetValueOrDefault<IToneCurveCorrection, bool>(c => c.Active);
            }
            set
            {
                this.Controller.SetValue<IToneCurveCorrection>(c => c.Active, value, true, true);
            }
        }

        /// <summary>
        /// Enumerates every ChannelType in declaration order (Master, Red, Green, Blue), so
        /// reordering the enum reorders this list.
        /// </summary>
        public IEnumerable<ChannelType> AvailableChannels
        {
            get
            {
               return Enum.GetValues(typeof(ChannelType)).Cast<ChannelType>();
            }
        }

        [Localizable(true)]
        [TypeConverter(typeof(LocalizedEnumConverter))]
        public enum ChannelType
        {
            /// <summary>
            /// The LocalizableEnum keys supply the display text, and Master is shown under the RGB
            /// key.
            /// </summary>
            [LocalizableEnum("RGB")]
            Master,
            [LocalizableEnum("Red")]
            Red,
            [LocalizableEnum("Green")]
            Green,
            [LocalizableEnum("Blue")]
            Blue
        }

        private ChannelType currentChannel = ChannelType.Master;
        public ChannelType CurrentChannel
        {
            get { return this.currentChannel; }
            set
            {
                // Assigning the current channel again does nothing. A real change re-raises Gamma,
                // because Gamma now reads the new channel's value, and then fires ContextChanged
                // so the curve is reloaded.
                if (value != this.currentChannel)
                {
                    this.currentChannel = value;
                    this.RaisePropertyChanged(() => CurrentChannel);
                    this.RaisePropertyChanged(() => Gamma);
                    this.OnContextChanged();
                }
            }
        }

        public float Gamma
        {
            get { return this.GetGamma(this.CurrentChannel); }
            set { this.SetGamma(this.CurrentChannel, value); }
        }

        /// <summary>
        /// The endpoint coordinates start at 0 and 255, matching the default diagonal from
        /// GetPoints. Their setters notify even when the value is unchanged, and nothing here
        /// writes them to the controller.
        /// </summary>
        private float firstPointX = 0;
        public float FirstPointX
        {
            get { return this.firstPointX; }
            set
            {
                this.firstPointX = value;
                this.RaisePropertyChanged(() => FirstPointX);
            }
        }

        private float firstPointY = 0;
        public float FirstPointY
        {
            get { return this.firstPointY; }
            set
            {
                this.firstPointY = value;
                this.RaisePropertyChanged(() => FirstPointY);
            }
        }

        private float lastPointX = 255;
        public float LastPointX
        {
            get { return this.lastPointX; }
            set
            {
                this.lastPointX = value;
                this.RaisePropertyChanged(() => LastPointX);
            }
        }

        private float lastPointY = 255;
        public float LastPointY
        {
            get { return this.lastPointY; }
            set
            {
                this.lastPointY = value;
                this.RaisePropertyChanged(() => LastPointY);
            }
        }

        private Expression<Func<IToneCurveCorrection, object>> GetExprPointsFromChannel(ChannelType channel)
        {
            // Maps a channel to its points property. Any value outside the four named members,
            // such as (ChannelType)7, throws ArgumentOutOfRangeException.
            switch (channel)
            {
                case ChannelType.Master:
                    return c => c.MasterPoints;
                case ChannelType.Blue:
                    return c => c.BluePoints;
                case ChannelType.Green:
                    return c => c.GreenPoints;
                case ChannelType.Red:
                    return c => c.RedPoints;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private Expression<Func<IToneCurveCorrection, object>> GetExprGammaFromChannel(ChannelType channel)
        {
            // This is the same mapping for gamma, with the float property boxed to fit the
            // object-returning expression type.
            switch (channel)
            {
                case ChannelType.Master:
                    return c => c.MasterGamma;
                case ChannelType.Blue:
                    return c => c.BlueGamma;
                case ChannelType.Green:
                    return c => c.GreenGamma;
                case ChannelType.Red:
                    return c => c.RedGamma;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public List<Point> GetPoints(ChannelType channel)
        {
            var exprPoints = GetExprPointsFromChannel(channel);

            // Without a stored value the curve falls back to a straight line from (0,0) to
            // (255,255). A new default list is built on each call, so editing it changes nothing
            // in the controller until SetPoints is called.
            if (this.Controller.HasValue(exprPoints))
                return (List<Point>)this.Controller.GetValue(exprPoints);

            return new List<Point>
                {
                    new Point(0.0,0.0),
                    new Point(255.0,255.0)
                };
        }
        
        public void SetPoints(ChannelType channel, List<Point> value)
        {
            var exprPoints = GetExprPointsFromChannel(channel);
            this.Controller.SetValue(exprPoints, value, true, true);
        }

        public float GetGamma(ChannelType channel)
        {
            var exprGamma = this.GetExprGammaFromChannel(channel);
            return this.Controller.GetValueOrDefault<IToneCurveCorrection, float>(exprGamma);
        }

        public void SetGamma(ChannelType channel, float value)
        {
            var exprGamma = this.GetExprGammaFromChannel(channel);
            this.Controller.SetValue(exprGamma, value, true, true);
        }

        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            // Only changes to this correction type matter here. A property name ending in Gamma
            // raises Gamma even when it belongs to a channel other than the selected one. Every
            // tone curve change fires ContextChanged.
            if (correctionType == typeof(IToneCurveCorrection))
            {
                if (propertyName.EndsWith("Gamma"))
                {
                    this.RaisePropertyChanged(() => Gamma);
                }

                this.OnContextChanged();
            }
        }

        private void OnContextChanged()
        {
            // Copying the handler first means an unsubscribe between the null check and the call
            // cannot lead to invoking null.
            var handler = this.ContextChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }

    #endregion
}

/*
 * Holds the current zoom as a LANDEZATrackValue dependency property and converts slider positions
 * to zoom values through a shared track-value converter. A change of ZoomValue raises
 * ChangeZoomEvent with tracking true, unless SetZoom made the change under lockEventFlag, so a
 * zoom pushed in from outside is not echoed back as an event. GetZoomWithVariation works out the
 * zoom one SmallChange step away for ZoomControler's variation helpers.
 */
using System.Windows;
using System.Windows.Controls;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.ZoomTool;
using PelveNex.UI;
using PelveNex.UI.UI.Viewing.Display;

namespace LandeZa.OpticsPro.Controls
{
    public partial class ZoomSlider : UserControl
    {
        #region Public Constants

        /// <summary>
        /// These two are the only variations GetZoomWithVariation accepts; any other value returns
        /// false.
        /// </summary>
        public const int VariationAddSmallChange = 1;
        public const int VariationSubSmallChange = -1;

        #endregion Public Constants

        #region Public Static Properties

        /// <summary>
        /// This shared percent converter also formats the preset text in ZoomComboItem.
        /// </summary>
        public static ZoomDoubleToStringPercentConverter ZoomToStringConverter = new ZoomDoubleToStringPercentConverter();
        private static readonly ZoomDoubleValueToTrackValueConverter doubleValuesConverter = new ZoomDoubleValueToTrackValueConverter();

        #endregion Public Static Properties

        #region Public Static Methodes

        /// <summary>
        /// Steps from m_Slider.Value by SmallChange in slider units, then converts the new position
        /// back to a zoom. It returns false with value 0 when ZoomValue is null, when the variation
        /// is unknown, or when the converter throws.
        /// </summary>
        public bool GetZoomWithVariation(int variation, out double value)
        {
            value = 0;

            if (ZoomValue == null)
                return false;

            double valueBase = (double)m_Slider.Value;
            switch (variation)
            {
                case VariationAddSmallChange:
                    valueBase += m_Slider.SmallChange;
                    break;
                case VariationSubSmallChange:
                    valueBase -= m_Slider.SmallChange;
                    break;
                default:
                    return false;
            }
            try
            {
                value = (double)doubleValuesConverter.ConvertBack(valueBase, typeof(double), null, null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion Public Static Methodes

        #region Public Methodes

        public void SetZoom(double value, bool tracking)
        {
            // Values below double.Epsilon, which includes zero and negative numbers, are ignored.
            if (value < double.Epsilon)
                return;

            // The earlier lock state is restored rather than cleared, so if the lock was already
            // set it stays set afterwards.
            bool lockEventFlagPrevState = this.lockEventFlag;
            lockEventFlag = true;
            ZoomValue = new LANDEZATrackValue() { Status = TrackValueStatus.Valid, Tracking = tracking, Value = value };
            lockEventFlag = lockEventFlagPrevState;
        }

        #endregion Public Methodes

        #region Public Properties

        /// <summary>
        /// ZoomValue  Dependancy Property 
        /// </summary>
        public static readonly DependencyProperty ZoomValueProperty = DependencyProperty.Register("ZoomValue",
            typeof(LANDEZATrackValue), typeof(ZoomSlider), new PropertyMetadata(null, OnChangeZoomValue));
        public LANDEZATrackValue ZoomValue
        {
            get { return (LANDEZATrackValue)GetValue(ZoomValueProperty); }
            set { SetValue(ZoomValueProperty, value); }
        }

        /// <summary>
        /// The midpoint of the range: (0 + 200) / 2 = 100.
        /// </summary>
        public static double Linear
        {
            get { return (Min + Max) / 2; }
        }

        public static double Max
        {
            get { return 200; }
        }

        public static double Min
        {
            get { return 0; }
        }

        #endregion Public Properties

        #region Protected Static Methodes

        /// <summary>
        /// Both the old and the new value must be non-null, so the first assignment, made while the
        /// default is still null, raises no event.
        /// </summary>
        protected static void OnChangeZoomValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LANDEZATrackValue newZoomValue = e.NewValue as LANDEZATrackValue;
            LANDEZATrackValue oldZoomValue = e.OldValue as LANDEZATrackValue;
            ZoomSlider ctrl = d as ZoomSlider;
            if ((newZoomValue == null) || (oldZoomValue == null) || (ctrl == null))
                return;

            if (!ctrl.lockEventFlag)
                ctrl.RaiseEvent(new ZoomViewportRoutedEventArgs(ZoomViewportUse.Zoom, null, new Point(), newZoomValue.Value, true, ZoomTool.ChangeZoomEvent));
        }

        #endregion Protected Static Methodes

        #region Constructor

        public ZoomSlider()
        {
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Attributes Private
        /// <summary>
        /// Set only for the span of SetZoom, to keep OnChangeZoomValue from raising an event.
        /// </summary>
        private bool lockEventFlag = false;
        #endregion Attributes Private
    }
}

/*
 * Extends the WPF slider with a displayed value, EditValue, that follows the slider's Value
 * through one of four curves chosen by ProgressMode. A change to Value runs TranslateValue and
 * writes EditValue, and a change to EditValue runs TranslateBackValue and writes Value. The two
 * callbacks therefore feed each other, and both stop early when Minimum equals Maximum. Each curve
 * has a static form with explicit bounds and an instance form using Minimum and Maximum. In Custom
 * mode the small-step handlers recompute SmallChange from the displayed value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace PelveNex.UI
{
	/// <summary>
	/// Displays a slider to edit or display bounded values.
	/// </summary>
	public class LandeZaSlider : Slider
	{
		private const double Epsilon = 0.000001;

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.DefaultValue"/>.
		/// </summary>
		public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register("DefaultValue",
			typeof(double), typeof(LandeZaSlider), new PropertyMetadata(0d));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.DigitAfterDecimalPoint"/>.
		/// </summary>
		public static readonly DependencyProperty DigitAfterDecimalPointProperty =
			DependencyProperty.Register("DigitAfterDecimalPoint", typeof(int), typeof(LandeZaSlider),
			                            new FrameworkPropertyMetadata(2));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.EditValue"/>.
		/// </summary>
		public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue",
			typeof(double), typeof(LandeZaSlider), new FrameworkPropertyMetadata(0d, EditValue_Changed));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.GutterBrush"/>.
		/// </summary>
		public static readonly DependencyProperty GutterBrushProperty = DependencyProperty.Register("GutterBrush",
			typeof(Brush), typeof(LandeZaSlider), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.InsertedSymbol"/>.
		/// </summary>
		public static readonly DependencyProperty InsertedSymbolProperty = DependencyProperty.Register("InsertedSymbol",
			typeof(string), typeof(LandeZaSlider), new FrameworkPropertyMetadata(string.Empty));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.IsDisplayedValue"/>.
		/// </summary>
		public static readonly DependencyProperty IsDisplayedValueProperty = DependencyProperty.Register(
			"IsDisplayedValue", typeof(bool), typeof(LandeZaSlider), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.IsResetOnDoubleClick"/>.
		/// </summary>
		public static readonly DependencyProperty IsResetOnDoubleClickProperty = DependencyProperty.Register(
			"IsResetOnDoubleClick", typeof(bool), typeof(LandeZaSlider), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.MinusStyle"/>.
		/// </summary>
		public static readonly DependencyProperty MinusStyleProperty = DependencyProperty.Register("MinusStyle",
			typeof(Style), typeof(LandeZaSlider), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.NumericBoxWidth"/>.
		/// </summary>
		public static readonly DependencyProperty NumericBoxWidthProperty = DependencyProperty.Register(
			"NumericBoxWidth", typeof(double), typeof(LandeZaSlider), new FrameworkPropertyMetadata(30d));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.NumericType"/>.
		/// </summary>
		public static readonly DependencyProperty NumericTypeProperty = DependencyProperty.Register("NumericType",
			typeof(NumericFormat), typeof(LandeZaSlider), new FrameworkPropertyMetadata(NumericFormat.Decimal));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.PlusStyle"/>.
		/// </summary>
		public static readonly DependencyProperty PlusStyleProperty = DependencyProperty.Register("PlusStyle",
			typeof(Style), typeof(LandeZaSlider), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaSlider.ProgressMode"/>.
		/// </summary>
		public static readonly DependencyProperty ProgressModeProperty = DependencyProperty.Register("ProgressMode",
			typeof(SliderProgression), typeof(LandeZaSlider),
			new FrameworkPropertyMetadata(SliderProgression.Linear));

		/// <summary>
		/// Stays null until the template's PART_Thumb has been found by OnLoaded or the visibility
		/// handler; derived classes read it directly.
		/// </summary>
		protected Thumb thumb;

		public LandeZaSlider()
		{
			Loaded += OnLoaded;
			IsVisibleChanged += LandeZaSliderIsVisibleChanged;
		}

		/// <summary>
		/// Value to reset at when double click.
		/// </summary>
		public double DefaultValue
		{
			get { return (double)GetValue(DefaultValueProperty); }
			set { SetValue(DefaultValueProperty, value); }
		}

		/// <summary>
		/// Display number of digit after decimal point.
		/// </summary>
		public int DigitAfterDecimalPoint
		{
			get { return (int)GetValue(DigitAfterDecimalPointProperty); }
			set { SetValue(DigitAfterDecimalPointProperty, value); }
		}

		/// <summary>
		/// Display slider value. Not the real percent value of the slider.
		/// You have to use conversion method to transform it.
		/// </summary>
		public double EditValue
		{
			get { return (double)GetValue(EditValueProperty); }
			set { SetValue(EditValueProperty, value); }
		}

		/// <summary>
		/// Brush for gutter.
		/// </summary>
		public Brush GutterBrush
		{
			get { return (Brush)GetValue(GutterBrushProperty); }
			set { SetValue(GutterBrushProperty, value); }
		}

		/// <summary>
		/// Textual symbol displayed in the slider.
		/// </summary>
		public string InsertedSymbol
		{
			get { return (string)GetValue(InsertedSymbolProperty); }
			set { SetValue(InsertedSymbolProperty, value); }
		}

		/// <summary>
		/// Enable to display inline value.
		/// </summary>
		public bool IsDisplayedValue
		{
			get { return (bool)GetValue(IsDisplayedValueProperty); }
			set { SetValue(IsDisplayedValueProperty, value); }
		}

		/// <summary>
		/// Feature for double click to reset at <see cref="DefaultValue"/>.
		/// </summary>
		public bool IsResetOnDoubleClick
		{
			get { return (bool)GetValue(IsResetOnDoubleClickProperty); }
			set { SetValue(IsResetOnDoubleClickProperty, value); }
		}

		/// <summary>
		/// Style for "-" before value.
		/// </summary>
		public Style MinusStyle
		{
			get { return (Style)GetValue(MinusStyleProperty); }
			set { SetValue(MinusStyleProperty, value); }
		}

		/// <summary>
		/// Width of the numeric box.
		/// </summary>
		public double NumericBoxWidth
		{
			get { return (double)GetValue(NumericBoxWidthProperty); }
			set { SetValue(NumericBoxWidthProperty, value); }
		}

		/// <summary>
		/// How to format decimal/integer and etc. for double.
		/// </summary>
		public NumericFormat NumericType
		{
			get { return (NumericFormat)GetValue(NumericTypeProperty); }
			set { SetValue(NumericTypeProperty, value); }
		}

		/// <summary>
		/// Style for "+" before value.
		/// </summary>
		public Style PlusStyle
		{
			get { return (Style)GetValue(PlusStyleProperty); }
			set { SetValue(PlusStyleProperty, value); }
		}

		/// <summary>
		/// Progress mode for evolution step of the slider.
		/// </summary>
		public SliderProgression ProgressMode
		{
			get { return (SliderProgression)GetValue(ProgressModeProperty); }
			set { SetValue(ProgressModeProperty, value); }
		}

		/// <summary>
		/// Maps a displayed value back to a position and is the inverse of
		/// ValueToCustomProgression. Displayed values below 1 map linearly onto minimum..midpoint,
		/// and larger ones go through the exponential inverse, scaled into midpoint..maximum. With
		/// bounds 0 and 100 the midpoint is 50: edit 0.5 gives 0.5 / 1 × 50 = 25, and edit 10 gives
		/// 50.5 × 50 / 99 + 50, about 75.5.
		/// </summary>
		public static double CustomToValueProgression(double editValue, double minimum, double maximum)
		{
			// This also catches the positive infinity that ValueToCustomProgression reports at the
			// top, turning it back into maximum.
			if (editValue >= maximum)
				return maximum;

			// From a minimum of 1 upward the midpoint equals minimum, which skips the linear
			// branch and makes ratio 1, so the whole range uses the exponential part.
			double midPoint = (minimum < 1.0 ? (minimum + maximum) / 2.0 : minimum);

			double temp;

			if (editValue <= minimum)
				temp = minimum;
			else if (midPoint != minimum && editValue < 1.0)
				temp = minimum + (editValue - minimum) / (1.0 - minimum) * (midPoint - minimum);
			else if (editValue < maximum)
			{
				double logMinimum;

				if (minimum >= 1.0)
					logMinimum = minimum;
				else
					logMinimum = 1.0;

				double ratio = (maximum - midPoint) / (maximum - logMinimum);
				temp = midPoint + ExponentialToValueProgression(editValue, logMinimum, maximum) * ratio;
			}
			else
				temp = maximum;

			return temp;
		}

		protected double CustomToValueProgression(double editValue)
		{
			return CustomToValueProgression(editValue, Minimum, Maximum);
		}

		/// <summary>
		/// Finds where log10(editValue) lies between log10(minimum) and log10(maximum), and places
		/// that fraction linearly in the range. With bounds 1 and 100, edit 10 gives (1 − 0) / 2 ×
		/// 99 + 1 = 50.5. editValue must be positive for a finite result.
		/// </summary>
		public static double ExponentialToValueProgression(double editValue, double minimum, double maximum)
		{
			// To avoid ln(0), we add a small value to X if X equals to 0
			if (minimum == 0) minimum += float.Epsilon;
			if (maximum == 0) maximum -= float.Epsilon;

			return ((Math.Log10(editValue) - Math.Log10(minimum)) /
					(Math.Log10(maximum) - Math.Log10(minimum))) * (maximum - minimum) + minimum;
		}

		protected double ExponentialToValueProgression(double editValue)
		{
			return ExponentialToValueProgression(editValue, Minimum, Maximum);
		}

		/// <summary>
		/// Uses the same formula as ValueToExponentialProgression but without the zero shift, so it
		/// inverts ValueToLogarithmicProgression and needs a positive minimum.
		/// </summary>
		public static double LogarithmicToValueProgression(double editValue, double minimum, double maximum)
		{
			double percent = (editValue - minimum) / (maximum - minimum);
			return Math.Pow(10, (percent * (Math.Log10(maximum) - Math.Log10(minimum))) + Math.Log10(minimum));
		}

		protected double LogarithmicToValueProgression(double editValue)
		{
			return LogarithmicToValueProgression(editValue, Minimum, Maximum);
		}

		public static double LinearToValueProgression(double editValue, double minimum, double maximum)
		{
			return editValue;
		}

		protected double LinearToValueProgression(double editValue)
		{
			return LinearToValueProgression(editValue, Minimum, Maximum);
		}

		/// <summary>
		/// Loaded can be raised more than once, so the search and the double-click subscription run
		/// only while no thumb has been found.
		/// </summary>
		protected virtual void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (thumb == null)
			{
				thumb = UIHelper.FindChild<Thumb>(this, "PART_Thumb");

				if (thumb != null)
					thumb.MouseDoubleClick += Thumb_OnMouseDoubleClick;
			}
		}

		private void LandeZaSliderIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// When the slider becomes visible before its thumb was found, a layout pass is forced
			// first so that the template is applied and PART_Thumb exists.
			if (thumb == null && (bool)e.NewValue)
			{
				UpdateLayout();

				thumb = UIHelper.FindChild<Thumb>(this, "PART_Thumb");
			}

			if (thumb != null)
			{
				if ((bool)e.NewValue)
					thumb.MouseDoubleClick += Thumb_OnMouseDoubleClick;
				else
					thumb.MouseDoubleClick -= Thumb_OnMouseDoubleClick;
			}
		}

		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			// A standard wheel notch is 120; a partial delta from a high-resolution wheel moves
			// the slider by the same part of a large step.
			var notches = e.Delta / 120.0;
			// A delta of −240 with LargeChange 1 moves Value down by 2; the result is clamped to
			// the range and the event is not marked handled.
			var step = LargeChange * notches;

			if (Value + step < Minimum)
				Value = Minimum;
			else if (Value + step > Maximum)
				Value = Maximum;
			else
				Value += step;
		}

		/// <summary>
		/// Turns a slider position into the value shown as EditValue; the default branch covers
		/// Linear.
		/// </summary>
		public double TranslateValue(double value)
		{
			switch (ProgressMode)
			{
				case SliderProgression.Exponential:
					return ValueToExponentialProgression(value);

				case SliderProgression.Logarithmic:
					return ValueToLogarithmicProgression(value);

				case SliderProgression.Custom:
					return ValueToCustomProgression(value);

				default:
					return ValueToLinearProgression(value);
			}
		}

		/// <summary>
		/// Turns a displayed value back into a position, using the inverse of the curve that
		/// TranslateValue picks for the same mode.
		/// </summary>
		public double TranslateBackValue(double translatedValue)
		{
			switch (ProgressMode)
			{
				case SliderProgression.Exponential:
					return ExponentialToValueProgression(translatedValue);

				case SliderProgression.Logarithmic:
					return LogarithmicToValueProgression(translatedValue);

				case SliderProgression.Custom:
					return CustomToValueProgression(translatedValue);

				default:
					return LinearToValueProgression(translatedValue);
			}
		}

		/// <summary>
		/// Setting EditValue runs EditValue_Changed, which writes TranslateBackValue of it to
		/// Value. When that round trip yields the stored number again, the property system raises
		/// no further change.
		/// </summary>
		protected override void OnValueChanged(double oldValue, double newValue)
		{
			base.OnValueChanged(oldValue, newValue);

			// The non-linear curves divide by the width of the range, so a zero-width range leaves
			// EditValue untouched.
			if (Minimum == Maximum)
				return;

			// The update is skipped only when the reported old value, the new value and the
			// current Value all agree; a derived class may pass a newValue that differs from
			// Value.
			if (Value != newValue || oldValue != newValue)
			{
				double translatedValue = TranslateValue(newValue);
				switch (ProgressMode)
				{
					case SliderProgression.Custom:

						// Precision shrinks as the displayed value grows: 0.5 shows two decimals,
						// 5 shows one, and 50 or the infinity reported at Maximum shows none.
						if (translatedValue < 1)
							DigitAfterDecimalPoint = 2;
						else if (translatedValue < 10)
							DigitAfterDecimalPoint = 1;
						else
							DigitAfterDecimalPoint = 0;

						EditValue = translatedValue;

						break;

					default:
						EditValue = translatedValue;
						break;
				}
			}
		}

		/// <summary>
		/// In Custom mode, SmallChange is replaced by the position difference that lowers the
		/// displayed value by one step of its own scale: 0.01 up to 1, 0.1 up to 10, and 1 beyond.
		/// base.OnDecreaseSmall then subtracts that difference. SmallChange keeps this value
		/// afterwards.
		/// </summary>
		protected override void OnDecreaseSmall()
		{
			if (ProgressMode == SliderProgression.Custom)
			{
				var actual = EditValue < Maximum ? EditValue : Maximum;
				double targetEditValue;

				if (actual <= 1)
					targetEditValue = actual - 0.01;
				else if (actual <= 10)
					targetEditValue = actual - 0.1;
				else
					targetEditValue = actual - 1;

				double targetValue = CustomToValueProgression(targetEditValue);
				double delta = (Value - targetValue);

				// A difference that is not positive, as at the bottom where the inverse clamps to
				// minimum, falls back to a step of 1.
				SmallChange = delta > 0 ? delta : 1;
			}

			base.OnDecreaseSmall();
		}

		/// <summary>
		/// This mirrors OnDecreaseSmall, but its bounds are strict, so a displayed value of exactly
		/// 1 or 10 steps up with the larger step: 10 goes up to 11, while decreasing from 10 goes
		/// to 9.9.
		/// </summary>
		protected override void OnIncreaseSmall()
		{
			if (ProgressMode == SliderProgression.Custom)
			{
				var actual = EditValue < Maximum ? EditValue : Maximum;
				double targetEditValue;

				if (actual < 1)
					targetEditValue = actual + 0.01;
				else if (actual < 10)
					targetEditValue = actual + 0.1;
				else
					targetEditValue = actual + 1;

				double targetValue = CustomToValueProgression(targetEditValue);
				double delta = (targetValue - Value);

				SmallChange = delta > 0 ? delta : 1;
			}

			base.OnIncreaseSmall();
		}

		/// <summary>
		/// DefaultValue is a slider position. It is translated through the current curve into
		/// EditValue, and EditValue_Changed then moves Value back to about DefaultValue.
		/// </summary>
		protected virtual void Thumb_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (IsResetOnDoubleClick == false)
				return;

			switch (ProgressMode)
			{
				case SliderProgression.Exponential:
					EditValue = ValueToExponentialProgression(DefaultValue);
					break;

				case SliderProgression.Logarithmic:
					EditValue = ValueToLogarithmicProgression(DefaultValue);
					break;

				case SliderProgression.Custom:
					EditValue = ValueToCustomProgression(DefaultValue);
					break;

				default:
					EditValue = ValueToLinearProgression(DefaultValue);
					break;
			}
		}

		/// <summary>
		/// The forward Custom curve maps a slider position to a displayed value. Positions below
		/// the midpoint map linearly onto minimum..1, and the rest go through the exponential curve
		/// between max(minimum, 1) and maximum. With bounds 0 and 100, position 25 gives 0.5.
		/// </summary>
		public static double ValueToCustomProgression(double value, double minimum, double maximum)
		{
			if (value >= maximum)
				return double.PositiveInfinity;

			double midPoint = (minimum < 1.0 ? (minimum + maximum) / 2.0 : minimum);

			double temp;

			if (value <= minimum)
				temp = minimum;
			else if (midPoint != minimum && value < midPoint)
				temp = minimum + (value - minimum) / (midPoint - minimum) * (1.0 - minimum);
			else if (value < maximum)
			{
				double logMinimum;

				if (minimum >= 1.0)
					logMinimum = minimum;
				else
					logMinimum = 1.0;

				// This ratio undoes the scaling in CustomToValueProgression. For bounds 0 and 100
				// it is 99 / 50 = 1.98, so (75.5 − 50) × 1.98 ≈ 50.5, which the exponential maps
				// to 10.
				double ratio = (maximum - logMinimum) / (maximum - midPoint);
				temp = ValueToExponentialProgression((value - midPoint) * ratio, logMinimum, maximum);
			}
			else
				temp = maximum;

			return temp;
		}

		protected double ValueToCustomProgression(double value)
		{
			return ValueToCustomProgression(value, Minimum, Maximum);
		}

		/// <summary>
		/// Spreads the position's fraction of the range over the decades between minimum and
		/// maximum, giving minimum × (maximum / minimum)^fraction. With bounds 1 and 100, position
		/// 50.5 is the fraction 0.5 and gives 10.
		/// </summary>
		public static double ValueToExponentialProgression(double value, double minimum, double maximum)
		{
			// To avoid ln(0), we add a small value to X if X equals to 0
			if (minimum == 0) minimum += float.Epsilon;
			if (maximum == 0) maximum -= float.Epsilon;

			double percent = (value - minimum) / (maximum - minimum);
			return Math.Pow(10, (percent * (Math.Log10(maximum) - Math.Log10(minimum))) + Math.Log10(minimum));
		}

		protected double ValueToExponentialProgression(double value)
		{
			return ValueToExponentialProgression(value, Minimum, Maximum);
		}

		/// <summary>
		/// Places the value's log-scale fraction between minimum and maximum linearly in the range,
		/// so with bounds 1 and 100 the value 10 gives 50.5. There is no zero shift, so minimum
		/// must be positive.
		/// </summary>
		public static double ValueToLogarithmicProgression(double value, double minimum, double maximum)
		{
			return ((Math.Log10(value) - Math.Log10(minimum)) /
					(Math.Log10(maximum) - Math.Log10(minimum))) * (maximum - minimum) + minimum;
		}

		protected double ValueToLogarithmicProgression(double value)
		{
			return ValueToLogarithmicProgression(value, Minimum, Maximum);
		}

		public static double ValueToLinearProgression(double value, double minimum, double maximum)
		{
			return value;
		}

		protected double ValueToLinearProgression(double value)
		{
			return ValueToLinearProgression(value, Minimum, Maximum);
		}

		private static void EditValue_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			var slider = obj as LandeZaSlider;

			// Objects that are not this slider, and a zero-width range, are ignored, as in
			// OnValueChanged.
			if (slider == null || slider.Minimum == slider.Maximum)
				return;

			// The translated position is still subject to the slider's own coercion of Value into
			// Minimum..Maximum.
			slider.Value = slider.TranslateBackValue((double)e.NewValue);
		}
	}
}

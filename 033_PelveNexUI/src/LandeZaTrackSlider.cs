using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelveNex.UI
{
	/// <summary>
	/// Enhanced slider using a value that controls with accuracy.
	/// </summary>
	public class LandeZaTrackSlider : LandeZaSlider
	{
		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaTrackSlider.CoerceInclusive"/>.
		/// </summary>
		public static readonly DependencyProperty CoerceInclusiveProperty = DependencyProperty.Register("CoerceInclusive",
			typeof(bool), typeof(LandeZaTrackSlider), new FrameworkPropertyMetadata(true));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaTrackSlider.CoerceMaximum"/>.
		/// </summary>
		public static readonly DependencyProperty CoerceMaximumProperty = DependencyProperty.Register("CoerceMaximum",
			typeof(double), typeof(LandeZaTrackSlider), new FrameworkPropertyMetadata(double.MaxValue));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaTrackSlider.CoerceMinimum"/>.
		/// </summary>
		public static readonly DependencyProperty CoerceMinimumProperty = DependencyProperty.Register("CoerceMinimum",
			typeof(double), typeof(LandeZaTrackSlider), new FrameworkPropertyMetadata(double.MinValue));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="LandeZaTrackSlider.IsUndetermined"/>.
		/// </summary>
		public static readonly DependencyProperty IsUndeterminedProperty =
			DependencyProperty.Register("IsUndetermined", typeof(bool), typeof(LandeZaTrackSlider),
			                            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		protected bool guard = false;

		protected bool isRoundingSmallChange = true;

		/// <summary>
		/// Adds CoerceValue to Value while keeping the base default and change callback, so Slider
		/// still clamps to Minimum and Maximum.
		/// </summary>
		static LandeZaTrackSlider()
		{
			ValueProperty.OverrideMetadata(typeof(LandeZaTrackSlider),
				new FrameworkPropertyMetadata(
					ValueProperty.DefaultMetadata.DefaultValue,
					ValueProperty.DefaultMetadata.PropertyChangedCallback,
					CoerceValue
					)
				);
		}

		public LandeZaTrackSlider()
		{
			Init();
			Loaded += OnLoaded;
		}

		/// <summary>
		/// Enable to have value inclusive/exclusive.
		/// </summary>
		public bool CoerceInclusive
		{
			get { return (bool)GetValue(CoerceInclusiveProperty); }
			set { SetValue(CoerceInclusiveProperty, value); }
		}

		/// <summary>
		/// Max value to coerce the slider value at.
		/// </summary>
		public double CoerceMaximum
		{
			get { return (double)GetValue(CoerceMaximumProperty); }
			set { SetValue(CoerceMaximumProperty, value); }
		}

		/// <summary>
		/// Min value to coerce the slider value at.
		/// </summary>
		public double CoerceMinimum
		{
			get { return (double)GetValue(CoerceMinimumProperty); }
			set { SetValue(CoerceMinimumProperty, value); }
		}

		/// <summary>
		/// Enable to round to <see cref="Slider.SmallChange"/>.
		/// </summary>
		public bool IsRoundingSmallChange
		{
			get { return isRoundingSmallChange; }
			set { isRoundingSmallChange = value; }
		}

		public bool IsUndetermined
		{
			get { return (bool)GetValue(IsUndeterminedProperty); }
			set { SetValue(IsUndeterminedProperty, value); }
		}

		/// <summary>
		/// Keeps Value within CoerceMinimum and CoerceMaximum. When exclusive, it moves one unit
		/// inward from the limit rather than by Epsilon. Example: with CoerceMinimum 0 and
		/// exclusive limits, -3 becomes 1.
		/// </summary>
		private static object CoerceValue(DependencyObject d, object baseValue)
		{
			var slider = (LandeZaTrackSlider)d;

			var val = (double)baseValue;

			if (val <= slider.CoerceMinimum)
				return slider.CoerceInclusive ? slider.CoerceMinimum : slider.CoerceMinimum + 1;

			if (val >= slider.CoerceMaximum)
				return slider.CoerceInclusive ? slider.CoerceMaximum : slider.CoerceMaximum - 1;

			return baseValue;
		}

		/// <summary>
		/// Rounds to the nearest multiple of the rounder, with halves rounding up. Example: 0.37
		/// with a rounder of 0.1 gives 0.4. A rounder of zero or below uses SmallChange, and when
		/// that is also zero or below the value is returned unchanged.
		/// </summary>
		public double RoundSmallChange(double i_dVal, double i_dRounder)
		{
			double dmodifiedValue = i_dVal;

			var dRounderToUse = i_dRounder > 0.0 ? i_dRounder : SmallChange;

			if (isRoundingSmallChange && dRounderToUse > 0.0)
			{
				var dquotient = Math.Floor(i_dVal / dRounderToUse + 0.5);
				dmodifiedValue = dquotient * dRounderToUse;
			}

			return dmodifiedValue;
		}

		protected virtual void Init()
		{
			//Adjust MinWidth for minimum view when initializing
			MinWidth = 100;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			switch (e.Key)
			{
				case Key.Back:
					{
						// Positive infinity as the default turns off the Backspace reset.
						if (DefaultValue == double.PositiveInfinity)
						{
							return;
						}

						Value = DefaultValue;
						e.Handled = true;

						break;
					}
			}
		}

		/// <summary>
		/// Mouse wheel handling catching up with the actual value for realtime updating during mouse wheeling.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			// Wheel input applies only while the slider or its thumb has focus. Otherwise the
			// event stays unhandled so a parent can scroll. This needs thumb to be found already.
			if (IsFocused || thumb.IsFocused)
			{
				var notches = e.Delta / 120.0;
				var step = LargeChange * notches;

				if (Value + step < Minimum)
					Value = Minimum;
				else if (Value + step > Maximum)
					Value = Maximum;
				else
					Value += step;

				e.Handled = true;
			}
		}

		protected override void OnValueChanged(double oldValue, double newValue)
		{
			// Only the newValue passed to the base handler is rounded, for computing EditValue.
			// Value itself is left as it is.
			if (guard == false)
				newValue = RoundSmallChange(newValue, 0);

			base.OnValueChanged(oldValue, newValue);
		}
	}
}

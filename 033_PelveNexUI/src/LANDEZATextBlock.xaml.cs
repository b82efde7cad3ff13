/*
 * Shows a tracked value as text, and hides or disables itself according to that value's status.
 * Each new TrackValue runs FormatValue through the property callback, which sets Visibility,
 * IsEnabled and Text together. SpecialFormat is read only at that moment, so it must be set before
 * TrackValue for its first use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace PelveNex.UI
{
	/// <summary>
	/// Interaction logic for LANDEZATextBlock.xaml
	/// </summary>
	public partial class LANDEZATextBlock : TextBlock
	{
		public LANDEZATextBlock()
		{
			InitializeComponent();
		}

		public static readonly DependencyProperty SpecialFormatProperty = DependencyProperty.Register("SpecialFormat", typeof(IValueConverter),
				typeof(LANDEZATextBlock),
				new PropertyMetadata(null));

		public IValueConverter SpecialFormat
		{
			get { return (IValueConverter)GetValue(SpecialFormatProperty); }
			set { SetValue(SpecialFormatProperty, value); }
		}

		/// <summary>
		/// AffectsRender only asks for a new render; the text itself is rebuilt by
		/// OnChangedTrackValue.
		/// </summary>
		public static readonly DependencyProperty TrackValueProperty = DependencyProperty.Register("TrackValue", typeof(LANDEZATrackValue),
				typeof(LANDEZATextBlock),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnChangedTrackValue));

		public LANDEZATrackValue TrackValue
		{
			get { return (LANDEZATrackValue)GetValue(TrackValueProperty); }
			set { SetValue(TrackValueProperty, value); }
		}

		public static void OnChangedTrackValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LANDEZATextBlock textBlock = d as LANDEZATextBlock;

			if (textBlock == null)
				return;
				
			textBlock.FormatValue();
		}

		/// <summary>
		/// A null status keeps the current Visibility and leaves the block enabled.
		/// </summary>
		public void FormatValue()
		{
			string convertValue = string.Empty;
			bool enabled = true;

			// TrackValue may be null here: clearing the property raises the change callback, and
			// null matches no case, so the text is cleared.
			switch (TrackValue?.Status)
			{
				case TrackValueStatus.Undetermined:

					Visibility = Visibility.Visible;
					convertValue = "--";
					enabled = true;
					break;

				case TrackValueStatus.Empty:

					Visibility = Visibility.Collapsed;
					convertValue = string.Empty;
					enabled = false;
					break;

				case TrackValueStatus.Valid:

					Visibility = Visibility.Visible;
					enabled = true;

					// Without a converter the number is rounded to a whole value in the current
					// culture, so 12.6 shows as 13. A converter gets no parameter and no culture,
					// and its result must be a string or null or the cast throws.
					if (SpecialFormat == null)
						convertValue = string.Format("{0:F0}", TrackValue.Value);
					else
						convertValue = (string)SpecialFormat.Convert(TrackValue.Value, typeof(string), null, null);

					break;
			}

			IsEnabled = enabled;
			Text = convertValue;
		}
	}
}

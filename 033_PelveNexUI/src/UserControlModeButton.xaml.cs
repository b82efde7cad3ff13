/*
 * Code-behind for a mode button whose image source is a string dependency property. The control is
 * its own DataContext, so bindings in its markup resolve against its own properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace PelveNex.UI
{
	/// <summary>
    /// UserControlModeButton : GUI for user control mode buttons
    /// </summary>
	public partial class UserControlModeButton : UserControl
    {
		/// <summary>
		/// Registered under the wrapper's name, so the CLR property below and markup setters reach
		/// the same stored value.
		/// </summary>
		public static readonly DependencyProperty ButtonPhotoSourceProperty = DependencyProperty.Register("ButtonPhotoSourceProp", typeof(string), typeof(UserControlModeButton));
		public string ButtonPhotoSourceProp
		{
			get { return (string)GetValue(ButtonPhotoSourceProperty); }
			set { SetValue(ButtonPhotoSourceProperty, value); }	
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		public UserControlModeButton()
		{
			InitializeComponent();
			DataContext = this;
		}
	}
}

/*
 * Code-behind for a user control. Its constructor only calls InitializeComponent to load the
 * content defined in its XAML, and it adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Solvanex.UI.Controls
{
	/// <summary>
	/// Interaction logic for BulletMarquee.xaml
	/// </summary>
	public partial class BulletMarquee : UserControl
	{
		public BulletMarquee()
		{
			this.InitializeComponent();
		}
	}
}

/*
 * Starts and stops two storyboards, looked up by resource key, on the grids myTarget and
 * myTarget2. Each running storyboard is kept in a field, so a repeated start does nothing until a
 * stop halts it and clears the field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Interaction logic for UserControlEngrenage.xaml
    /// </summary>
    public partial class UserControlEngrenage : UserControl
    {
        Storyboard _sb = null;
        Storyboard _sb2 = null;

        public UserControlEngrenage()
        {
            InitializeComponent();
        }


        private Storyboard _StartAnimation(Grid grid, string resourceName)
        {
            object resource = FindResource(resourceName);
            Storyboard sb = resource as Storyboard;
            // Caps the animation at one frame per second.
            sb.SetValue(Timeline.DesiredFrameRateProperty, 1);
            // Begun as controllable, which lets StopAnimation halt it later with Stop on the same
            // grid.
            grid.BeginStoryboard(sb, HandoffBehavior.SnapshotAndReplace, true);
            return sb;
        }


        public void StartAnimation()
        {
            // A null field means that storyboard is not running, so each one starts at most once
            // per start and stop cycle.
            if (_sb == null)
            {
                _sb = _StartAnimation(myTarget, "xStoryBoard");
            }
            if (_sb2 == null)
            {
                _sb2 = _StartAnimation(myTarget2, "xStoryBoard2");
            }

        }

        public void StopAnimation()
        {
            if (_sb != null)
            {
                _sb.Stop(myTarget);
                _sb = null;
            }
            if (_sb2 != null)
            {
                _sb2.Stop(myTarget2);
                _sb2 = null;
            }
        }
    }
}

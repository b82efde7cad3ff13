/*
 * A thin bar between rollups that grows taller and lighter while a drag passes over it and
 * remembers a drop on it. MyPalette reads the Dropped flag to find the insertion point and calls
 * Reset to clear it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    /// <summary>
    /// Interaction logic for UserControlSeparator.xaml
    /// </summary>
    public partial class UserControlSeparator : UserControl
    {
        #region Private fields

        /// <summary>
        /// Only OnDrop sets this flag, and only Reset clears it.
        /// </summary>
        private bool isDropped;
        #endregion

        #region Constructor
        public UserControlSeparator()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        public bool Dropped
        {
            get { return isDropped; }
        }
        #endregion

        #region Drag and Drop

        /// <summary>
        /// Restores the idle look, gray at height 4, and clears the drop mark.
        /// </summary>
        public void Reset()
        {
            isDropped = false;
            MainRectangle.Fill = Brushes.Gray;
            Height = 4;
        }

        private const double HeightCollapsed = 4d;
        private const double HeightExpanded = 7d;

        protected override void OnDragEnter(DragEventArgs e)
        {
            MainRectangle.Fill = Brushes.LightGray;
            Height = HeightExpanded;
            // Do not mark as handled here
            base.OnDragEnter(e);
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            MainRectangle.Fill = Brushes.Gray;
            Height = HeightCollapsed;
            // Do not mark as handled here
            base.OnDragLeave(e);
        }
        
        /// <summary>
        /// The flag is set before the Drop handlers attached to this separator run, so they can
        /// already see it.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            isDropped = true;
            // Do not mark as handled here
            base.OnDrop(e);
        }

        /// <summary>
        /// The separator and its neighbours in a parent StackPanel are brought into view, so the
        /// items on both sides of the insertion point show. At index 0 only the next child is
        /// scrolled to.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            StackPanel panel = Parent as StackPanel;
            BringIntoView();
            if (panel != null)
            {
                var index = panel.Children.IndexOf(this);

                if (index > 0)
                {
                    var frameworkElementBefore = panel.Children[index - 1] as FrameworkElement;
                    if (frameworkElementBefore != null)
                        frameworkElementBefore.BringIntoView();
                }

                if (index < (panel.Children.Count - 1))
                {
                    var frameworkElementAfter = panel.Children[index + 1] as FrameworkElement;
                    if (frameworkElementAfter != null)
                        frameworkElementAfter.BringIntoView();
                }
            }
            base.OnDragOver(e);
        }
        #endregion
    }
}

/*
 * Code-behind for the perspective tool bar. It shows the invalid-points text inline only when that
 * text fits between the left and right containers. Otherwise it collapses the text and moves it
 * into the warning icon's tooltip, and it rechecks whenever the text block's size or visibility
 * changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    public partial class PerspectiveToolControlBar : UserControl
    {
        public PerspectiveToolControlBar()
        {
            InitializeComponent();
        }

        private void InvalidPointsPositionTextBlock_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateTextBlockVisibility();
        }

        private void InvalidPointsPositionTextBlock_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Measures with unlimited space and arranges at the desired size, so ActualWidth gives
            // the full text width before the fit check runs.
            InvalidPointsPositionTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            InvalidPointsPositionTextBlock.Arrange(new Rect(0, 0, InvalidPointsPositionTextBlock.DesiredSize.Width, InvalidPointsPositionTextBlock.DesiredSize.Height));
            UpdateTextBlockVisibility();
        }

        private void UpdateTextBlockVisibility()
        {
            TextBlock textBlock = InvalidPointsPositionTextBlock;
            // Free width is the main width minus both side containers minus the part of the text
            // that its container does not already hold. Example: main 600, left 200, right 150,
            // text 300, collapsed container 0 gives -50, so the text is collapsed. With the
            // container visible at 300 the result is 250, so the text stays visible.
            if (MainContainer.ActualWidth - LeftContainer.ActualWidth - RightContainer.ActualWidth - (InvalidPointsPositionTextBlock.ActualWidth - InvalidPointsPositionContainer.ActualWidth) > 0)
            {
                InvalidPointsPositionContainer.Visibility = Visibility.Visible;
                // While the text is shown inline, the icon needs no tooltip.
                InvalidPointsPositionIcon.ToolTip = null;
            }
            else
            {
                InvalidPointsPositionContainer.Visibility = Visibility.Collapsed;
                // When the text is collapsed, its message moves into the icon's tooltip so it can
                // still be read.
                InvalidPointsPositionIcon.ToolTip = textBlock.Text;
            }
        }
    }
}

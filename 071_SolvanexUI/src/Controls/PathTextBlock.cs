/*
 * Draws a file path on one line, shortening the part after the root through
 * Shlwapi.PathCompactPathEx until it fits the width it is arranged in. MeasureOverride asks for
 * the full text's size, capped at the constraint. ArrangeOverride picks the text to show, storing
 * it in DisplayPath and in a cached FormattedText that OnRender draws. Nothing is drawn until an
 * arrange pass has run. The root, such as a drive, is measured on its own and always kept whole.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelveNex.Interop;

namespace Solvanex.UI.Controls
{
    public class PathTextBlock : Control
    {
        public static readonly DependencyProperty DisplayPathProperty =
            DependencyProperty.Register("DisplayPath", typeof(string), typeof(PathTextBlock), new FrameworkPropertyMetadata(string.Empty));
        /// <summary>
        /// A change reruns measure and arrange, which recompute DisplayPath.
        /// </summary>
        public static readonly DependencyProperty PathProperty =
            DependencyProperty.Register("Path", typeof(string), typeof(PathTextBlock), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));



        static PathTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PathTextBlock), new FrameworkPropertyMetadata(typeof(PathTextBlock)));
            // A size of zero width and height, returned for empty text.
            EmptySize = new Size();
        }

        /// <summary>
        /// Set only in ArrangeOverride, so it matches the last arranged width.
        /// </summary>
        public string DisplayPath
        {
            get
            {
                return (string)this.GetValue(DisplayPathProperty);
            }
            private set
            {
                this.SetValue(DisplayPathProperty, value);
            }
        }

        public string Path
        {
            get
            {
                return (string)this.GetValue(PathProperty);
            }
            set
            {
                this.SetValue(PathProperty, value);
            }
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (string.IsNullOrEmpty(this.Path))
            {
                // The cached text is kept, but OnRender draws nothing while DisplayPath is empty.
                this.DisplayPath = string.Empty;
                return EmptySize;
            }

            var typeface = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
            var fullTextFormattedText = new FormattedText(this.Path, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, typeface, this.FontSize, this.Foreground);
            var fullTextSize = new Size(fullTextFormattedText.Width, fullTextFormattedText.Height);
            if (fullTextSize.Width <= arrangeBounds.Width)
            {
                this.DisplayPath = this.Path;
                formattedText = fullTextFormattedText;
                // Returns the text's own size, which may be smaller than the bounds.
                return fullTextSize;
            }

            var rootPartLength = EmptySize;
            // For a path like C:\dir\file.txt the root is C:\ and is kept. A relative path has an
            // empty root and is shortened whole.
            var pathRoot = System.IO.Path.GetPathRoot(this.Path);
            string pathWithoutRoot;

            if (!string.IsNullOrEmpty(pathRoot))
            {
                rootPartLength = this.MeasureString(pathRoot);
                pathWithoutRoot = this.Path.Substring(pathRoot.Length);
            }
            else
            {
                pathWithoutRoot = this.Path;
            }

            Size compactPathSize;
            do
            {
                // Stops once one character or fewer is left, even if the text is still too wide,
                // so DisplayPath may then exceed the bounds.
                if (pathWithoutRoot.Length <= 1)
                {
                    break;
                }

                var buffer = new StringBuilder(pathWithoutRoot.Length);
                // Each pass asks for at most Length-1 characters, so the text shrinks on each loop
                // until the root plus the rest fits or too little is left to shorten. The buffer
                // capacity equals the current length.
                Shlwapi.PathCompactPathEx(buffer, pathWithoutRoot, pathWithoutRoot.Length - 1, 0);
                pathWithoutRoot = buffer.ToString();
                compactPathSize = this.MeasureString(pathWithoutRoot);
            }
            while ((compactPathSize.Width + rootPartLength.Width) > arrangeBounds.Width);

            this.DisplayPath = pathRoot + pathWithoutRoot;
            this.formattedText = new FormattedText(this.DisplayPath, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, typeface, this.FontSize, this.Foreground);
            // This is the size of the shown text, not of arrangeBounds.
            return new Size(this.formattedText.Width, this.formattedText.Height);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (string.IsNullOrEmpty(this.Path))
            {
                return EmptySize;
            }

            var size = this.MeasureString(this.Path);
            // Rounded up to whole units and then capped at the constraint, so a long path asks
            // only for the space offered and arrange shortens it.
            var desiredSize = new Size(Math.Ceiling(size.Width), Math.Ceiling(size.Height));
            return new Size(Math.Min(desiredSize.Width, constraint.Width), Math.Min(desiredSize.Height, constraint.Height));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (string.IsNullOrEmpty(this.DisplayPath) || this.formattedText == null)
            {
                return;
            }

            if (this.Background != null)
            {
                // The background fills the whole render area, not only the text.
                drawingContext.DrawRectangle(this.Background, null, new Rect(0, 0, this.RenderSize.Width, this.RenderSize.Height));
            }

            // Drawn one unit above the top edge.
            drawingContext.DrawText(this.formattedText, new Point(0, -1));
        }

        private Size MeasureString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return EmptySize;
            }

            // Uses the same typeface, size and UI culture as ArrangeOverride, so measured widths
            // match the drawn text.
            var typeface = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
            var formattedText = new FormattedText(str, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, typeface, this.FontSize, this.Foreground);
            return new Size(formattedText.Width, formattedText.Height);
        }

        private static readonly Size EmptySize;

        /// <summary>
        /// Built in ArrangeOverride and drawn in OnRender.
        /// </summary>
        private FormattedText formattedText;
    }
}

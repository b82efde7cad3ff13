/*
 * Abstract base for a tool color that exposes a current and a default color, plus a ColorChanged
 * event that derived classes raise through RaiseColorChanged.
 */
using System;
using System.Windows.Media;

namespace PelveNex.UI.UI.Tools
{
    using Color = System.Windows.Media.Color;
    public abstract class ToolColor
    {
        public abstract Color Color { get; set; }
        public abstract Color DefaultColor { get; }

        public virtual event Action<Color> ColorChanged;

        protected void RaiseColorChanged(Color color) => ColorChanged?.Invoke(color);
    }
}

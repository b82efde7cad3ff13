using System.Windows;
using System.Windows.Media;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Interfaces
{
    public enum ExportIconStyle
    {
        Undefined = 0,
        /// <summary>
        /// The icon will be subject to the OpacityMask attribute
        /// </summary>
        OpacityMask,
        /// <summary>
        /// The icon will add an additional shadow border.
        /// </summary>
        ShadowImage,
        /// <summary>
        /// The icon will not be modified at all.
        /// </summary>
        BasicImage
    }
    /// <summary>
    /// Name and icons shown for an export plugin.
    /// </summary>
    public interface IDescription
    {
        ImageSource Icon { get; }
        ImageSource LargeIcon { get; }
        /// <summary>
        /// Tells the view how to treat Icon and LargeIcon.
        /// </summary>
        ExportIconStyle IconStyle { get; }
        string Name { get; }
    }
}

/*
 * Exports a shared selector that toggles KeystoningTools.RectangleTool with its own icon and
 * localized label, and its empty gesture list gives it no keyboard shortcut. KeystoningPalette
 * adds its button to AdvancedHorizonToolHost after the parallel button.
 */
namespace Solvanex.Correction.Keystoning.PreviewTools
{
    using System;
    using System.Windows.Media.Imaging;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.UI.Controls;
    using PelveNex.UI.UI.Viewing.Tools;
    using System.Collections.Generic;
    using System.Windows.Input;
    using System.ComponentModel.Composition;
    using PelveNex.UI.Viewing.Tools;

    [ExportModuleType, PartCreationPolicy(CreationPolicy.Shared)]
	internal class KeystoningRectangleToolSelector : SimplePreviewToolToggler, IPreviewToolSelector
    {
        public KeystoningRectangleToolSelector()
            : base(KeystoningTools.RectangleTool, new List<InputGesture>(), new BitmapImage(new Uri("pack://application:,,,/Dop.Correction.Keystoning;Component/Resources/keystone_mode_up.png")), null, Properties.Resources.MenuRectangle)
        {
        }
    }
}

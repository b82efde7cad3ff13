/*
 * Exports a shared selector that toggles KeystoningTools.ParallelVTool with its own icon and
 * localized label, and its empty gesture list gives it no keyboard shortcut. KeystoningPalette
 * fetches it from the service locator and places its button in AdvancedHorizonToolHost.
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
	internal class KeystoningParallelToolSelector : SimplePreviewToolToggler, IPreviewToolSelector
    {
        public KeystoningParallelToolSelector()
            : base(KeystoningTools.ParallelVTool, new List<InputGesture>(), new BitmapImage(new Uri("pack://application:,,,/Dop.Correction.Keystoning;Component/Resources/parallel_v_mode_up.png")), null, Properties.Resources.MenuParallelVert)
        {
        }
    }
}

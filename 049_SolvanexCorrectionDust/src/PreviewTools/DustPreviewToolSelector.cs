/*
 * Registers, as an exported module, a preview tool selector that toggles the dust preview tool,
 * passing the base toggler the shared tool instance, an empty gesture list, an icon packed in the
 * assembly's resources and a localized label.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.Controls;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Tools;

namespace Solvanex.Correction.Dust.PreviewTools
{
    [ExportModuleType]
    internal class DustPreviewToolSelector : SimplePreviewToolToggler, IPreviewToolSelector
    {
        /// <summary>
        /// The gesture list is empty, so this selector binds no keyboard or mouse gesture of its
        /// own.
        /// </summary>
        public DustPreviewToolSelector()
            : base(DustTools.Tool, new List<InputGesture>(), new BitmapImage(new System.Uri("pack://application:,,,/Solvanex.Correction.Dust;Component/Resources/dust_up.png")), null, Solvanex.Correction.Dust.Properties.Resources.AntiDustTool)
        {
        }
    }
}

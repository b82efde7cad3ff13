/*
 * Registers one shared, exported toggler for the white-balance pick-color tool. It hands the tool,
 * its pipette icon and its localized tooltip to the base class.
 */
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.Controls;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Solvanex.Correction.WhiteBalance.Properties;

namespace Solvanex.Correction.WhiteBalance.PreviewTools
{
    /// <summary>
    /// CreationPolicy.Shared makes the composition container give the same instance to every
    /// importer.
    /// </summary>
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class WhiteBalancePreviewToolSelector : SimplePreviewToolToggler, IPreviewToolSelector
    {
        /// <summary>
        /// The gesture list is empty, so no keyboard shortcut is bound to the tool.
        /// </summary>
        public WhiteBalancePreviewToolSelector()
            : base(WhiteBalancePickColorTool.Tool,
                  new List<InputGesture>(),
                  new BitmapImage(new Uri("pack://application:,,,/Dop.Correction.WhiteBalance;Component/Resources/pipette_up.png")),
                  null,
                Properties.Resources.PickColorTooltip)
        {
        }
    }
}

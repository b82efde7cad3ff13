/*
 * Exports a shared selector that toggles KeystoningTools.HorizonTool. It shows the same icon as
 * HorizonPreviewTool with the localized horizon menu label, and its empty gesture list gives it no
 * keyboard shortcut.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Tools;
using PelveNex.UI.Controls;

namespace Solvanex.Correction.Keystoning.PreviewTools
{
	[ExportModuleType, PartCreationPolicy(CreationPolicy.Shared)]
    internal class KeystoningHorizonToolSelector : SimplePreviewToolToggler, IPreviewToolSelector
    {
        public KeystoningHorizonToolSelector()
            : base(KeystoningTools.HorizonTool, new List<InputGesture>(), new BitmapImage(new Uri("pack://application:,,,/Dop.Correction.Keystoning;Component/Resources/horizon_mode_up.png")), null, Properties.Resources.MenuHorizon)
        {
        }
    }
}

/*
 * Exports one shared toggler that turns the crop preview tool on and off, using an icon from this
 * assembly's resources. The tool instance comes from a static holder that looks it up by name.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Solvanex.Correction.Crop.Properties;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.Controls;
using PelveNex.UI.Viewing.Tools;
using System;
using PelveNex.UI.UI.Viewing.Tools;

namespace Solvanex.Correction.Crop.PreviewTools
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CropPreviewToolSelector : SimplePreviewToolToggler, IPreviewToolSelector
    {
        /// <summary>
        /// The gesture list is empty, so no input gesture is bound to this toggle. The label text
        /// comes from the resource strings.
        /// </summary>
        public CropPreviewToolSelector()
            : base(CropTools.Tool, new List<InputGesture>(), new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.Crop;Component/Resources/crop_mode_up.png")), null, Resources.ToolCrop)
        {
        }
        }

        

        public static class CropTools
    {
        static CropTools()
        {
            // Runs once, before the first use of Tool. The cast throws if the module registered
            // under this name is not a CropPreviewTool.
            CropPreviewTool tool = (CropPreviewTool)PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<PelveNex.UI.Interfaces.IPreviewTool>("CropPreviewTool");
            Tool = tool;
        }

        public static CropPreviewTool Tool { get; private set; }
    }
}

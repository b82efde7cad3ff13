/*
 * Builds a fixed histogram palette that cannot be dragged or dropped, and fills it with the view
 * of a correction plugin looked up by a fixed identifier. Construction throws when that plugin is
 * not found. When the plugin supplies no view, the palette stays empty.
 */
using System;

using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    internal class HistoPalette : Palette
    {
        public HistoPalette(FineTuneFrame frame, String title) : base(frame, title)
        {
            ICorrectionPlugin iCorrectionPlugin = GetCorrectionPluginFromIdentifier(new Guid("E8BD93EC-E548-4DC6-B87F-0A82534B4134"));
            if (iCorrectionPlugin == null)
            {
                throw new Exception("Histogram palette not found");
            }

            var view = iCorrectionPlugin.GetView();
            if (view != null)
            {
                Rollups.Children.Add(view);
            }
        }

        public override bool CanDrag
        {
            get { return false; }
        }

        public override bool CanDrop
        {
            get { return false; }
        }

        public override PaletteType PaletteType
        {
            get { return PaletteType.Histo; }
        }

        /// <summary>
        /// Reports the enum's zero value rather than a specific correction type.
        /// </summary>
        public override CorrectionType CorrectionType
        {
            get { return default(CorrectionType); }
        }
    }
}

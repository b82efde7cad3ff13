/*
 * Builds a palette that can be dragged but not dropped onto, holding one rollup that wraps the
 * basic tools container. The constructor first asks the frame to build its preview tool selectors,
 * then wraps a ToolsContainerBasic in rollup content, initializes the rollup and adds it to
 * Rollups.
 */
using System;
using LandeZa.OpticsPro.Builtins;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Correction;
using PelveNex.UI;
using LandeZa.OpticsPro.UI.FineTune.Palettes.Rollups;
using Resources = LandeZa.OpticsPro.Properties.Resources;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    class ToolsPalette : Palette
    {
        public ToolsPalette(FineTuneFrame frame): base(frame, Properties.Resources.PaletteEssentialTools)
        {
            // construct image tools
            frame.BuildPreviewToolSelectors();

            // construct tools palette
            ToolsContainerBasic toolsContainer = new ToolsContainerBasic(frame);

            CorrectionID correctionId = new CorrectionID(new Guid("{64D673C4-1F19-451d-BF4B-4C0530231557}"),
                                                         "UIOnly");
            // The rollup's identity comes from a fixed GUID, default correction type, basic user
            // level and index 0, so it is the same each time the palette is built.
            RollupUniqueId rollupUniqueID = RollupUniqueId.GetUniqueID(correctionId, default(CorrectionType), UserLevel.BasicUser, 0);
            RollupContent rollupContent = new RollupContent(rollupUniqueID, Properties.Resources.PaletteEssentialTools, toolsContainer, 100);

            Rollup roll = new Rollup(rollupContent);
            roll.InnerInitialization();

            Rollups.Children.Add(roll);
        }

        public override bool CanDrag
        {
            get { return true; }
        }

        public override bool CanDrop
        {
            get { return false; }
        }

        public override PaletteType PaletteType
        {
            get { return PaletteType.Tools; }
        }

        public override CorrectionType CorrectionType
        {
            get { return default(CorrectionType); }
        }
    }
}

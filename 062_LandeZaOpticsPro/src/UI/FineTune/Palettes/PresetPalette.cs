/*
 * Provides a fixed palette whose Rollups panel holds a single preset viewer control and which
 * reports the preset palette type. It reports that it can neither be dragged nor dropped on.
 */
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.CorrectionEngine;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PresetManager;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FineTune.Palettes.Rollups;
using PelveNex.UI;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    public class PresetPalette : Palette
    {
        #region Private fields

        private PresetViewerUserControl presetViewerUserControl;
         #endregion

        #region Constructor

        public PresetPalette(GpuFrameBase frame, string title)
            : base(frame, title)
        {
            Init();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Unlike MyPalette, both the drag and the drop flag are false.
        /// </summary>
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
            get { return PaletteType.Preset; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Custom; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called once from the constructor, so the viewer is the panel's only child.
        /// </summary>
        private void Init()
        {
            presetViewerUserControl = new PresetViewerUserControl();
            Rollups.Children.Add(presetViewerUserControl);
        }
        #endregion
    }
}

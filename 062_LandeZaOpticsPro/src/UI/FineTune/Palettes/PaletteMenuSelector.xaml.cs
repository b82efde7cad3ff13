/*
 * Builds the palette drop-down's context menu each time it opens. The menu holds one entry per
 * palette of the attached FineTuneFrame, then the workspace entries taken from a fresh
 * WorkspacePopupMenu. FilmPack palettes are left out unless at least one registered
 * IFilmPackFeature reports IsValid. With no frame set, no menu is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    public partial class PaletteMenuSelector : System.Windows.Controls.UserControl
    {
        private FineTuneFrame m_frame;

        public PaletteMenuSelector(FineTuneFrame i_frame)
        {
            this.m_frame = i_frame;
            InitializeComponent();
            if (this.m_dropDown != null)
            {
                this.m_dropDown.m_tbLabel.Text = Properties.Resources.Palettes_MenuHeader;
                this.m_dropDown.OnBuildContextMenu += this.m_dropDown_OnBuildContextMenu;
            }
        }

        public PaletteMenuSelector()
            : this(null)
        {
        }

        public FineTuneFrame Frame
        {
            get
            {
                return this.m_frame;
            }
            set
            {
                this.m_frame = value;
            }
        }

        /// <summary>
        /// Returns null when no frame is attached, so the drop-down gets no menu.
        /// </summary>
        private System.Windows.Controls.ContextMenu m_dropDown_OnBuildContextMenu()
        {
            if (this.m_frame == null)
            {
                return null;
            }

            var cm = new System.Windows.Controls.ContextMenu();
            foreach (Palette pal in this.m_frame.Palettes)
            {
                if (pal.CorrectionType == LandeZa.OpticsPro.Interfaces.CorrectionType.FilmPack)
                {
                    // Checked per FilmPack palette: if no feature module is valid, or none is
                    // registered, the palette is skipped.
                    if (!PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<LandeZa.OpticsPro.Activation.Interfaces.IFilmPackFeature>(null).Any(f => f.IsValid))
                    {
                        continue;
                    }
                }

                FineTuneFrame.StaticAddPaletteToMenu(pal, cm);
            }

            // Items are copied out first because a collection cannot change while it is being
            // enumerated.
            var itemsStack = new List<Object>();

            var wpm = new WorkspacePopupMenu(m_frame);
            foreach (object o in wpm.Items)
            {
                itemsStack.Add(o);
            }

            // The items must leave the source menu before being added to cm, since a WPF element
            // can have only one logical parent at a time.
            wpm.Items.Clear();

            foreach (object item in itemsStack)
            {
                cm.Items.Add(item);
            }

            itemsStack.Clear();
            return cm;
        }
    }
}

/*
 * Shared WinForms menu styling: a fixed selection colour, brush and font, plus a ToolStrip
 * renderer whose colour table paints the border and fill of the selected menu item with that
 * colour. The renderer also draws arrows light green, uses ClearType text and skips the background
 * of disabled items. DuplicateContextMenuStrip copies a context menu's display settings but not
 * its items.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LandeZa.OpticsPro.UI
{
    public struct MiscWinFoms
    {
		public static Color SelectionColor = Color.FromArgb(49, 106, 197);
		/// <summary>
		/// The brush is built once from the colour at type initialisation, so reassigning
		/// SelectionColor later does not change it.
		/// </summary>
		public static SolidBrush SelectionBrush = new SolidBrush(SelectionColor);
		public static Font MenuFont = new Font("Global User Interface", 9.75f);

		public class MyRenderer : ToolStripProfessionalRenderer
		{
            public MyRenderer()
                : base(new MyColorTable())
            {
            }

			protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
			{
				e.ArrowColor = Color.LightGreen;
				base.OnRenderArrow(e);
			}

			protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
			{
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				base.OnRenderItemText(e);
			}

			protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
			{
				// Disabled items get no background, so they show no hover highlight.
				if(e.Item.Enabled)
					base.OnRenderMenuItemBackground(e);
			}
		}

		public class MyColorTable : ProfessionalColorTable
		{
            public override Color MenuItemBorder
			{
				get
				{
					return SelectionColor;
				}
			}

            public override Color MenuItemSelected
			{
				get
				{
					return SelectionColor;
				}
			}
		}

        public static ContextMenuStrip DuplicateContextMenuStrip(ContextMenuStrip contextMenuStrip)
        {
            if (contextMenuStrip == null)
                return null;

            // Items are not copied, so the new menu is empty, and the same Renderer instance is
            // shared with the source.
            ContextMenuStrip duplicated = new ContextMenuStrip()
            {
                ShowCheckMargin = contextMenuStrip.ShowCheckMargin,
                ShowImageMargin = contextMenuStrip.ShowImageMargin,
                ShowItemToolTips = contextMenuStrip.ShowItemToolTips,
                BackColor = contextMenuStrip.BackColor,
                Font = contextMenuStrip.Font,
                ForeColor = contextMenuStrip.ForeColor,
                Renderer = contextMenuStrip.Renderer
            };

            return duplicated;
        }
    }
}

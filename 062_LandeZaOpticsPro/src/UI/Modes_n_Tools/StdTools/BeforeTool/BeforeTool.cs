/*
 * Defines a preview tool that, while active, makes the pressed display area blink as the shot. It
 * clears that flag when the tool turns off or a different area is pressed. The render pass records
 * which area it flagged, so the IsActive setter can reset it later.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

using System.ComponentModel.Composition;

using LandeZa.OpticsPro.UI.FineTune.StdModes;

using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;

namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.BeforeTool
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class BeforeTool : PreviewTool
	{
		public BeforeTool()
			: base(StandardModes.ModeAfter)
		{
			this.ItemDependant = false;
			this.commandDescriptor = new PreviewToolCommandDescriptor();
		}

		public override IPreviewToolCommandDescriptor CommandDescriptor
		{
			get { return this.commandDescriptor; }
		}

		public override bool IsActive
		{
			get
			{
				return base.IsActive;
			}
			set
			{
				base.IsActive = value;
				// Turning the tool off stops the blink on the area remembered by
				// PreRenderAreaInContext. Until a render pass has seen a pressed area, there is
				// nothing to reset.
				if (!value && this.blinkArea != null)
				{
					this.blinkArea.BlinkAsShot = false;
				}
			}
		}

		public override bool AffectsToolControlBar
		{
			get { return false; }
		}

		public override FrameworkElement GetToolControlBar()
		{
			return null;
		}

		public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription)
		{
			return modeDescription.IsCorrected;
		}

		public override bool IsModeCompatible(PreviewMode mode)
		{
			// An empty mode description gives false. A single element without IsAltRef is enough
			// to accept the mode.
			return mode.ModeDescription.Any(descr => !descr.IsAltRef);
		}

		public override bool PreRenderAreaInContext(
			Color backgroundColor,
			PelveNex.UI.UI.Viewing.Display.DisplayArea area,
			PreviewToolContext context,
			PelveNex.GPU.Connection gpuConnection,
			GpuControl gpuControl)
		{
			if (context.AreaDown != null && context.AreaDown.IsReadyToDraw)
			{
				if (context.AreaDown == area)
				{
					this.blinkArea = area;
					area.BlinkAsShot = this.IsActive;
				}
				else
				{
					// Pressing another area turns the tool off. Through the IsActive setter, this
					// also stops the previously flagged area from blinking.
					this.IsActive = false;
				}
			}

			// Returns false on every path, including when the pressed area is not ready to draw.
			return false;
		}

		private PreviewToolCommandDescriptor commandDescriptor = null;
		private PelveNex.UI.UI.Viewing.Display.DisplayArea blinkArea = null;
	}
}

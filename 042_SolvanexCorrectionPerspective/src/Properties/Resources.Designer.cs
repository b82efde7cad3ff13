using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Solvanex.Correction.Perspective.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), CompilerGenerated, DebuggerNonUserCode]
	public class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Resources.resourceMan, null))
				{
					Resources.resourceMan = new ResourceManager("Dop.Correction.Perspective.Properties.Resources", typeof(Resources).Assembly);
				}
				return Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return Resources.resourceCulture;
			}
			set
			{
				Resources.resourceCulture = value;
			}
		}

		public static string AsShot
		{
			get
			{
				return Resources.ResourceManager.GetString("AsShot", Resources.resourceCulture);
			}
		}

		public static string EightPointsTool
		{
			get
			{
				return Resources.ResourceManager.GetString("EightPointsTool", Resources.resourceCulture);
			}
		}

		public static string FullIntensity
		{
			get
			{
				return Resources.ResourceManager.GetString("FullIntensity", Resources.resourceCulture);
			}
		}

		public static string FullIntensityTooltip
		{
			get
			{
				return Resources.ResourceManager.GetString("FullIntensityTooltip", Resources.resourceCulture);
			}
		}

		public static string HorizontalVerticalRatio
		{
			get
			{
				return Resources.ResourceManager.GetString("HorizontalVerticalRatio", Resources.resourceCulture);
			}
		}

		public static string Intensity
		{
			get
			{
				return Resources.ResourceManager.GetString("Intensity", Resources.resourceCulture);
			}
		}

		public static string InvalidPointsPosition
		{
			get
			{
				return Resources.ResourceManager.GetString("InvalidPointsPosition", Resources.resourceCulture);
			}
		}

		public static string KeystoneRectHelpTip
		{
			get
			{
				return Resources.ResourceManager.GetString("KeystoneRectHelpTip", Resources.resourceCulture);
			}
		}

		public static string LeftRight
		{
			get
			{
				return Resources.ResourceManager.GetString("LeftRight", Resources.resourceCulture);
			}
		}

		public static string LineColor
		{
			get
			{
				return Resources.ResourceManager.GetString("LineColor", Resources.resourceCulture);
			}
		}

		public static string LocalHelp
		{
			get
			{
				return Resources.ResourceManager.GetString("LocalHelp", Resources.resourceCulture);
			}
		}

		public static string MenuOthers
		{
			get
			{
				return Resources.ResourceManager.GetString("MenuOthers", Resources.resourceCulture);
			}
		}

		public static string MenuParallelHorz
		{
			get
			{
				return Resources.ResourceManager.GetString("MenuParallelHorz", Resources.resourceCulture);
			}
		}

		public static string MenuParallelVert
		{
			get
			{
				return Resources.ResourceManager.GetString("MenuParallelVert", Resources.resourceCulture);
			}
		}

		public static string MenuRectangle
		{
			get
			{
				return Resources.ResourceManager.GetString("MenuRectangle", Resources.resourceCulture);
			}
		}

		public static string MenuReset
		{
			get
			{
				return Resources.ResourceManager.GetString("MenuReset", Resources.resourceCulture);
			}
		}

		public static string NaturalIntensity
		{
			get
			{
				return Resources.ResourceManager.GetString("NaturalIntensity", Resources.resourceCulture);
			}
		}

		public static string NaturalIntensityTooltip
		{
			get
			{
				return Resources.ResourceManager.GetString("NaturalIntensityTooltip", Resources.resourceCulture);
			}
		}

		public static string PaletteName
		{
			get
			{
				return Resources.ResourceManager.GetString("PaletteName", Resources.resourceCulture);
			}
		}

		public static string ParallelVerticalHelpTip
		{
			get
			{
				return Resources.ResourceManager.GetString("ParallelVerticalHelpTip", Resources.resourceCulture);
			}
		}

		public static string Tool
		{
			get
			{
				return Resources.ResourceManager.GetString("Tool", Resources.resourceCulture);
			}
		}

		public static string UpDown
		{
			get
			{
				return Resources.ResourceManager.GetString("UpDown", Resources.resourceCulture);
			}
		}

		internal Resources()
		{
		}
	}
}

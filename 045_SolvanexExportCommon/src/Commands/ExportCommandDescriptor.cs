using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ActionCommand;

namespace Solvanex.Export.Common.Commands
{
	public class ExportCommandDescriptor : IExportCommandDescriptor
	{
		/// <summary>
		/// The icon is loaded from iconUri once, here, as a BitmapImage; the other values are
		/// stored as given and never change afterwards.
		/// </summary>
		public ExportCommandDescriptor(string id, System.Uri iconUri, ExportIconStyle iconStyle, string name, string tooltip, int order, bool isEmbedded, IEnumerable<InputGesture> gestures)
		{
			this.Id = id;
			this.Order = order;
			// A URI that cannot be loaded fails construction rather than failing later at display
			// time.
			this.Icon = new BitmapImage(iconUri);
			this.IconStyle = iconStyle;
			this.Name = name;
			this.IsEmbedded = isEmbedded;
			this.ToolTip = tooltip;
			this.Gestures = gestures;
		}

		/// <summary>
		/// Unique identifier for a command.
		/// </summary>
		public string Id
		{
			get;
			private set;
		}

		/// <summary>
		/// Order in the command stack.
		/// </summary>
		public int Order
		{
			get;
			private set;
		}

		/// <summary>
		/// Style of the command.
		/// </summary>
		public ExportIconStyle IconStyle
		{
			get;
			private set;
		}

		/// <summary>
		/// Icon for the command.
		/// </summary>
		public ImageSource Icon
		{
			get;
			private set;
		}

		/// <summary>
		/// Indicates whether a command must be displayed or not.
		/// </summary>
		public bool IsEmbedded
		{
			get;
			private set;
		}

		/// <summary>
		/// Display name for the command.
		/// </summary>
		public string Name
		{
			get;
			private set;
		}

		/// <summary>
		/// Text to show when the mouse is over the command.
		/// </summary>
		public string ToolTip
		{
			get;
			private set;
		}

		/// <summary>
		/// Key combination to execute the command through the command stack.
		/// </summary>
		public IEnumerable<InputGesture> Gestures
		{
			get;
			private set;
		}
	}
}

/*
 * Holds the icon, large icon, icon style and display name that describe an export, and stores
 * whatever callers assign.
 */
using System.Windows.Media;

using Solvanex.Export.Interfaces;

namespace Solvanex.Export.Common
{
	public class ExportDescription : IDescription
	{
		#region IDescription Members

		public ImageSource Icon
		{
			get;
			set;
		}

		public ImageSource LargeIcon
		{
			get;
			set;
		}

		public ExportIconStyle IconStyle
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		#endregion
	}
}

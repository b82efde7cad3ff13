/*
 * Holds settable window options for an export view: whether it can be resized or animated, and an
 * optional default, minimum and maximum size.
 */
using System.Windows;
using Solvanex.Export.Interfaces.Control;

namespace Solvanex.Export.Common
{
	public class ExportWindowDescription : IWindowDescription
	{
		public bool CanResize
		{
			get;
			set;
		}

		public Size? DefaultSize
		{
			get;
			set;
		}

		public Size? MaxSize
		{
			get;
			set;
		}

		public Size? MinSize
		{
			get;
			set;
		}

		public bool IsAnimated
		{
			get;
			set;
		}
	}
}

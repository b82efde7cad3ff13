namespace LandeZa.OpticsPro.Interfaces
{
	using LandeZa.OpticsPro.Interfaces.Preview;
	using PelveNex;
	using PelveNex.CorrectionEngine.Interfaces.Color;
	using System;
	using System.Windows;

	/// <summary>
	/// Display surface that raises render events and samples the color of a visible pixel.
	/// </summary>
	public interface IDisplayArea
	{
		#region Events

		event Action ImageRendered;

		event Action<uint, ITargetImage> TargetImageRendered;

		#endregion Events


		#region Methods

		/// <summary>
		/// The color comes back through a nullable out value, and destColorSpace is optional,
		/// defaulting to null.
		/// </summary>
		bool GetVisiblePixel(Point point, out Color? color, uint radius, IColorSpace destColorSpace = null);

		#endregion Methods
	}
}

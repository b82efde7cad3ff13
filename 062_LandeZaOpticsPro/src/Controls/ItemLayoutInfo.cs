/*
 * Records the realized item range and the first item's left and line-top positions.
 */
namespace LandeZa.OpticsPro.Controls
{
	public class ItemLayoutInfo
	{
		public int FirstRealizedItemIndex;

		public double FirstRealizedItemLeft;

		public double FirstRealizedLineTop;

		public int LastRealizedItemIndex;
	}
}

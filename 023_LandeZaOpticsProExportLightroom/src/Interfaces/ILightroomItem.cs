using LandeZa.OpticsPro.Export.OpenWith.Interfaces;

namespace LandeZa.OpticsPro.Export.Lightroom.Interfaces
{
	/// <summary>
	/// An item sent to Lightroom: an Open With item, rendered or original.
	/// </summary>
	public interface ILightroomItem : IOpenWithItem
	{
	}
}

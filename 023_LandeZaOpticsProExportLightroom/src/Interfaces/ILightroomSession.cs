using LandeZa.OpticsPro.Export.OpenWith.Interfaces;

namespace LandeZa.OpticsPro.Export.Lightroom.Interfaces
{
	/// <summary>
	/// The session of the Lightroom export: its Application is the Lightroom version chosen among
	/// the discovered ones.
	/// </summary>
	public interface ILightroomSession : IOpenWithSessionBase<ILightroomItem>
	{
	}
}

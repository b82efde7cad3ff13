using System.Collections.Concurrent;

namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// delegate-declaration for handlers, when the listing of available volumes changed
	/// </summary>
	/// <param name="newVolumes">the new list with volumes</param>
	public delegate void VolumesChangedHandler(ConcurrentDictionary<string, string> newVolumes);

}

/*
 * Session type for the Lightroom export. It has no members of its own and only passes the items to
 * its OpenWith base.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Session
{
	using System.Collections.Generic;
	using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
	using LandeZa.OpticsPro.Export.OpenWith.Session;
	using System.Runtime.Serialization;

	[DataContract]
	public class LightroomSession : OpenWithSessionBase<ILightroomItem>, ILightroomSession
	{
		#region Constructors

		public LightroomSession(IEnumerable<ILightroomItem> lightroomItems) : base(lightroomItems)
		{
		}

		#endregion
	}
}

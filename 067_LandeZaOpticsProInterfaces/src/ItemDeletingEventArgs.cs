/*
 * AllowDelete starts true, so deletion goes ahead unless some handler sets it false.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	#region class ItemDeletingEventArgs

	public class ItemDeletingEventArgs
	{
		public ItemDeletingEventArgs()
		{
			AllowDelete = true;
		}
		public bool AllowDelete { get; set; }
	}

	#endregion
}

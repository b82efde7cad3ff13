namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// Handler for CanNavigate event
	/// </summary>
	/// <param name="args"></param>
	public delegate void CanNavigateEventHandler(CanNavigateEventArgs args);

	/// <summary>
	/// Handler for Navigate event
	/// </summary>
	/// <param name="args"></param>
	public delegate void NavigateEventHandler(NavigateEventArgs args);
}

using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel
{
	/// <summary>
	/// ViewModel for contributions
	/// </summary>
	internal class PluginViewModel : ViewModelBase
	{
		/// <summary>
		/// One list view model per plugin view model; the property always returns this same
		/// instance.
		/// </summary>
		private readonly DopProjectsListViewModel dopProjectsListViewModel;

		/// <summary>
		/// Constructor
		/// </summary>
		public PluginViewModel(DopProjectsListViewModel dopProjectsListViewModel)
		{
			// The shared list (a MEF part), which the plug-in and the commands use too.
			this.dopProjectsListViewModel = dopProjectsListViewModel;
		}

		/// <summary>
		/// Projects list
		/// </summary>
		public DopProjectsListViewModel ProjectsListViewModel
		{
			get
			{
				return dopProjectsListViewModel;
			}
		}
	}
}

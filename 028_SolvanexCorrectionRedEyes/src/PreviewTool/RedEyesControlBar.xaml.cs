using Solvanex.Correction.RedEyes.ViewModel;
using Solvanex.UI.Commands;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.RedEyes.PreviewTool
{
	public partial class RedEyesControlBar
	{
	    public RedEyesControlBar(IRedEyesPreferencesController redEyesPreferencesController)
	    {
	        this.InitializeComponent();
	        // Each control bar builds its own preferences view model, which then listens to the
	        // shared controller.
	        this.DataContext = new RedEyesPreferencesViewModel(redEyesPreferencesController);
	        // The view model has no preferences command: the button takes the program's own, which
	        // the main window binds.
	        this.GoToPreferencesButton.Command = Services.Helper.ServiceLocator().GetModule<BaseCommand>("EditPreferencesCommand");
	    }
	}
}

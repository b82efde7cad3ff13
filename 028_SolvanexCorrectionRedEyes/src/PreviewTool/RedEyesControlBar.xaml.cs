using Solvanex.Correction.RedEyes.ViewModel;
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
	    }
	}
}

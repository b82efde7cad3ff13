/*
 * Wraps an optional action descriptor for binding: each property reads through to the descriptor,
 * or gives false or null without one, and the descriptor's change event is passed on as a change
 * of CanPerformAction until Cleanup detaches it.
 */
namespace Solvanex.Export.ViewModels
{
    using System.Windows.Input;
    using System.Windows.Media;

    using Solvanex.Export.Interfaces.ActionCommand;

    using PelveNex.ViewModel;

    /// <summary>
    /// The button an export offers once it is done (its post command); a job without a post
    /// command gets one with no action.
    /// </summary>
    public class ExportActionViewModel : ViewModelBase
    {
        private readonly IActionCommandDescriptor descriptor;

        public ExportActionViewModel(IActionCommandDescriptor descriptor)
        {
            this.descriptor = descriptor;

            if (this.descriptor != null)
            {
                this.descriptor.CanPerformActionChanged += this.OnCanPerformActionChanged;
            }
        }

        public bool HasAction => this.descriptor != null;

        public bool CanPerformAction => this.descriptor != null && this.descriptor.CanPerformAction;

        public ImageSource Icon => this.descriptor?.Icon;

        public string ToolTip => this.descriptor?.ToolTip;

        public ICommand Command => this.descriptor?.Command;

        /// <summary>
        /// The descriptor's event holds this view model, so without Cleanup the view model stays
        /// reachable for as long as the descriptor lives.
        /// </summary>
        public override void Cleanup()
        {
            if (this.descriptor != null)
            {
                this.descriptor.CanPerformActionChanged -= this.OnCanPerformActionChanged;
            }

            base.Cleanup();
        }

        /// <summary>
        /// Only CanPerformAction is announced; no change is raised for the icon, tooltip or
        /// command.
        /// </summary>
        private void OnCanPerformActionChanged()
        {
            this.RaisePropertyChanged(() => this.CanPerformAction);
        }
    }
}

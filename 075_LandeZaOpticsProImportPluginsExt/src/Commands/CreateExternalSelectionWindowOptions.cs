using LandeZa.OpticsPro.Interfaces.Progression;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Commands {
    /// <summary>
    /// Options of the window.
    /// </summary>
    public class CreateExternalSelectionWindowOptions : IProgressionWindowOptions {
        #region Constructor & destructor
        /// <summary>
        /// Each options instance creates its own formatter, separate from the one the command
        /// passes to the dialog.
        /// </summary>
        public CreateExternalSelectionWindowOptions() {
            ProgressionDescription = new CreateExternalSelectionFormatter();
        }

        #endregion

        #region IProgressionWindowOption Members

        /// <summary>
        /// Gets a value indicating if the task should be run is a custom thread.
        /// </summary>
        public bool CreateCustomThread {
            // Returning false means no dedicated thread is created for the task.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating if the window should be modal or not.
        /// </summary>
        public bool ShowModalProgressWindow {
            // The modal window blocks interaction with the rest of the application until the task
            // ends.
            get { return true; }
        }

        /// <summary>
        /// Gets the object which describe the progression state.
        /// </summary>
        public IProgressionFormatter ProgressionDescription { get; private set; }

        #endregion
    }
}

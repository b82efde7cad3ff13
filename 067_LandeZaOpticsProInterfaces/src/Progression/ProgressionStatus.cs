/*
 * Lifecycle states of a progression, with fixed numeric values and Description text for display.
 */
namespace LandeZa.OpticsPro.Interfaces.Progression
{
    using System.ComponentModel;

    /// <summary>
    /// Describes the status of a progression.
    /// </summary>
    public enum ProgressionStatus
    {
        [Description("Undefined")]
        Undefined = 0,

        [Description("Waiting")]
        Waiting = 1,

        [Description("Running")]
        Running = 2,

        [Description("Finished")]
        Finished = 3,

        [Description("Cancelling")]
        Cancelling = 4,

        /// <summary>
        /// The description reads Aborted although the member is Cancelled.
        /// </summary>
        [Description("Aborted")]
        Cancelled = 5,

        /// <summary>
        /// The description reads Failed for the member Error.
        /// </summary>
        [Description("Failed")]
        Error = 6
    }
}

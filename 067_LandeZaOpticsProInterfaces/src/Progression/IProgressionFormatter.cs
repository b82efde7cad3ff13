namespace LandeZa.OpticsPro.Interfaces.Progression
{
    /// <summary>
    /// Formats the texts displayed for a progression.
    /// </summary>
    public interface IProgressionFormatter
    {
        /// <summary>
        /// Supplies the dialog texts so one window can present any kind of progression.
        /// </summary>
        string FormatTitle(IProgression progression);

        string FormatSubtitle(IProgression progression);

        string FormatProgression(IProgression progression);
    }
}

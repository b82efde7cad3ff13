namespace LandeZa.OpticsPro.Interfaces.Preview
{
    /// <summary>
    /// Defines the interface of a preview token.
    /// </summary>
    public interface IPreviewToken
    {
        /// <summary>
        /// Gets the preview.
        /// </summary>
        IPreview Preview
        {
            // Token belongs to one run of this preview; its Progression is specific to that run.
            get;
        }

        /// <summary>
        /// Gets the progression.
        /// </summary>
        IProgression Progression
        {
            get;
        }

        /// <summary>
        /// Cancels the token process.
        /// </summary>
        void Cancel();
    }
}

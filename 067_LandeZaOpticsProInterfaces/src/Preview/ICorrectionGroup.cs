namespace LandeZa.OpticsPro.Interfaces.Preview
{
    /// <summary>
    /// Defines a group of correction.
    /// </summary>
    public interface ICorrectionGroup
    {
        /// <summary>
        /// Gets the correction settings.
        /// </summary>
        ICorrectionSettings CorrectionSettings
        {
            // Settings and filter together identify the group, as used by
            // IPreview.GetCorrectionGroup.
            get;
        }

        /// <summary>
        /// Gets the correction filter.
        /// </summary>
        ICorrectionFilter Filter
        {
            get;
        }

        /// <summary>
        /// Gets the quality mode.
        /// </summary>
        QualityMode QualityMode
        {
            get;
        }

        /// <summary>
        /// Gets the image output for a specified output mode.
        /// </summary>
        /// <param name="mode">
        /// The output mode.
        /// </param>
        /// <returns>
        /// The image output as an <see cref="IMultiscaleOutput"/> object.
        /// </returns>
        /// <seealso cref="IMultiscaleOutput"/>
        IMultiscaleOutput this[OutputMode mode]
        {
            // Returns the output already added for this mode; call AddOutput first to create one.
            get;
        }

        /// <summary>
        /// Adds an image output to the correction group for a specified output mode, scale and priority.
        /// </summary>
        /// <param name="mode">
        /// The output mode.
        /// </param>
        /// <param name="scale">
        /// The maximum scale of the output image.
        /// </param>
        /// <param name="priority">
        /// The processing priority. May be either <c>0</c>, <c>1</c> or <c>2</c>. <c>0</c> means high priority
        /// (the process will be prepend), <c>1</c> means medium priority (the process will be postpend) and
        /// <c>2</c> means low priority (the process will be inserted before the first low priority process).
        /// </param>
        /// <returns>
        /// The image output as an <see cref="IMultiscaleOutput"/> object.
        /// </returns>
        /// <seealso cref="IMultiscaleOutput"/>
        /// <exception cref="CorrectionEngine.Interfaces.Engine.EngineException">
        /// Invalid scale.
        /// <br />
        /// Invalid priority.
        /// <br />
        /// Invalid correction settings.
        /// <br />
        /// Unsupported model.
        /// <br />
        /// Unsupported pixel format.
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">
        /// The correction group has been already disposed.
        /// </exception>
        IMultiscaleOutput AddOutput(OutputMode mode, uint scale, int priority = 0);
    }
}

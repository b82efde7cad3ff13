/*
 * Wraps a progression so that its final outcome can be replaced by a status set from outside, such
 * as an error raised while writing the output file.
 */
namespace LandeZa.OpticsPro.Export.OpenWith.Service
{
    using System;

    using LandeZa.OpticsPro.Interfaces.Progression;
    using Solvanex.Export.Common.Progression;

    internal class OutputFileProgressionDecorator : ProgressionDecorator
    {
        public OutputFileProgressionDecorator(IProgression decoratedProgression)
            : base(decoratedProgression)
        {
        }

        /// <summary>
        /// A null error is rejected. The Error property is stored before Status becomes Error.
        /// </summary>
        public void SetError(Exception error)
        {
            if (error == null)
            {
                throw new ArgumentNullException("error");
            }

            this.Error = error;
            this.Status = ProgressionStatus.Error;
        }

        public void SetStatus(ProgressionStatus status)
        {
            this.Status = status;
        }

        /// <summary>
        /// When the wrapped progression reports Finished, the status held by this decorator (set by
        /// SetError or SetStatus) is returned in its place. Any other status passes through
        /// unchanged.
        /// </summary>
        protected override ProgressionStatus HandleProgressStatus(ProgressionStatus status)
        {
            if (status == ProgressionStatus.Finished)
            {
                return this.Status;
            }

            return status;
        }
    }
}

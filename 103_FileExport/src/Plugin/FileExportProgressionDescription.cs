using System.Text;
using LandeZa.OpticsPro.DopCommon.Converters;
using Solvanex.Export.Common;
using LandeZa.OpticsPro.Interfaces.Progression;
using Solvanex.Export.Common.Progression;
using FileExport.Properties;

namespace FileExport.Plugin
{
    /// <summary>
    /// Provides information about how to build the title of the export progression dialog.
    /// </summary>
    internal class FileExportProgressionDescription : DefaultProgressionFormatter
    {
        /// <summary>
        /// Gets the title for the specified multiple progression object.
        /// </summary>
        /// <param name="progression">The progression that will represent a multiple progression.</param>
        /// <returns>The title that represents the multiple progression.</returns>
        public override string FormatTitle(IProgression progression)
        {
            return Resources.ProcessDescription;
        }

        /// <summary>
        /// Gets the subtitle for the specified multiple progression object.
        /// </summary>
        /// <param name="progression">The progression that will represent a multiple progression.</param>
        /// <returns>The subtitle that represents the multiple progression.</returns>
        public override string FormatSubtitle(IProgression progression)
        {
            // The leading " - " separator is part of the subtitle itself. A count of 0 or 1 takes
            // the single-image text, and only 2 or more use the numbered format; for example, 5 is
            // passed as {0}.
            IMultipleProgression multipleProgression = this.GetDecorated<IMultipleProgression>(progression);
            StringBuilder builder = new StringBuilder(" - ");
            if (multipleProgression.ProgressionCount > 1)
            {
                builder.AppendFormat(Resources.ProcessProgress_NumberOfImages, multipleProgression.ProgressionCount);
            }
            else
            {
                builder.Append(Resources.ProcessProgress_OneImage);
            }

            // The cancelled marker goes after the count, giving " - <count text> (<cancelled
            // text>)".
            if (this.IsCancelled(multipleProgression.Status))
            {
                builder.AppendFormat(" ({0})", Resources.ProcessProgress_Cancelled);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Gets the progression for the specified multiple progression object.
        /// </summary>
        /// <param name="progression">The progression that will represent a multiple progression.</param>
        /// <returns>The progression that represents the multiple progression.</returns>
        public override string FormatProgression(IProgression progression)
        {
            // Only items finished without errors are counted, so failed items do not add to the
            // number. A count of 0 or 1 uses the singular format and 2 or more the plural. Both
            // formats take the count as {0} and the elapsed time as {1}.
            MultipleProgression multipleProgression = this.GetDecorated<MultipleProgression>(progression);
            int finishedCount = multipleProgression.FinishedWithoutErrorsCount;
            string timestring = TimeSpanConverter.ToString(multipleProgression.ElapsedTime);

            if (finishedCount > 1)
            {
                return string.Format(Resources.ProcessProgress_ImagesExportedPlural, finishedCount, timestring);
            }

            return string.Format(Resources.ProcessProgress_ImagesExported, finishedCount, timestring);
        }
    }
}

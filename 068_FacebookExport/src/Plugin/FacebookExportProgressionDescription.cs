/*
 * Builds the localized text shown in the export progress window. It reads counts and elapsed time
 * from the PhotoUploadProgression that decorates the given progression. The subtitle states how
 * many images are being sent and adds a cancelled marker when needed. The final line reports how
 * many images finished without errors and how long the export took.
 */
using System;
using System.Text;

using LandeZa.OpticsPro.DopCommon.Converters;
using LandeZa.OpticsPro.Interfaces.Progression;

using Solvanex.Export.Common;
using Solvanex.Export.Common.Upload;

using FacebookExport.Properties;

namespace FacebookExport.Plugin
{
    internal class FacebookExportProgressionDescription : DefaultProgressionFormatter
    {
        public override string FormatTitle(IProgression progression)
        {
            return Resources.ProcessProgress_Export;
        }

        public override string FormatSubtitle(IProgression progression)
        {
            if (progression == null)
                throw new ArgumentNullException("progression");
            
            // The leading " - " separates the subtitle from the title text shown before it.
            var resultText = new StringBuilder(" - ");
            var photoProgression = this.GetDecorated<PhotoUploadProgression>(progression);
            // With 3 images the plural format receives 3. With 0 or 1 images the fixed
            // single-image text is used.
            if (photoProgression.ProgressionCount > 1)
            {
                resultText.AppendFormat(Resources.ProcessProgress_NumberOfImages, photoProgression.ProgressionCount);
            }
            else
            {
                resultText.Append(Resources.ProcessProgress_OneImage);
            }

            // A cancelled run appends the cancelled text in parentheses, e.g. " - 3 images
            // (cancelled)".
            if (this.IsCancelled(progression.Status))
            {
                resultText.AppendFormat(" ({0})", Resources.ProcessProgress_Cancelled);
            }

            return resultText.ToString();
        }

        public override string FormatProgression(IProgression progression)
        {
            if (progression == null)
                throw new ArgumentNullException("progression");

            var photoProgression = this.GetDecorated<PhotoUploadProgression>(progression);
            var counter = photoProgression.FinishedWithoutErrorsCount;
            // Only images finished without errors are counted, so failed uploads are left out of
            // the result.
            var time = TimeSpanConverter.ToString(photoProgression.ElapsedTime);

            // Text display for export result: X image(s) exporté(s) (Xs).
            if (counter > 1)
            {
                return string.Format(Resources.ProcessProgress_ImagesExportedPlural, counter, time);
            }

            // Counts of 0 and 1 both use the singular format.
            return string.Format(Resources.ProcessProgress_ImagesExported, counter, time);
        }
    }
}

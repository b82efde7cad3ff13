/*
 * Builds CorrectedImage instances from a source image, filter and converter factory, passing in
 * the preview factory and task helper given to its constructor.
 */
namespace Solvanex.Preview.Viewer
{
    using System;

    using LandeZa.OpticsPro.Interfaces.Preview;

    using PelveNex.CorrectionEngine.Image;
    using PelveNex.Interfaces;
    using PelveNex.Logger.Extension;

    using Solvanex.Preview.Interfaces.Factories;
    using Solvanex.Viewer.Interfaces.Image;

    public class CorrectedImageFactory : ICorrectedImageFactory
    {
        private readonly IPreviewFactory previewFactory;

        private readonly ITaskFactoryHelper taskFactoryHelper;

        public CorrectedImageFactory(IPreviewFactory previewFactory, ITaskFactoryHelper taskFactoryHelper)
        {
            if (previewFactory == null)
            {
                throw new ArgumentNullException("previewFactory");
            }

            if (taskFactoryHelper == null)
            {
                throw new ArgumentNullException("taskFactoryHelper");
            }

            this.previewFactory = previewFactory;
            this.taskFactoryHelper = taskFactoryHelper;
        }

        /// <summary>
        /// Returns null when sourceImage is null, or when construction throws LoadImageException,
        /// which is logged. Any other exception reaches the caller, such as ArgumentNullException
        /// for a null filter or converter factory.
        /// </summary>
        public ICorrectedImage Create(ISourceImage sourceImage, ICorrectionFilter correctionFilter, ICoordinatesConverterFactory coordinatesConverterFactory)
        {
            ICorrectedImage correctedImage = null;

            if (sourceImage != null)
            {
                try
                {
                    correctedImage = new CorrectedImage(this.previewFactory, sourceImage, correctionFilter, coordinatesConverterFactory, this.taskFactoryHelper);
                }
                catch (LoadImageException e)
                {
                    Log.Helper.Image().Error(e, "Cannot create a corrected image.");
                }
            }

            return correctedImage;
        }
    }
}

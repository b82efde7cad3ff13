/*
 * Exposes a quick preview image, a float scale and the full image size; ImageUpdated passes the
 * instance itself, so one handler can serve several previews.
 */
namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using System;
    using System.Drawing;
    using PelveNex.CorrectionEngine.Interfaces.Image;

    public interface IQuickPreview
    {
        IImage Image
        {
            get;
        }

        float ImageScale
        {
            get;
        }

        Size FullSize
        {
            get;
        }

        /// <summary>
        /// Fires when the image's property value changes
        /// </summary>
        event Action<IQuickPreview> ImageUpdated;
    }
}

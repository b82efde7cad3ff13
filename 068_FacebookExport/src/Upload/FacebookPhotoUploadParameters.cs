/*
 * Upload parameters for one file, extended with the target album chosen for that upload.
 */
using FacebookExport.Interfaces;
using Solvanex.Export.Common.Upload;

namespace FacebookExport.Upload
{
    public class FacebookPhotoUploadParameters : PhotoUploadParameters
    {
        public FacebookPhotoUploadParameters(string filePath, IFacebookAlbum facebookAlbum) : base(filePath)
        {
            this.Album = facebookAlbum;
        }

        public IFacebookAlbum Album { get; private set; }
    }
}

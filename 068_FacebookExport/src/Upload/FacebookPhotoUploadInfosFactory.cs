/*
 * Turns each file to upload into upload parameters that carry the album chosen in the Facebook
 * session.
 */
using System.ComponentModel.Composition;
using System.Windows;

using PelveNex.Extensibility.Attributes;

using Solvanex.Export.Common.Interfaces.Upload;

using FacebookExport.Upload;
using FacebookExport.Interfaces;

namespace FacebookExport.Upload
{
    [ExportModuleType]
    public class FacebookPhotoUploadInfosFactory : IPhotoUploadInfosFactory
    {
        public IPhotoUploadParameters Create(string filePath, IPhotoUploadExportSession session)
        {            
            // The cast throws if the session is not an IFacebookExportSession. A null album is
            // passed on unchanged.
            return new FacebookPhotoUploadParameters(filePath, ((IFacebookExportSession) session).Album);
        }
    }
}

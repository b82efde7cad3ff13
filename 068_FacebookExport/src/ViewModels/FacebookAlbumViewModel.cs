/*
 * Wraps one album for display in the album list. Model exposes the wrapped album so the chosen
 * entry can be written back into the export session.
 */
using System;
using PelveNex.ViewModel;
using FacebookExport.Interfaces;
using FacebookExport.Properties;

namespace FacebookExport.ViewModels
{
    public class FacebookAlbumViewModel : ViewModelBase
    {
        #region construction

        public FacebookAlbumViewModel(IFacebookAlbum facebookAlbum)
        {
            if (facebookAlbum == null)
            {
                throw new ArgumentNullException("facebookAlbum");
            }

            this.facebookAlbum = facebookAlbum;
        }

        #endregion

        #region public properties

        public string Name
        {
            get
            {
                // A default album always shows the resource text instead of its own name. This is
                // why the default album inserted with an empty name still gets a label.
                return facebookAlbum is IFacebookDefaultAlbum ? Resources.DefaultApplicationAlbum : facebookAlbum.Name;
            }
        }

        public IFacebookAlbum Model
        {
            get { return this.facebookAlbum; }
        }
        #endregion

        #region private fields
        private readonly IFacebookAlbum facebookAlbum;
        #endregion
    }
}

/*
 * Models an upload target album: FacebookAlbum stores an id and name, derives a "/{id}/photos"
 * endpoint and a page URL from the id, and treats two albums as equal when their names match.
 * FacebookDefaultAlbum has an empty name and lets its id be replaced after construction.
 */
using System;
using System.Runtime.Serialization;

using FacebookExport.Interfaces;

namespace FacebookExport.Models
{
    [DataContract]
    internal class FacebookDefaultAlbum : FacebookAlbum, IFacebookDefaultAlbum
    {
        public FacebookDefaultAlbum(string id) : base(id, string.Empty)
        {
        }

        public void UpdateId(string id)
        {
            Id = id;
        }
    }

    [DataContract]
    internal class FacebookAlbum : IFacebookAlbum
    {
        private readonly Uri albumBaseUri = new Uri("https://www.facebook.com");

        public FacebookAlbum(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        #region IFacebookAlbum implementation

        [DataMember]
        public string Name { get; private set; }
        /// <summary>
        /// Only Name carries DataMember, so in a data-contract round trip the Id is not written and
        /// must be supplied again.
        /// </summary>
        public string Id { get; protected set; }
        
        public string EndPoint
        {
            // Id "123" gives "/123/photos"; a null or empty Id gives "/me/photos".
            get { return string.Format("/{0}/photos", string.IsNullOrEmpty(this.Id) ? "me" : this.Id); }
        }

        public Uri GetUrl()
        {
            return new Uri(this.albumBaseUri, this.Id);
        }
        #endregion

        #region IEquatable<IFacebookAlbum> implementation

        public bool Equals(IFacebookAlbum other)
        {
            // Equality ignores Id, so albums with different ids but the same name compare equal.
            return other != null && this.Name == other.Name;
        }

        #endregion
    }
}

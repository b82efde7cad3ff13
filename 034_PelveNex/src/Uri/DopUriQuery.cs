namespace PelveNex.Uri
{
    using System;
    using System.Web;


    /// <summary>
    /// Represent a uri query value
    /// </summary>
    public class DopUriQuery : IDopUriQuery
    {
        /// <summary>
        /// Character that split key and value
        /// </summary>
        private const char SEPARATOR = '=';

        /// <summary>
        /// The key
        /// </summary>
        private readonly string key;

        /// <summary>
        /// The value for this key
        /// </summary>
        private string value;

        /// <summary>
        /// Initializes a new instance of the <see cref="DopUriQuery"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public DopUriQuery(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public string Key
        {
            get
            {
                // The key is stored already decoded and is returned as is.
                return key;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Key and value are encoded separately so that '=' or '&' inside them do not split the
            // pair on parsing.
            return System.Web.HttpUtility.UrlEncode(this.Key) + SEPARATOR + System.Web.HttpUtility.UrlEncode(this.Value);
        }

        /// <summary>
        /// Creates the query data from string.
        /// </summary>
        /// <param name="keyvalue">The keyvalue pair.</param>
        /// <exception cref="System.ArgumentNullException">When the keyvale param is empty</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">When the key value string is malformed</exception>
        /// <returns>The DopUri instance</returns>
        internal static IDopUriQuery FromString(string keyvalue)
        {
            if (string.IsNullOrEmpty(keyvalue))
            {
                throw new ArgumentNullException("keyvalue");
            }

            // A value holding a raw '=' splits into more than two parts and is rejected, which is
            // why ToString encodes both sides.
            var s = keyvalue.Split(SEPARATOR);
            if (s.Length != 2)
            {
                throw new ArgumentOutOfRangeException("keyvalue don't match key/value pattern");
            }

            // Parts are decoded before being stored, and the Key and Value getters return them as
            // is.
            return new DopUriQuery(HttpUtility.UrlDecode(s[0]), HttpUtility.UrlDecode(s[1]));
        }
    }
}

/*
 * Exception holding the URI that could not be opened; Message formats that URI into the
 * OpenBrowserError resource text instead of using the base message.
 */
using System;
using Solvanex.Export.Common.Properties;

namespace Solvanex.Export.Common.Exception
{
    public class OpenBrowserException : System.Exception
    {
        private readonly Uri uri;
        public OpenBrowserException(Uri uri)
            : base()
        {
            this.uri = uri;
        }

        public override string Message
        {
            get { return string.Format(Resources.OpenBrowserError, this.uri); }
        }
    }
}

/*
 * Exposes a fixed minimum image size of 256 through a class derived from SingletonProviderBase.
 */
using PelveNex;

namespace LandeZa.OpticsPro.DopCommon
{
    public class ImageRestriction : SingletonProviderBase<ImageRestriction>
    {
        public int MinimumImageSize
        {
            get { return 256; }
        }
    }
}

using System;

namespace FlickrExport.Interfaces
{
    /// <summary>
    /// Flags for who may see a photo; Family | Friends equals 3.
    /// </summary>
    [Flags]
    public enum FlickrVisibility
    {
        None = 0,
        Family = 1,
        Friends = 2
    }
}

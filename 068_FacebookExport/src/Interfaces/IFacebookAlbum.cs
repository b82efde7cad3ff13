/*
 * Describes a Facebook album by its name, id and endpoint, along with its web address.
 */
using System;
using PelveNex.Extensibility;

namespace FacebookExport.Interfaces
{
    public interface IFacebookAlbum : IEquatable<IFacebookAlbum>
    {
        string Name { get; }

        string Id { get; }

        string EndPoint { get; }

        Uri GetUrl();
    }
}

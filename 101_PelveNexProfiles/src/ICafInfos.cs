/*
 * Describes one CAF entry: its identifiers, source URL, body, lens, description and version data,
 * plus a profile-id comparison.
 */
using System;

namespace PelveNex.Profiles
{
    public interface ICafInfos
    {
        string Id { get; }
        string CafId { get; }
        string Url { get; }
        BodyInfos Body { get; }
        string Description { get; }
        string LensName { get; }
        string Version { get; }
        int Revision { get; }

        bool IsSame(string profileId);
    }
}

/*
 * Copies the shot date from the metadata once, at construction, so later changes to that metadata
 * do not show up in ShotDate.
 */
#region Usings

using System;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    internal class Date : IDate
    {
        public Date([NotNull] IDOPMetadata metadata)
        {
            ShotDate = metadata.ShotDate;
        }

        public DateTime? ShotDate { get; }
    }
}

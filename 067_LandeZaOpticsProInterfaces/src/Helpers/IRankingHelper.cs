using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Interfaces.Helpers
{
    /// <summary>
    /// An interface that is used by the UI to access the ranking of a given DOP document or XMP file.
    /// </summary>
    [ExportModuleType]
    public interface IRankingHelper : ISharedModule
    {
        /// <summary>
        /// Returns the ranking of an image
        /// </summary>
        /// <returns>a nullable Rank : if no info could be obtained from the DopItem, null is returned</returns>
        Rank? GetRank(IDopItem dopItem);

        /// <summary>
        /// Indicates if the DopItem has a valid Dop-based ranking.
        /// </summary>
        bool HasDopRanking(IDopItem dopItem);

        /// <summary>
        /// Indicates if the DopItem has an XMP-based Ranking
        /// </summary>
        bool HasXmpRanking(IDopItem dopItem);

        /// <summary>
        /// Indicates if the DopItem has an EXIF-based Ranking
        /// </summary>
        bool HasExifRanking(IDopItem dopItem);
    }
}

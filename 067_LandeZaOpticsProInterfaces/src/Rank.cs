namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Represents the Rank of an image as set by LandeZa OpticsPro
    /// </summary>
    public enum Rank
    {
        /// <summary>
        /// No rank given, an image without any rank is considered to have the Nothing rank
        /// </summary>
        Nothing = 0,
        /// <summary>
        /// An image considered poor enough to be rated at rank1
        /// </summary>
        Rank1,
        /// <summary>
        /// An image of improvable quality, rank2
        /// </summary>
        Rank2,
        /// <summary>
        /// An Image that is OK, may need improvement to obtain good quality, but can still be printed at 10x15
        /// </summary>
        Rank3,
        /// <summary>
        /// An image that could provide a professional quality print after some improvement, but without level 5 criterias.
        /// </summary>
        Rank4,
        /// <summary>
        /// An image that fulfills all criterias to be considered professional, fit for cover pages, article illustration.
        /// </summary>
        Rank5
    }
}

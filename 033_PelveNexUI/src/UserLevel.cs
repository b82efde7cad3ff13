namespace PelveNex.UI
{
    /// <summary>
    /// The user level
    /// </summary>
    public enum UserLevel
    {
        /// <summary>
        /// Basic user
        /// </summary>
        BasicUser = 0,

        /// <summary>
        /// Expert user
        /// </summary>
        ExpertUser = 1,
    }
}

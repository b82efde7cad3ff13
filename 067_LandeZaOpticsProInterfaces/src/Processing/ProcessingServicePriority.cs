namespace LandeZa.OpticsPro.Interfaces.Processing
{
    /// <summary>
    /// Defines the priority of a processing request.
    /// </summary>
    public enum ProcessingServicePriority
    {
        /// <summary>
        /// Lower number means higher priority; Highest is 0 and Lowest is 4.
        /// </summary>
        Highest = 0,

        AboveNormal = 1,

        Normal = 2,

        BelowNormal = 3,

        Lowest = 4
    }
}

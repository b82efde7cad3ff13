namespace LandeZa.OpticsPro.Interfaces.Preview
{
    /// <summary>
    /// Describes the priority of a preview treatment.
    /// </summary>
    public enum PreviewPriority
    {
        /// <summary>
        /// Normal priority.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Below normal priority.
        /// </summary>
        BelowNormal = 1
    }
}

namespace Solvanex.Analytics.Enums
{
    /// <summary>
    /// The kind of object an [AnalyticsObject] reports; with its <see cref="AnalyticsCoreType"/>
    /// it makes the object's prefix, e.g. "DataModel.BasicDirectory".
    /// </summary>
    public enum AnalyticsObjectType
    {
        DataModel
    }

    /// <summary>
    /// What the reported object is within its kind.
    /// </summary>
    public enum AnalyticsCoreType
    {
        BasicDirectory
    }

    /// <summary>
    /// Payload keys (the member's name is the key).
    /// </summary>
    public enum AnalyticsPayloadType
    {
        ObjectsCount,
        Description,
        DirectoryAlbumVirtualOrSmart,
        CreationDate,
        Status,
        ModificationDate,
        Uri
    }
}

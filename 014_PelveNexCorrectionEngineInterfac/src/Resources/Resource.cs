namespace PelveNex.CorrectionEngine.Interfaces.Resources 
{
    /// <summary>
    /// Base for resource specification, defines the implementing resources must include an Id and the evntual name of the resource
    /// could be used to co-relate resource with its id.
    /// </summary>
    public interface IResourceInfo
    {
        /// <summary>
        /// Id identifies the resource, and Path locates its file.
        /// </summary>
        string Id { get;}
        string Path { get; }
    }

    /// <summary>
    /// Specification of a frame type resource, identified by its Id.
    /// Contains also information indicating if the content of the can be outside the borders on image.
    /// </summary>
    public interface IFrameInfo
    {
        /// <summary>
        /// CanBeOutside tells whether the frame may extend beyond the image borders.
        /// </summary>
        string Id { get; }
        bool CanBeOutside {get;}
    }

    /// <summary>
    /// Specification of a texture type resource.
    /// </summary>
    public interface ITextureInfo
    {
        /// <summary>
        /// Texture resource, addressed by Id and file Path.
        /// </summary>
        string Id { get; }
        string Path { get; }
    }

    /// <summary>
    /// Specification of a edge resource.
    /// Currently there is not more information get a edge type resource.
    /// </summary>
    public interface IEdgeTextureInfo
    {
        /// <summary>
        /// Edge texture resource, with the same shape as ITextureInfo.
        /// </summary>
        string Id { get; }
        string Path { get; }
    }
}

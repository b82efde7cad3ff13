namespace PelveNex.CorrectionEngine.Interfaces.Resources
{
    using System.Collections.Generic;

    /// <summary>
    /// The texture resources the engine loaded from its texture pack (Textures.lua).
    /// </summary>
    public interface ITexturePack : IEnumerable<ITextureInfo>
    {
    }

    /// <summary>
    /// The edge texture resources the engine loaded from its edge pack (Defects.lua).
    /// </summary>
    public interface IEdgeTexturePack : IEnumerable<IEdgeTextureInfo>
    {
    }

    /// <summary>
    /// The frame resources the engine loaded from its frame pack (Frames.lua).
    /// </summary>
    public interface IFramePack : IEnumerable<IFrameInfo>
    {
    }
}

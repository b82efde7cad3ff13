namespace PelveNex.CorrectionEngine.Base
{
    /// <summary>
    /// Base of the image wrappers: the native image is the held native object.
    /// </summary>
    public abstract class ImageBase : NativeObjectBase
    {
        protected ImageBase(object nativeImage)
            : base(nativeImage)
        {
        }
    }
}

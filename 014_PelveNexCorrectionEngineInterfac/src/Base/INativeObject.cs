namespace PelveNex.CorrectionEngine.Interfaces.Base 
{
    // Base interface for all the classes that can handle a native interface
    // encapsulates the ref counting methods
    //
    public interface INativeObject
    {
        // the header's reference counter value
        int NativePtrRefCount { get;}
        // simply tells if the instance is valid or not
        bool NativePtrValid { get;}
    };
}

namespace Solvanex.Correction.Dust.PreviewTools
{
    public static class DustTools
    {
        public static DustPreviewTool Tool { get; private set; }

        static DustTools()
        {
            // Single shared tool instance, created once when the type is first used.
            Tool = new DustPreviewTool();
        }
    }
}

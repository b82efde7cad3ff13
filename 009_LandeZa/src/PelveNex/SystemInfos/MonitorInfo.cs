namespace PelveNex.SystemInfos
{
    /// <summary>
    /// One display as MonitorInfoCollector reads it: size in pixels, colour depth and horizontal DPI.
    /// </summary>
    public class MonitorInfo
    {
        public string name;
        public uint width;
        public uint height;
        public uint bitsPerPixel;
        public uint resolution;
    }
}

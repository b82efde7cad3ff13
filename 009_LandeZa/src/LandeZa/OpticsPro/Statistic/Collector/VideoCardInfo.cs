namespace LandeZa.OpticsPro.Statistic.Collector
{
    /// <summary>
    /// One video card as VideoCardInfoCollector reads it; videoRAM is in megabytes.
    /// </summary>
    public class VideoCardInfo
    {
        public string processor;
        public string name;
        public int performanceRank;
        public uint videoRAM;
    }
}

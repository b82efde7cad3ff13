namespace LandeZa.OpticsPro.Statistic.Collector
{
    /// <summary>
    /// One processor as ProcessorInfoCollector reads it; frequency is the maximum clock speed in MHz.
    /// </summary>
    public class ProcessorInfo
    {
        public string name;
        public long frequency;
        public uint nbCores;
    }
}

// Stand-in for the native LandeZa image engine's correction filters, which choose the corrections
// of the settings an agent target runs (one named correction, the part of the chain a correction
// names, or the as-shot rendering). The stand-in runs no correction, so a filter only holds its
// choice.
namespace LandeZa
{
    public sealed class SimpleCorrectionFilter
    {
        public SimpleCorrectionFilter(string correctionName)
        {
            CorrectionName = correctionName;
        }

        public string CorrectionName { get; private set; }
    }

    public sealed class PartialCorrectionFilter
    {
        public PartialCorrectionFilter(string correctionName)
        {
            CorrectionName = correctionName;
        }

        public string CorrectionName { get; private set; }
    }

    public sealed class AsShotFilter
    {
    }
}

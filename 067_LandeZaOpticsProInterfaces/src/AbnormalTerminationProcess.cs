/*
 * Enumerates two processes that can terminate abnormally, each carrying a human-readable
 * Description text.
 */
using System.ComponentModel;

namespace LandeZa.OpticsPro.Interfaces
{
    public enum AbnormalTerminationProcess
    {
        [Description("Crash OpticsPro")]
        OpticsProCrash,

        [Description("Crash DopCor")]
        DopCorCrash
    }
}

using System.Collections.Generic;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// ProcessingOptimizer Panel's ViewModel <see cref="IProcessingOptimizerViewModel"/>.
    /// </summary>
    public interface IProcessingOptimizerViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets the maximum number of processing units for this host.
        /// </summary>
        uint MaxProcessingUnitCount { get; }

        /// <summary>
        /// Target number of threads to use for processing.
        /// </summary>
        uint DesiredProcessingUnitCount { get; set; }

        /// <summary>
        /// Gets the processing unit count enumeration
        /// </summary>
        ICollection<double> ProcessingUnits { get; }
    }
}

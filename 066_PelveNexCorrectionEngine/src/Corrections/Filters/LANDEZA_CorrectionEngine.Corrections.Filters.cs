/*
 * Declares a filter contract: a read-only unsafe indexer, published under the name Filter, that
 * maps one pointer to another.
 */
using PelveNex.CorrectionEngine.Base;
using System.Runtime.CompilerServices;

namespace PelveNex.CorrectionEngine.Corrections.Filters {
    public interface IFilter {
        [IndexerName("Filter")]
        unsafe lh* this[lh* p0] { 
            get; 
        }
    }
}

using System;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.Interfaces.Filtering
{
    // MEF attribute for items predicate used to filter DopList items
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    public class ProcessingItemFilterAttribute : ExportAttribute
    {
        /// <summary>
        /// Exports under IProcessingItemFilter, so these filters are imported apart from
        /// IDopItemFilter ones even though the Order metadata looks the same.
        /// </summary>
        public ProcessingItemFilterAttribute(Int32 order)
            : base(typeof(IProcessingItemFilter))
        {
            Order = order;
        }
        
        /// <summary>
        /// Order of application of filter (ProcessingItemFilter is at 0)
        /// </summary>
        /// <value>The order.</value>
        public Int32 Order { get; private set; }
    }
}

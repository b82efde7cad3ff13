using System;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.Interfaces.Filtering
{
    // MEF attribute for items predicate used to filter DopList items
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    public class DopItemFilterAttribute : ExportAttribute
    {
        /// <summary>
        /// The export contract is fixed to IDopItemFilter whatever class carries the attribute;
        /// Order comes through as MEF metadata.
        /// </summary>
        public DopItemFilterAttribute(Int32 order)
            : base(typeof(IDopItemFilter))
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

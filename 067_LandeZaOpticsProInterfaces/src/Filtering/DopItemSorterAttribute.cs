using System;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.Interfaces.Filtering
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    public class DopItemSorterAttribute : ExportAttribute
    {
        /// <summary>
        /// Defaults to a non-default sorter that applies to IDopList.
        /// </summary>
        public DopItemSorterAttribute(Int32 order)
            : this(order, false, typeof(IDopList))
        { }

        // this ctor can be used to create default sorter
        public DopItemSorterAttribute(Int32 order, Boolean isDefault)
            : this(order, isDefault, typeof(IDopList))
        { }

        // this ctor can be used to create default sorter implementing
        public DopItemSorterAttribute(Int32 order, Boolean isDefault, Type appliesTo)
            : base(typeof(IDopItemSorter))
        {
            Order = order;
            IsDefaultSorter = isDefault;
            AppliesTo = appliesTo;
        }

        /// <summary>
        /// Order of application of filter (ProcessingItemFilter is at 0)
        /// </summary>
        /// <value>The order.</value>
        public Int32 Order { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is marked as the default sorter.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is default sorter; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsDefaultSorter { get; private set; }

        /// <summary>
        /// Gets the type to which this filter applies (for example, ICustomizeDopList).
        /// </summary>
        /// <value>The applies to type.</value>
        public Type AppliesTo { get; private set; }
    }
}

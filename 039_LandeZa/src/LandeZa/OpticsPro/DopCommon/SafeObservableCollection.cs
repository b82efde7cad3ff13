/*
 * An ObservableCollection whose private backing list is swapped, through reflection, for a
 * SafeList<T> created with true. The swap happens in the constructor. By then the base constructor
 * has created its empty list, and no item has been added yet, so no content is lost.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using PelveNex.DataBinding.Base;

namespace LandeZa.OpticsPro.DopCommon
{
    public class SafeObservableCollection<T> : ObservableCollection<T>
    {
        public SafeObservableCollection()
        {
            this.ReplaceItemsCollection();            
        }

        private void ReplaceItemsCollection()
        {
            var coreType = this.GetBaseCollectionType();
            if (coreType == null) 
            {
                throw new NotSupportedException("Unable to find base Collection<T>");
            }
            
            // Depends on Collection<T> keeping its list in a private instance field named 'items',
            // and construction fails without that field.
            var itemsField = coreType.GetField("items", BindingFlags.Instance | BindingFlags.NonPublic);
            if (itemsField == null) 
            {
                throw new NotSupportedException("Unable to find 'items' field on Collection<T>");
            }

            itemsField.SetValue(this, new SafeList<T>(true));
        }

        private Type GetBaseCollectionType()
        {
            var type = this.GetType();
            while (type != null && type != typeof (Collection<T>))
            {
                type = type.BaseType;
            }
            return type;
        }
    }
}

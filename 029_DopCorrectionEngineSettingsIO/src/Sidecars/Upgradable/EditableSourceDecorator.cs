/*
 * Lays a writable overlay over a read-only ISource. CafId and Uuid read an override once set, and
 * otherwise read the wrapped source. The input items are copied at construction into
 * EditableInputItemDecorator objects, each of which wraps its own outputs. So building one of
 * these creates the whole editable tree at once, and later changes to the wrapped source's item
 * list are not seen.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;
using Guid = System.Guid;


namespace DopCorrectionEngine.Settings.IO.Sidecars.Upgradable
{
    internal class EditableSourceDecorator : IEditableSource
    {
        private readonly ISource decoratedSource;

        private string modifiedCafId;
        private Guid? modifiedGuid;
        private IEditableInputItem[] editableInputItems;

        internal EditableSourceDecorator(ISource decoratedSource)
        {
            if (decoratedSource == null)
            {
                throw new ArgumentNullException("decoratedSource");
            }
            this.decoratedSource = decoratedSource;


            // A null InputItems on the wrapped source makes construction throw, as does a null
            // Outputs on any of its items.
            SetInputItems(this.decoratedSource.InputItems);
        }

        public string CafId
        {
            get { return (modifiedCafId != null ? modifiedCafId : decoratedSource.CafId); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("CafId");
                }
                modifiedCafId = value;
            }
        }

        public IEditableInputItem[] EditableInputItems
        {
            get { return editableInputItems; }
        }

        /// <see cref="LandeZa.OpticsPro.Interfaces.Sidecars.ISource.InputItems"/>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        public IInputItem[] InputItems
        {
            // An IEditableInputItem array is returned as IInputItem[] through array covariance.
            // Assigning InputItems replaces every decorator, which drops edits made on the old
            // ones.
            get { return editableInputItems; }
            set { SetInputItems(value); }
        }


        public Guid Uuid
        {
            get { return (modifiedGuid.HasValue ? modifiedGuid.Value : decoratedSource.Uuid); }
            set { modifiedGuid = value; }
        }

        /// <exception cref="ArgumentNullException"><paramref name="inputItems"/> is <c>null</c>.</exception>
        private void SetInputItems(IInputItem[] inputItems)
        {
            if (inputItems == null)
            {
                throw new ArgumentNullException("inputItems");
            }

            // For example, two input items with three outputs each produce two input decorators
            // and six output decorators. An empty array gives an empty result.
            editableInputItems = new IEditableInputItem[inputItems.Length];
            int i = 0;
            foreach (IInputItem inputitem in inputItems)
            {
                editableInputItems[i++] = new EditableInputItemDecorator(inputitem);
            }
        }
    }
}

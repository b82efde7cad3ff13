/*
 * Lays a writable overlay over a read-only IOutputItemRef. Each getter returns its override when
 * one is set, and otherwise reads the wrapped reference at call time. Name and OutputFormat use
 * null to mean unset and reject null in their setters. CreationDate and Uuid use nullable fields.
 */
using System;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;


namespace DopCorrectionEngine.Settings.IO.Sidecars.Upgradable
{
    internal class EditableOutputItemDecorator : IEditableOutputItemRef
    {
        private readonly IOutputItemRef decoratedIOutputItemRef;

        private DateTime? modifiedCreationDate;
        private string modifiedName;
        private string[] modifiedOutputFormat;
        private Guid? modifiedGuid;

        internal EditableOutputItemDecorator(IOutputItemRef decoratedIOutputItemRef)
        {
            if (decoratedIOutputItemRef == null)
            {
                throw new ArgumentNullException("decoratedIOutputItemRef");
            }
            this.decoratedIOutputItemRef = decoratedIOutputItemRef;
        }

        public DateTime CreationDate
        {
            get { return modifiedCreationDate.HasValue ? modifiedCreationDate.Value : decoratedIOutputItemRef.CreationDate; }
            set { modifiedCreationDate = value; }
        }

        public string Name
        {
            get { return modifiedName != null ? modifiedName : decoratedIOutputItemRef.Name; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Name");
                }
                modifiedName = value;
            }
        }

        public string[] OutputFormat
        {
            // Returns the stored array itself, either the override or the wrapped one, so changing
            // its elements changes what later reads see.
            get { return modifiedOutputFormat != null ? modifiedOutputFormat : decoratedIOutputItemRef.OutputFormat; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                modifiedOutputFormat = value;
            }
        }

        public Guid Uuid
        {
            // For example, an unset Uuid returns the wrapped reference's Uuid. After assigning a
            // new Guid, that Guid is returned instead.
            get { return (modifiedGuid.HasValue ? modifiedGuid.Value : decoratedIOutputItemRef.Uuid); }
            set { modifiedGuid = value; }
        }
    }
}

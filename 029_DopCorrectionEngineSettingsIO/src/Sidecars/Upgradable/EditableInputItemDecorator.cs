/*
 * Lays a writable overlay over a read-only IInputItem without changing it. Each getter returns the
 * override once one is set, and otherwise reads the wrapped item live. Reference-typed overrides
 * use null to mean unset and their setters reject null, so an override can be changed but never
 * cleared. Value-typed overrides use nullable fields. Outputs are copied at construction into an
 * array of EditableOutputItemDecorator, so later changes to the wrapped item's output list are not
 * seen. EditableSourceDecorator builds one of these for each input item it wraps.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;


namespace DopCorrectionEngine.Settings.IO.Sidecars.Upgradable
{
    internal class EditableInputItemDecorator : IEditableInputItem
    {
        private readonly IInputItem decoratedInputItem;

        private string modifiedAlbums;
        private DateTime? modifiedCreationDate;
        private DateTime? modifiedModificationDate;
        private string modifiedName;
        /// <summary>
        /// Replaced as a whole by SetOutput. Outputs and EditableOutputs both return this same
        /// array.
        /// </summary>
        private IEditableOutputItemRef[] editablOutputs;
        private int? modifiedProcessingStatus;
        private int? modifiedRating;
        private int? modifiedRotation;
        private ICorrectionSettings modifiedCorrectionSettings;
        private int? modifiedShouldProcess;
        private Guid? modifiedGuid;

        internal EditableInputItemDecorator(IInputItem decoratedInputItem)
        {
            if (decoratedInputItem == null)
            {
                throw new ArgumentNullException("decoratedInputItem");
            }
            this.decoratedInputItem = decoratedInputItem;

            // Wrapping starts in the constructor, so a wrapped item whose Outputs is null makes
            // construction throw ArgumentNullException.
            SetOutput(this.decoratedInputItem.Outputs);
        }

        public string Albums
        {
            // For example, with no override the wrapped item's Albums is returned. After assigning
            // "Trip", "Trip" is returned from then on.
            get { return (modifiedAlbums != null ? modifiedAlbums : decoratedInputItem.Albums); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Albums");
                }
                modifiedAlbums = value;
            }
        }


        public DateTime CreationDate
        {
            get { return (modifiedCreationDate.HasValue ? modifiedCreationDate.Value : decoratedInputItem.CreationDate); }
            set { modifiedCreationDate = value; }
        }


        public DateTime ModificationDate
        {
            get { return (modifiedModificationDate.HasValue ? modifiedModificationDate.Value : decoratedInputItem.ModificationDate); }
            set { modifiedModificationDate = value; }
        }


        public string Name
        {
            get { return (modifiedName != null ? modifiedName : decoratedInputItem.Name); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Name");
                }
                modifiedName = value;
            }
        }



        /// <see cref="IInputItem.Outputs"/>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        public IOutputItemRef[] Outputs
        {
            get { return EditableOutputs; }
            set { SetOutput(value); }
        }

        public IEditableOutputItemRef[] EditableOutputs
        {
            get { return editablOutputs; }
        }

        public int ProcessingStatus
        {
            // A null test on a nullable int is the same as HasValue. When unset, the wrapped
            // item's value is read live at each call.
            get { return (modifiedProcessingStatus != null ? modifiedProcessingStatus.Value : decoratedInputItem.ProcessingStatus); }
            set { modifiedProcessingStatus = value; }
        }

        public int Rank
        {
            // Rank is backed by the field named modifiedRating. For example, a wrapped Rank of 3
            // reads as 3 until Rank is set to 5.
            get { return (modifiedRating.HasValue ? modifiedRating.Value : decoratedInputItem.Rank); }
            set { modifiedRating = value; }
        }

        public int Rotation
        {
            get { return (modifiedRotation.HasValue ? modifiedRotation.Value : decoratedInputItem.Rotation); }
            set { modifiedRotation = value; }
        }

        public ICorrectionSettings CorrectionSettings
        {
            // A null override falls back to the wrapped settings object itself, not a copy.
            get { return (modifiedCorrectionSettings != null ? modifiedCorrectionSettings : decoratedInputItem.CorrectionSettings); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("CorrectionSettings");
                }
                modifiedCorrectionSettings = value;
            }
        }

        public int ShouldProcess
        {
            get { return (modifiedShouldProcess.HasValue ? modifiedShouldProcess.Value : decoratedInputItem.ShouldProcess); }
            set { modifiedShouldProcess = value; }
        }

        public Guid Uuid
        {
            get { return (modifiedGuid.HasValue ? modifiedGuid.Value : decoratedInputItem.Uuid); }
            set { modifiedGuid = value; }
        }

        /// <exception cref="ArgumentNullException"><paramref name="outputitems"/> is <c>null</c>.</exception>
        private void SetOutput(IOutputItemRef[] outputitems)
        {
            if (outputitems == null)
            {
                throw new ArgumentNullException("outputitems");
            }

            // Sized to the incoming array and filled in order, so a zero-length input gives an
            // empty array. Assigning Outputs again discards the earlier decorators and any edits
            // made on them.
            editablOutputs = new IEditableOutputItemRef[outputitems.Length];
            int i = 0;
            foreach (IOutputItemRef outputitem in outputitems)
            {
                editablOutputs[i++] = new EditableOutputItemDecorator(outputitem);
            }
        }
    }
}

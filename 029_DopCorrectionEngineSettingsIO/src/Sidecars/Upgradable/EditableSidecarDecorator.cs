using System;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;


namespace DopCorrectionEngine.Settings.IO.Sidecars.Upgradable
{
    /// <summary>
    /// Class that encapsulate a <see cref="ISidecar"/> object and allow modifying its properties.
    /// </summary>
    public class EditableSidecarDecorator : IEditableSidecar
    {
        // This is a decorator pattern
        // A EditableSidecarDecorator wraps a ISidecar
        // It will pass get/set to original object
        private ISidecar decoratedSidecar;

        // where it will modify these values if they are made available thru a modifier
        private DateTime? modifiedDate;

        /// <summary>
        /// Created from the wrapped sidecar's source at construction; FileSource and
        /// EditableFileSource return the same object.
        /// </summary>
        private IEditableSource editableSource;

        private string modifiedVersion;

        private string modifiedSoftware;

        internal EditableSidecarDecorator(ISidecar decoratedSidecar)
        {
            if (decoratedSidecar == null)
            {
                throw new ArgumentNullException("decoratedSidecar");
            }
            this.decoratedSidecar = decoratedSidecar;
            // Wraps the source eagerly, so a null FileSource on the wrapped sidecar throws here.
            editableSource = new EditableSourceDecorator(this.decoratedSidecar.FileSource);
        }

        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        public string Software
        {
            get { return (modifiedSoftware != null) ? modifiedSoftware : decoratedSidecar.Software; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Software");
                }
                modifiedSoftware = value;
            }
        }


        public DateTime Date
        {
            get { return modifiedDate.HasValue ? modifiedDate.Value : decoratedSidecar.Date; }
            set { modifiedDate = value; }
        }

        public IEditableSource EditableFileSource
        {
            get { return editableSource; }
        }

        /// <see cref="ISidecar.FileSource"/>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        public ISource FileSource
        {
            get { return editableSource; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FileSource");
                }
                // Setting a new source rebuilds all editable wrappers and discards edits made to
                // the previous source's items.
                editableSource = new EditableSourceDecorator(value);
            }
        }


        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        public string Version
        {
            get { return (modifiedVersion != null) ? modifiedVersion : decoratedSidecar.Version; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Version");
                }
                modifiedVersion = value;
            }
        }

        public string OriginalVersion
        {
            get { return decoratedSidecar.Version; }
        }
    }
}

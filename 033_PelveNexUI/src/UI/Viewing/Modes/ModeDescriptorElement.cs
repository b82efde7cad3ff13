namespace PelveNex.UI.UI.Viewing.Modes
{
    public class ModeDescriptorElement
    {
        /// <summary>
        /// No range check is made here; ModeDescriptor.Add is the path that limits indexes to 1, 2
        /// and 4.
        /// </summary>
        public ModeDescriptorElement(int imageIndex, bool isToolArea)
        {
            this.ImageIndex = imageIndex;
            this.IsToolArea = isToolArea;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the displayed mode is alternative reference one.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is alt ref; otherwise, <c>false</c>.
        /// </value>
        public bool IsAltRef
        {
            get
            {
                return this.ImageIndex == 4;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is as shot.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is as shot; otherwise, <c>false</c>.
        /// </value>
        public bool IsAsShot
        {
            get
            {
                return this.ImageIndex == 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is corrected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is corrected; otherwise, <c>false</c>.
        /// </value>
        public bool IsCorrected
        {
            get
            {
                return this.ImageIndex == 2;
            }
        }

        /// <summary>
        /// Gets the index of the image.
        /// </summary>
        /// <value>
        /// The index of the image.
        /// </value>
        public int ImageIndex { get; private set; }
        
		/// <summary>
        /// Gets is the ModeDescriptionElement is associated with an ToolArea or a single viewer (MultiArea Mode)
        /// </summary>
        public bool IsToolArea { get; private set; }
        
        /// <summary>
        /// Equals based on ModeDescriptorElement type
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>true if the object is equivalent to his ModeDescriptor</returns>
        public override bool Equals(object obj)
        {
            // Equality looks only at the image index. IsToolArea is ignored, so a tool area and a
            // plain area of the same view compare equal.
            var modeDescriptorElt = obj as ModeDescriptorElement;
            if (modeDescriptorElt == null)
            {
                return false;
            }

            if (base.Equals(obj))
            {
                return true;
            }

            if (this.ImageIndex != modeDescriptorElt.ImageIndex)
            {
                return false;
            }

            // Indexes outside 1, 2 and 4 never equal another instance, even one with the same
            // index; only the same reference matches.
            switch (this.ImageIndex)
            {
                case 1:
                case 2:
                case 4:
                    return this.ImageIndex == modeDescriptorElt.ImageIndex;
                default:
                    return false;
            }
        }
    }
}

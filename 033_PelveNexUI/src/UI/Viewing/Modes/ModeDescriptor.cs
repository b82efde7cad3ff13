namespace PelveNex.UI.UI.Viewing.Modes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Lists the image views shown side by side in a preview mode; each element names one view by
    /// its image index.
    /// </summary>
    public class ModeDescriptor : List<ModeDescriptorElement>
    {
        #region Default modes 
        // Mode Description used to describe default modes (OptimalRef, OpticalWithVignetting, AsShot, AsShotWithVignetting
        public readonly static ModeDescriptorElement AsShotMode = new ModeDescriptorElement(1, false);
        /// <summary>
        /// The indexes 1, 2 and 4 match the IsAsShot, IsCorrected and IsAltRef tests in
        /// ModeDescriptorElement.
        /// </summary>
        public readonly static ModeDescriptorElement FullCorrectMode = new ModeDescriptorElement(2, false);
        public readonly static ModeDescriptorElement ReferenceMode = new ModeDescriptorElement(4, false);
        #endregion
        
        /// <summary>
        /// Hides the inherited Add so callers must go through the checked overload. A call through
        /// a List or IList reference still reaches the unchecked base method.
        /// </summary>
        private void Add(ModeDescriptorElement element)
        {
            base.Add(element);
        }

        /// <summary>
        /// Adds the specified image index.
        /// <remarks>Only the as shot, fully corrected and reference image indexes are accepted.</remarks>
        /// </summary>
        /// <param name="imageIndex">Index of the image.</param>
        /// <param name="isToolArea">if set to <c>true</c> [is tool area].</param>
        /// <exception cref="System.ArgumentException">The image index is not an accepted one</exception>
        public void Add(int imageIndex, bool isToolArea)
        {           
            // Only the three known views can be added; any other index throws ArgumentException.
            // Duplicates are not rejected.
            switch (imageIndex)
            {
                case 1:
                case 2:
                case 4:
                    this.Add(new ModeDescriptorElement(imageIndex, isToolArea));
                    break;
                default:
                    throw new ArgumentException("Don't add special ModeDescriptorElement without restriction");
            }
        }

        /// <summary>
        /// Contains the specified image index.
        /// </summary>
        /// <param name="imageIndex">Index of the image.</param>
        /// <returns>true if the specified image index is in this ModeDescriptor</returns>
        public bool ContainsKey(int imageIndex)
        {
            // Matches on the index alone, so an element counts whether or not it is a tool area.
            return this.Any(elt => elt.ImageIndex == imageIndex);
        }
    }
}

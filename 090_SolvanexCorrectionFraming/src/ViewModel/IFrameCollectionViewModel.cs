using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace Solvanex.Correction.Framing.ViewModel
{
    /// <summary>
    /// Viewmodel for a frame collection
    /// </summary>
    public interface IFrameCollectionViewModel : IEnumerable<FrameViewModel>
    {
        /// <summary>
        /// Get a FrameViewModel with the selected FrameType.
        /// </summary>
        /// <param name="frameType">
        /// Used to identify the requested frame.
        /// </param>
        /// <returns>
        /// Frame with specified frameType
        /// </returns>
        FrameViewModel GetFrameByType(FrameType frameType);

        /// <summary>
        /// Returns true if there is a Frame with the specified FrameType.
        /// </summary>
        /// <param name="frameType">
        /// Used to identify the requested frame.
        /// </param>
        bool IsValidType(FrameType frameType);
    }
}

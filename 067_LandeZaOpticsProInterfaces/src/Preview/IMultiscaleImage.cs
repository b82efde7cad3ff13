namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides a multiscale image.
    /// </summary>
    public interface IMultiscaleImage
    {
        /// <summary>
        /// Gets a list containing the scales and the images. Each <see cref="Item1"/> contains a scale and the
        /// corresponding <see cref="Item2"/> the image. If the scale is <c>0</c>, then the image is the full scale res.
        /// </summary>
        /// <seealso cref="IMultiscaleImage"/>
        IEnumerable<Tuple<uint, ITargetImage>> Images
        {
            // A scale of 0 marks the full resolution image; any other value is a reduced scale.
            get;
        }
    }
}

using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// A quadrangle is a simple closed polygon with four angles and four sides
    /// </summary>
    public class Quadrangle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Quadrangle"/> class
        /// </summary>
        /// <param name="points">The points of the quadrangle</param>
        public Quadrangle([NotNull] IEnumerable<IToolPointHandle> points)
        {
            ArgumentChecking.IsNotNull(points, nameof(points));

            // The points are materialized once so that the count check and the indexing below see
            // the same items.
            var pointsArray = points.ToArray();
            if (pointsArray.Length != 4)
            {
                // Exactly four handles are required; any other count, including zero, throws.
                throw new ArgumentException("Quadrangle should be initialized with 4 handles.", nameof(points));
            }

            // The sides close the loop 0→1, 1→2, 2→3, 3→0, each with a distance of 0.
            this.Lines = new ToolLineHandle[] { new ToolLineHandle(pointsArray[0], pointsArray[1], 0), new ToolLineHandle(pointsArray[1], pointsArray[2], 0), new ToolLineHandle(pointsArray[2], pointsArray[3], 0), new ToolLineHandle(pointsArray[3], pointsArray[0], 0) };
        }

        /// <summary>
        /// Gets the lines
        /// </summary>
        public IEnumerable<ToolLineHandle> Lines { get; }
    }
}

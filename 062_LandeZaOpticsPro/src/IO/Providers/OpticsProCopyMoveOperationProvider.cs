/*
 * Builds the file operations for copying or moving one image into a destination folder, together
 * with whichever of its .xmp and .dop sidecars exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO.Providers
{
    public class OpticsProCopyMoveOperationProvider : IOperationProvider
    {
        private readonly string destinationPath;
        private readonly string imageFullPath;

        public OpticsProCopyMoveOperationProvider(Interfaces.IDopFileSource image, string destinationPath)
        {
            // Only null is rejected; an empty destination path passes.
            if (image == null || image.FullPath == null)
                throw new ArgumentException("Invalid image");

            if (destinationPath == null)
                throw new ArgumentException("Invalid destination path");

            imageFullPath = image.FullPath;
            this.destinationPath = destinationPath;
        }

        public IEnumerable<Operation> GetOperations()
        {
            var imageName = Path.GetFileNameWithoutExtension(imageFullPath);
            var imageNameFull = Path.GetFileName(imageFullPath);
            var path = Path.GetDirectoryName(imageFullPath);

            // The .xmp sidecar replaces the image extension while the .dop sidecar is appended to
            // the full name: C:\a\IMG.CR2 gives IMG.xmp and IMG.CR2.dop.
            var xmpName = imageName + ".xmp";
            var metadataName = imageNameFull + ".dop";

            var xmpFile = Path.Combine(path, xmpName);
            var metadataFile = Path.Combine(path, metadataName);

            // The image itself is always the first operation. Moving to D:\b yields D:\b\IMG.CR2,
            // then D:\b\IMG.xmp and D:\b\IMG.CR2.dop when those sidecars exist.
            var operations = new List<Operation>
            {
                new Operation(imageFullPath, Path.Combine(destinationPath, Path.GetFileName(imageFullPath)))
            };

            // Existence is checked each time GetOperations runs, not at construction.
            if (File.Exists(xmpFile))
                operations.Add(new Operation(xmpFile, Path.Combine(destinationPath, xmpName)));
            if (File.Exists(metadataFile))
                operations.Add(new Operation(metadataFile, Path.Combine(destinationPath, metadataName)));

            return operations;
        }
    }
}

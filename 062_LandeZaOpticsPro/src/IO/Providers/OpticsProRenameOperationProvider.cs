/*
 * Builds the operations for renaming an image within its own folder, renaming its .xmp and .dop
 * sidecars to match the new name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelveNex.Extensibility;
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO.Providers
{
    public class OpticsProRenameOperationProvider : IOperationProvider
    {
        private readonly string imageFullPath;
        private readonly string newName;

        public OpticsProRenameOperationProvider(Interfaces.IDopFileSource image, string newName)
        {
            if (image == null || image.FullPath == null)
                throw new ArgumentException("Invalid image");

            // Rejects a new name equal to the current file name. The comparison is case-sensitive,
            // so a rename that changes only letter case is allowed.
            if (String.Compare(Path.GetFileName(image.FullPath), newName, StringComparison.InvariantCulture) == 0)
                throw new ArgumentException("Image old and new names are identical");

            imageFullPath = image.FullPath;
            this.newName = newName;
        }

        public IEnumerable<Operation> GetOperations()
        {
            var oldImageName = Path.GetFileNameWithoutExtension(imageFullPath);
            var oldImageNameFull = Path.GetFileName(imageFullPath);
            var newImageName = Path.GetFileNameWithoutExtension(newName);
            var newImageNameFull = Path.GetFileName(newName);

            var path = Path.GetDirectoryName(imageFullPath);

            // With no directory part, e.g. a bare IMG.CR2, no operations are built and null is
            // returned rather than an empty list.
            if (string.IsNullOrEmpty(path))
                return null;

            var oldXmp = Path.Combine(path, oldImageName + ".xmp");
            var oldDop = Path.Combine(path, oldImageNameFull + ".dop");

            // newName is combined with the image's own folder, so the file stays where it is.
            // C:\p\IMG.CR2 renamed to NEW.CR2 becomes C:\p\NEW.CR2, and IMG.xmp becomes NEW.xmp
            // and IMG.CR2.dop becomes NEW.CR2.dop when they exist.
            var operations = new List<Operation>
            {
                new Operation(imageFullPath, Path.Combine(path, newName))
            };

            if (File.Exists(oldXmp))
                operations.Add(new Operation(oldXmp, Path.Combine(path, newImageName + ".xmp")));
            if (File.Exists(oldDop))
                operations.Add(new Operation(oldDop, Path.Combine(path, newImageNameFull + ".dop")));

            return operations;
        }
    }
}

/*
 * Builds the delete operations for one image and whichever of its sidecar files exist on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO.Providers
{
    public class OpticsProDeleteOperationProvider : IOperationProvider
    {
        private readonly string imageFullPath;

        public OpticsProDeleteOperationProvider(Interfaces.IDopFileSource image)
        {
            // Validation happens at construction, and only the image's full path is kept from it.
            if (image == null || image.FullPath == null)
                throw new ArgumentException("Invalid image");

            imageFullPath = image.FullPath;
        }

        public IEnumerable<Operation> GetOperations()
        {
            string imageName = Path.GetFileNameWithoutExtension(imageFullPath);
            string imageNameFull = Path.GetFileName(imageFullPath);
            string path = Path.GetDirectoryName(imageFullPath);

            string xmpName = imageName + ".xmp";
            string dopName = imageNameFull + ".dop";
            // Besides the .xmp and .dop sidecars, deletion also covers a .v6.landeza file appended
            // to the full image name.
            string landezaName = imageNameFull + ".v6.landeza";

            var xmpFile = Path.Combine(path, xmpName);
            var dopFile = Path.Combine(path, dopName);
            var landezaFile = Path.Combine(path, landezaName);

            // A null destination marks a deletion. Sidecars that exist are deleted too: IMG.CR2
            // removes IMG.xmp, IMG.CR2.dop and IMG.CR2.v6.landeza.
            var operations = new List<Operation>
            {
                new Operation(imageFullPath, null)
            };

            // Sidecars are checked at call time and missing ones are left out, so the list holds
            // one to four operations.
            if (File.Exists(xmpFile))
                operations.Add(new Operation(xmpFile, null));
            if (File.Exists(dopFile))
                operations.Add(new Operation(dopFile, null));
            if (File.Exists(landezaFile))
                operations.Add(new Operation(landezaFile, null));


            return operations;
        }
    }
}

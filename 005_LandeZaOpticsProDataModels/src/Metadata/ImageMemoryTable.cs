/*
 * Estimates whether an image fits in the correction engine's memory pool. A 64-bit process always
 * passes. Otherwise the image's megapixel count from ImageInfoHelper picks a minimum from one of
 * two ordered tables, and that value is compared with the engine's actual pool size.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.Extensibility;
using PelveNex.CorrectionEngine.Interfaces.Initialization;

namespace LandeZa.OpticsPro.DataModels.Metadata
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImageMemoryTable : IImageMemoryTable, ISharedModule
    {
        readonly ICorrectionEngineSettings engineSettings;

        public ImageMemoryTable()
            : this(EngineInitializer.Instance.EngineSettings)
        { }

        /// <summary>
        /// A null settings object leaves engineSettings null, which makes CanDisplayImage return
        /// false in a 32-bit process.
        /// </summary>
        internal ImageMemoryTable(ICorrectionEngineSettings engineSettings)
        {
                if (engineSettings == null)
                {
                    return;
                }

            this.engineSettings = engineSettings;
        }

        /// <summary>
        /// MegaPixel; needed mem
        /// </summary>
        readonly OrderedDictionary RawMemoryTable = new OrderedDictionary
        {
            {24u, 512u},
            {65u, 1024u}            
        };

        /// <summary>
        /// The uint.MaxValue key makes every RGB size match some entry.
        /// </summary>
        readonly OrderedDictionary RgbMemoryTable = new OrderedDictionary
        {
            {60u, 512u},
            {90u, 1024u},
            {200u, 2048u},
            {uint.MaxValue, 2048u}
        }; 

        public bool CanDisplayImage(long imageDimensions, bool isRaw, PixelFormat pixelFormat)
        {
            if (Environment.Is64BitProcess)
            {
                return true;
            }
            if (engineSettings == null)
            {
                return false;
            }
            // The image can be displayed when the pool size is at least the table value.
            return !(engineSettings.AlgoPoolActualSize < GetMinimumMemoryForItem(imageDimensions, isRaw, pixelFormat));
        }

        public uint GetMinimumMemoryForItem(long imageDimensions, bool isRaw, PixelFormat pixelFormat)
        {
            
            var megaPix = ImageInfoHelper.GetImageMegaPixels(imageDimensions, isRaw, pixelFormat);
            // Entries are scanned in insertion order, and the first key at or above the megapixel
            // count wins. A 30 MP raw image skips 24 and gets 1024; a 100 MP RGB image gets 2048.
            var entry = (from DictionaryEntry e in isRaw ? RawMemoryTable : RgbMemoryTable where (uint)e.Key >= (uint)megaPix select e).FirstOrDefault();
            // When nothing matches, the result is a default DictionaryEntry with a null Value.
            // That happens for raw images above 65 MP, and the method then returns uint.MaxValue.
            if (entry.Value != null)
            {
                return (uint)entry.Value;

            }
            return uint.MaxValue;
        }


    }
}

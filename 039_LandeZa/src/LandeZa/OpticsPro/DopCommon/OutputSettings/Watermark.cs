/*
 * Holds a serializable watermark setting: whether it is active, a file path and a position, with
 * the position starting at DefaultPosition. Two watermarks count as equal when their file names,
 * wrapped as DopUri values under the same "watermark" scheme, compare equal; Active and Position
 * play no part in equality.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DopCommon.OutputSettings {

#pragma warning disable 659
    [Serializable]
    [DataContract]
    public class Watermark : IWatermark, IEquatable<IWatermark> {
#pragma warning restore 659

        #region Default values

        public static readonly System.Windows.Point DefaultPosition = new System.Windows.Point(1, 1);
        #endregion

        public Watermark() {
            Position = DefaultPosition;
        }

        /// <summary>
        /// Copies Active, FileName and Position from any other IWatermark implementation into this
        /// serializable type.
        /// </summary>
        internal Watermark([NotNull] IWatermark watermark) {
            Active   = watermark.Active;
            FileName = watermark.FileName;
            Position = watermark.Position;
        }

        #region IWatermark

        [DataMember]
        public bool Active { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public System.Windows.Point Position { get; set; }

        public bool IsAvailable() {
            // File.Exists returns false for a null, empty or invalid path, so an unset FileName
            // reports unavailable instead of throwing.
            return File.Exists(FileName);
        }        
        #endregion


        #region Equality

        public bool Equals(IWatermark other) {
            if (other == null) {
                return false;
            }
            return new DopUri("watermark", FileName).Equals(new DopUri("watermark", other.FileName));
        }

        #endregion
    }
}

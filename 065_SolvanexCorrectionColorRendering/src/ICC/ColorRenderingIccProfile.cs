/*
 * Extends the shared ICC profile type with a Reference naming the reference the profile was built
 * on; ToString and Equals both take Reference into account.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
using System.IO;

using Solvanex.Correction.ColorRendering.Properties;
using Solvanex.Correction.ICC.IccProfiles;

using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.ColorRendering.ICC
{
	[DataContract]
	public class ColorRenderingIccProfile : IccProfile<ColorRenderingIccProfile>
	{
		/// <summary>
		/// As a DataMember, Reference is serialized with the profile's other data.
		/// </summary>
		[DataMember]
		public IccProfileReference Reference { get; set;}


		public override string ToString()
		{
			string _tentativeResult;

			switch(this.Reference)
			{
				// Each of the two known references gets its own resource format filled with the
				// file name only, without the directory; any other value falls back to the base
				// text.
				case IccProfileReference.BasedOnLinearRawReference:
					_tentativeResult = string.Format (Solvanex.Correction.ColorRendering.Properties.Resources.ICCFileRawLinearFmt, Path.GetFileName (FilePath));
					break;
				case IccProfileReference.BasedOnLandeZaRealisticReference:
					_tentativeResult = string.Format (Solvanex.Correction.ColorRendering.Properties.Resources.ICCFileRealisticFmt, Path.GetFileName (FilePath));
					break;
				default:
					_tentativeResult = base.ToString();
					break;
			}

			return _tentativeResult;
		}


		#region IEquatable implementation
		public override bool Equals(IccProfile other)
		{
			// The base comparison runs first, and the type check keeps the cast below from giving
			// null.
			if(!base.Equals(other))
				return false;
			if(!(other is ColorRenderingIccProfile))
				return false;

			return this.Reference == (other as ColorRenderingIccProfile).Reference;
		}
		#endregion
	}
}

/*
 * Serializable enum of two ICC profile reference bases with single-bit values.
 */
using System.Runtime.Serialization;

namespace Solvanex.Correction.ColorRendering.ICC
{
	[DataContract]
	public enum IccProfileReference
	{
		[EnumMember] BasedOnLinearRawReference = 1 << 0,
		[EnumMember] BasedOnLandeZaRealisticReference = 1 << 1
	}
}

/*
 * A serializable enumeration of point modes, with explicit values 0 to 3, where Aucun is 0.
 */
using System;
using Solvanex.Correction.Keystoning;

namespace Solvanex.Correction.Keystoning
{
	[Serializable]
	public enum PointsModes
	{
        Aucun = 0,
        QuatrePoints = 1,
        Verticales = 2,
        Horizontales = 3        
	}
}

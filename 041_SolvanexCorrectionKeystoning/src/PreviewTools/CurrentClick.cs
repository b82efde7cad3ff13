/*
 * A serializable enumeration of click states: none, creating, four lines and four handles,
 * numbered 0 to 9.
 */
using System;

namespace Solvanex.Correction.Keystoning.PreviewTools
{
	[Serializable]
	public enum CurrentClick
	{
		NONE = 0,
		CREATING = 1,
		LINE_0 = 2,
		LINE_1 = 3,
		LINE_2 = 4,
		LINE_3 = 5,
		HANDLE_0 = 6,
		HANDLE_1 = 7,
		HANDLE_2 = 8,
		HANDLE_3 = 9
	}
}

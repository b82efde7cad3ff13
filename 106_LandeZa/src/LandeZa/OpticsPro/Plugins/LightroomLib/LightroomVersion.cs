/*
 * Defines the version constants used to key applications and maps a catalog database's version
 * number onto them.
 */
using System;

namespace LandeZa.OpticsPro.Plugins.LightroomLib
{
	public static class LightroomVersion
	{
		public const int Unsupported = 0;
		public const int Unknown = -1;
		public const int LR14 = 1400;
		public const int LR20 = 2000;
		public const int LR30 = 3000;
		public const int Minimum = LR14;
		public const int Maximum = LR30;

		/// <summary>
		/// Inclusive range check: 1400 and 3000 pass, while 0 and -1 fail.
		/// </summary>
		public static Boolean IsSupportedVersion(int i_iVersion)
		{
			return !(i_iVersion > Maximum || i_iVersion < Minimum);
        }

        public static int ReadVersion(ulong i_uiDBVersion)
        {
            switch (i_uiDBVersion)
            {
                case 101011: // 1.4
                    return LR14;
                case 200022: // LR 2.0
                    return LR20;
                case 300025: // LR 3.0
                    return LR30;
            }
            // Any other number yields Unsupported, which IsSupportedVersion rejects.
            return Unsupported;
        }
	}
}

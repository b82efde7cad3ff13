/*
 * Wraps a string as a property key. Equality and hashing use only that string, so separate
 * instances with the same text match as dictionary keys, and strings convert to it implicitly.
 */
using System;

namespace PelveNex.PropertySources
{
	[Serializable()]
	public class PropertyId
	{
		private string _s;

		public PropertyId(string s)
		{
			_s = s;
		}

		public static implicit operator PropertyId(string s)
		{
			return new PropertyId(s);
		}

		public static PropertyId FromString(string source)
		{
			return new PropertyId(source);
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			return _s.Equals(((PropertyId)obj)._s);
		}

		public override int GetHashCode()
		{
			return _s.GetHashCode();
		}

		public override string ToString()
		{
			return _s;
		}
	}
}

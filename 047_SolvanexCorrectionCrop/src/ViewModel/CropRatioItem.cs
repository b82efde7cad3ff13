/*
 * Models an aspect ratio as a whole-number fraction plus a mode, and caches the float value and
 * the display text at construction. FromText turns typed input into a user-defined item. The
 * IsEqualOrInverse and Distance methods treat a ratio and its reciprocal as the same, so landscape
 * and portrait forms match. Equals, by contrast, needs the same mode and a ratio within 1e-6.
 */
using PelveNex.Helpers;
using PelveNex.LocalizationHelpers;
using System;
using System.Globalization;

namespace Solvanex.Correction.Crop.ViewModel
{
	public class CropRatioItem : IEquatable<CropRatioItem>, IComparable<float>
	{
		private const float Epsilon = 0.0001f;
		private readonly long numerator;
		private readonly long denominator;

		/// <summary>
		/// PreserveAspectRatio becomes -1/1 (ratio -1) and other modes become 0/1 (ratio 0). The
		/// mode check runs only after the chained constructor has already finished.
		/// </summary>
		public CropRatioItem(CropRatioMode mode)
			: this(mode, mode == CropRatioMode.PreserveAspectRatio ? -1 : 0, 1)
		{
			if (mode == CropRatioMode.UserDefined || mode == CropRatioMode.BuildIn)
			{
				throw new ArgumentException("UserDefined and BuildIn modes can't be uses with this ctor");
			}
		}


		/// <summary>
		/// A zero denominator throws. A zero or negative numerator is accepted as it stands.
		/// </summary>
		public CropRatioItem(CropRatioMode mode, long numerator, long denominator)
		{
			if (denominator == 0)
			{
				throw new ArgumentException("Denominator can't be zero");
			}

			Mode = mode;
			this.numerator = numerator;
			this.denominator = denominator;

			CropRatio = (float)this.numerator / this.denominator;
			DisplayName = GetDisplayName();
		}

		public CropRatioMode Mode
		{
			get;
			private set;
		}

		public float CropRatio
		{
			get;
			private set;
		}

		public string DisplayName
		{
			get;
			private set;
		}

		/// <summary>
		/// Swaps the two terms and always marks the result UserDefined, so 3/2 gives 2/3. A zero
		/// numerator makes the swapped denominator zero, which throws.
		/// </summary>
		public CropRatioItem Inverse()
		{
			return new CropRatioItem(CropRatioMode.UserDefined, this.denominator, this.numerator);
		}

		/// <summary>
		/// A plain number such as "1.5" is parsed first, clamped to the range and converted.
		/// Otherwise "a/b" with two integers and b not 0 is tried. An in-range "16/9" keeps exactly
		/// 16/9, while an out-of-range fraction is clamped and then converted. The NaN sentinel is
		/// left in place when neither form parses, and the method then returns null.
		/// </summary>
		public static CropRatioItem FromText(string text, float minimum, float maximum)
		{
			var fraction = new Fraction(double.NaN);

			float val;
			if (float.TryParse(text, out val))
			{
				fraction = Fraction.ToFraction(Math.Min(maximum, Math.Max(minimum, val)));
			}
			else
			{
				string[] parts = text.Split('/');
				int num, den;

				if ((parts.Length == 2) && int.TryParse(parts[0], out num) && int.TryParse(parts[1], out den) && (den != 0))
				{
					val = (float)num / den;
					if (val > maximum || val < minimum)
					{
						fraction = Fraction.ToFraction(Math.Min(maximum, Math.Max(minimum, val)));
					}
					else
					{
						fraction = new Fraction(num, den);
					}
				}
			}

			if (!fraction.IsNaN())
			{
				return new CropRatioItem(CropRatioMode.UserDefined, fraction.Numerator, fraction.Denominator);
			}

			return null;
		}
		
		/// <summary>
		/// With a ratio of 1.5, both 1.5 and 0.6667 match within the epsilon.
		/// </summary>
		public bool IsEqualOrInverse(float ratio, float epsilon)
		{
			return (MathHelper.IsEqualTo(CropRatio, ratio, epsilon)) || (MathHelper.IsEqualTo(1 / CropRatio, ratio, epsilon));
		}

		/// <summary>
		/// Matches when the floats agree within the epsilon, or when the terms are identical or
		/// swapped. For example, 4/3 and 3/4 fail the float test but pass the swapped-term test.
		/// </summary>
		public bool IsEqualOrInverse(CropRatioItem other, float epsilon)
		{
			if (other == null)
			{
				return false;
			}

			if (!MathHelper.IsEqualTo(CropRatio, other.CropRatio, epsilon))
			{
				if (this.numerator != other.numerator || this.denominator != other.denominator)
				{
					return this.numerator == other.denominator && this.denominator == other.numerator;
				}
			}

			return true;
		}

		public bool IsEqualOrInverse(CropRatioItem other)
		{
			return IsEqualOrInverse(other, Epsilon);
		}

		public float Distance(CropRatioItem other)
		{
			return Distance(other.CropRatio);
		}

		/// <summary>
		/// Returns the smaller gap to the ratio or to its reciprocal. For a ratio of 2 and other
		/// 0.5, this is min(1.5, 0) = 0.
		/// </summary>
		public float Distance(float other)
		{
			return Math.Min(Math.Abs(other - CropRatio), Math.Abs(other - (1 / CropRatio)));
		}

		/// <summary>
		/// Ignores the inverse and compares the ratio only through CompareTo's 1e-6 tolerance.
		/// </summary>
		public bool Equals(CropRatioItem other)
		{
			return (other != null) && Mode == other.Mode && (CompareTo(other.CropRatio) == 0);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CropRatioItem);
		}

		public override int GetHashCode()
		{
			return new {Mode, CropRatio}.GetHashCode();
		}

		/// <summary>
		/// Returns 0 when the difference is within 1e-6, otherwise the sign of the difference.
		/// </summary>
		public int CompareTo(float other)
		{
			float delta = CropRatio - other;
			return (MathHelper.IsEqualTo(delta, 0.0f, 0.000001f) ? 0 : Math.Sign(delta));
		}

		public override string ToString()
		{
			return DisplayName;
		}

		/// <summary>
		/// Fractions with both terms below 100 show as "16/9". Larger ones show as an
		/// invariant-culture float, so 150/100 becomes "1.5". Any other mode shows its localized
		/// enum description.
		/// </summary>
		private string GetDisplayName()
		{
			if (Mode == CropRatioMode.UserDefined || Mode == CropRatioMode.BuildIn)
			{
				if ((this.numerator < 100) && (this.denominator < 100))
				{
					return string.Format("{0}/{1}", this.numerator, this.denominator);
				}
				return CropRatio.ToString(CultureInfo.InvariantCulture);
			}

            return LocalizedEnumConverter.GetEnumDescription(Mode);
		}
	}
}

using System;
// using LandeZa.Common.ExtensionToolbox; (no part defines it and nothing here uses it)
using System.Text;

namespace PelveNex.PropertySources
{
    /// <summary>
    /// Class to hold the value of a property.
    /// Implements explicit and implicit cast to all numeric types.
    /// Implements Serializable to save hard drive storage or to exchange with Raw Image Processor.
    /// The inner object should be a struct or a class that implements ICloneable. Indeed, cloning the value avoid sharing the same object between PropertySource instances. It also garantee that a property only keeps data, while the action that applies this data is contain in the action manager.
    /// </summary>
    /// <example>
    /// **Example :**
    /// 
    ///     // implicit conversion to PropertyValue
    ///     PropertyValue v = "A string converted in PropertyValue";
    ///     
    ///     // explicit conversion from PropertyValue to string
    ///     string s = (string)v;
    /// 
    /// 
    /// .. sourcecode:: none
    /// 
    ///     **C++\CLI usage :**
    ///     PropertyValue^ v = "A string converted in PropertyValue";
    ///     String% s = safe_cast&lt;String^>(v);
    ///
    /// </example>
    [Serializable()]
    public class PropertyValue : IComparable
    {
        #region Members

        /// <summary>
        /// Holds null, a scalar, or an array whose first element is IComparable. The constructor
        /// enforces this, and the Equals, CompareTo and ToString methods all rely on it.
        /// </summary>
        private object _inner;

        #endregion Members

        #region Constructors

        /// <summary>
        /// The empty property value doesn't contains any value.
        /// </summary>
        public static readonly PropertyValue Remove = new PropertyValue(null);

        /// <summary>
        /// The empty property value doesn't contains any value.
        /// </summary>
        public static readonly PropertyValue Empty = new PropertyValue(null);

        /// <summary>
        /// Flag to check if a property is undetermined.
        /// </summary>
        public static readonly PropertyValue Undetermined = new PropertyValue(null);

        /// <summary>
        /// Init a PropertyValue without value.
        /// </summary>
        public PropertyValue() {}       
        
        /// <summary>
        /// Init a property value with the specified object.
        /// The inner object should be an IComparable struct or an IComparable class with a Clone() method.
        /// </summary>
        /// <param name="obj">Object stored in the PropertyValue</param>
        /// <exception cref="System.InvalidCastException">The object doesn't implement IComparable</exception>
        public PropertyValue(object obj)
        {
            // When the value is itself a PropertyValue, its inner object is taken instead.
            // Wrapping never nests, so casts and comparisons always see the raw value.
            if (obj != null && obj is PropertyValue)
            {
                obj = ((PropertyValue) obj).ToObject();
            }
            if (obj != null)
            {
                // Cloneable values, arrays and strings included, are run through Clone before
                // storing. Arrays are therefore copied, so a caller that later mutates its own
                // array does not change this value.
                ICloneable valueAsCloneable = obj as ICloneable;
                if (valueAsCloneable != null)
                    obj = valueAsCloneable.Clone();
                object test = obj;

                // An array is validated through its first element only. An empty array throws at
                // GetValue(0) instead of being accepted.
                if (test.GetType().IsArray)
                    test = ((Array)obj).GetValue(0);

                // Only the type is checked here. A value such as 3 stored as int stays an int and
                // is converted only when it is read back or compared.
                if (!(test is IComparable))
                {
                    throw new InvalidCastException("The inner object of a PropertyValue instance must implement IComparable");
                }
            }
            // A null object leaves the value empty. Remove, Empty and Undetermined are all built
            // this way, so their contents are identical and only reference identity tells them
            // apart.
            _inner = obj;
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Converts the property value to the origianl object.
        /// </summary>
        /// <returns>
        /// The object stored in the PropertyValue.
        /// </returns>
        public object ToObject() {
            // This returns the stored reference itself, not a copy. Array casts clone on the way
            // out, but callers of ToObject receive the shared instance.
            return _inner;
        }

        #endregion Public methods

        #region Overloading operator

        #region cast from object to PropertyValue

        /// <summary>
        /// Convert an Enum to a PropertyValue.
        /// </summary>
        /// <param name="obj">Enum object to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(Enum obj)
        {
            return new PropertyValue(obj);
        }
        
        /// <summary>
        /// Convert a boolean to a PropertyValue.
        /// </summary>
        /// <param name="obj">Boolean value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(bool obj) {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a boolean array to a PropertyValue.
        /// </summary>
        /// <param name="obj">Boolean array value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(bool[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a char to a PropertyValue.
        /// </summary>
        /// <param name="obj">Char value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(char obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a char array to a PropertyValue.
        /// </summary>
        /// <param name="obj">Char array value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(char[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a byte to a PropertyValue.
        /// </summary>
        /// <param name="obj">Byte value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(byte obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a byte array to a PropertyValue.
        /// </summary>
        /// <param name="obj">Byte array value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(byte[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a signed byte to a PropertyValue.
        /// </summary>
        /// <param name="obj">Signed byte value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(sbyte obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a signed byte array to a PropertyValue.
        /// </summary>
        /// <param name="obj">Signed byte array value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(sbyte[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a unsigned integer 16 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Unsigned integer 16 bits value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(ushort obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a unsigned integer 16 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Unsigned integer 16 bits array value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(ushort[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a signed integer 16 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Signed integer 16 bits value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(short obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a signed integer 16 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Signed integer 16 bits array value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(short[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a unsigned integer 32 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Unsigned integer 32 bits value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(uint obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a unsigned integer 32 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Unsigned integer 32 bits array value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(uint[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a Integer 32 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Integer value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(int obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a Integer 32 bits array to a PropertyValue.
        /// </summary>
        /// <param name="obj">Integer array value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(int[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a unsigned integer 64 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Unsigned integer 64 bits value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(ulong obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a unsigned integer 64 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Unsigned integer 64 bits array value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(ulong[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a signed integer 64 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Signed integer 64 bits value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(long obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a signed integer 64 bits to a PropertyValue.
        /// </summary>
        /// <param name="obj">Signed integer 64 bits value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(long[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a unsigned rational to a PropertyValue.
        /// </summary>
        /// <param name="obj">Rational value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(UnsignedRational obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a vector of unsigned rational to a PropertyValue.
        /// </summary>
        /// <param name="obj">Vector of rational value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(UnsignedRational[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a signed rational to a PropertyValue.
        /// </summary>
        /// <param name="obj">Rational value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(SignedRational obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a vector of signed rational to a PropertyValue.
        /// </summary>
        /// <param name="obj">Vector of rational value to store.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(SignedRational[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a float value to a PropertyValue.
        /// </summary>
        /// <param name="obj">float value to convert.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(float obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a vector of float value to a PropertyValue.
        /// </summary>
        /// <param name="obj">Vector of float value to convert.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(float[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a double value to a PropertyValue.
        /// </summary>
        /// <param name="obj">double value to convert.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(double obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a vector of double value to a PropertyValue.
        /// </summary>
        /// <param name="obj">Vector of double value to convert.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(double[] obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a string value to a PropertyValue.
        /// </summary>
        /// <param name="obj">string value to convert.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(string obj)
        {
            return new PropertyValue(obj);
        }

        /// <summary>
        /// Convert a vector of string value to a PropertyValue.
        /// </summary>
        /// <param name="obj">Vector of string value to convert.</param>
        /// <returns>The PropertyValue instance.</returns>
        public static implicit operator PropertyValue(string[] obj)
        {
            return new PropertyValue(obj);
        }

        #endregion cast from object to PropertyValue
        #region cast from PropertyValue to object

        /// <summary>
        /// Convert PropertyValue to an Enum.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The Enum.</returns>
        public static explicit operator Enum(PropertyValue v)
        {
            // This is a direct unboxing cast. An inner value that is not an Enum, null excepted,
            // throws InvalidCastException.
            return (Enum)v._inner;
        }

        /// <summary>
        /// Convert the PropertyValue to a boolean.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The boolean.</returns>
        public static explicit operator bool(PropertyValue v)
        {
            // Convert.ToBoolean accepts any IConvertible, so a stored 0 reads back as false and a
            // stored 1 as true. A null inner value yields false.
            return Convert.ToBoolean(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a boolean array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The boolean array.</returns>
        public static explicit operator bool[](PropertyValue v)
        {
            // The array casts return a clone, so a caller can modify the result without touching
            // the stored array. A null inner value, or an array of another element type, throws
            // here.
            return (bool[])((bool[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a char.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The char.</returns>
        public static explicit operator char(PropertyValue v)
        {
            return Convert.ToChar(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a char array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The char array.</returns>
        public static explicit operator char[](PropertyValue v)
        {
            return (char[])((char[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a byte.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The byte.</returns>
        public static explicit operator byte(PropertyValue v)
        {
            return Convert.ToByte(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a byte array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The byte array.</returns>
        public static explicit operator byte[](PropertyValue v)
        {
            return (byte[])((byte[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a signed byte.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The signed byte.</returns>
        public static explicit operator sbyte(PropertyValue v)
        {
            // Like the other scalar casts, this goes through Convert, so a stored int 5 reads back
            // as 5.
            return Convert.ToSByte(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a signed byte.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The signed byte.</returns>
        public static explicit operator sbyte[](PropertyValue v)
        {
            return (sbyte[])((sbyte[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to an unsigned integer 16 bits.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The unsigned integer 16 bits.</returns>
        public static explicit operator ushort(PropertyValue v)
        {
            // Convert.ToUInt16 range-checks the value, so a stored -1 or 70000 throws
            // OverflowException instead of wrapping around.
            return Convert.ToUInt16(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to an unsigned integer 16 bits array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The unsigned integer 16 bits array.</returns>
        public static explicit operator ushort[](PropertyValue v)
        {
            return (ushort[])((ushort[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to an signed integer 16 bits.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The signed integer 16 bits.</returns>
        public static explicit operator short(PropertyValue v)
        {
            return Convert.ToInt16(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a signed integer 16 bits array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The signed integer 16 bits array.</returns>
        public static explicit operator short[](PropertyValue v)
        {
            return (short[])((short[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to an unsigned integer 32 bits.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The unsigned integer 32 bits.</returns>
        public static explicit operator uint(PropertyValue v)
        {
            return Convert.ToUInt32(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to an unsigned integer 32 bits array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The unsigned integer 32 bits array.</returns>
        public static explicit operator uint[](PropertyValue v)
        {
            return (uint[])((uint[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a signed integer 32 bits.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The signed integer 32 bits.</returns>
        public static explicit operator int(PropertyValue v)
        {
            // A stored string such as "42" also converts, because Convert parses strings using the
            // current culture.
            return Convert.ToInt32(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a signed integer 32 bits array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The signed integer 32 bits array.</returns>
        public static explicit operator int[](PropertyValue v)
        {
            return (int[])((int[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to an unsigned integer 64 bits.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The unsigned integer 64 bits.</returns>
        public static explicit operator ulong(PropertyValue v)
        {
            return Convert.ToUInt64(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to an unsigned integer 64 bits array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The unsigned integer 64 bits array.</returns>
        public static explicit operator ulong[](PropertyValue v)
        {
            return (ulong[])((ulong[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a signed integer 64 bits.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The signed integer 64 bits.</returns>
        public static explicit operator long(PropertyValue v)
        {
            return Convert.ToInt64(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a signed integer 64 bits array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The signed integer 64 bits array.</returns>
        public static explicit operator long[](PropertyValue v)
        {
            return (long[])((long[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a rational.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The rational.</returns>
        public static explicit operator UnsignedRational(PropertyValue v)
        {
            // Convert.ChangeType works only when the stored value is already an UnsignedRational,
            // or when it implements IConvertible toward that type. Otherwise it throws
            // InvalidCastException.
            return (UnsignedRational)Convert.ChangeType(v._inner, typeof(UnsignedRational));
        }

        /// <summary>
        /// Convert the PropertyValue to a rational array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The rational array.</returns>
        public static explicit operator UnsignedRational[](PropertyValue v)
        {
            // This array cast alone tolerates a null inner value and returns null. The other array
            // casts throw NullReferenceException in that case.
            UnsignedRational[] values = (UnsignedRational[])v._inner;
            if (values == null)
                return null;
            return (UnsignedRational[])values.Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a rational.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The rational.</returns>
        public static explicit operator SignedRational(PropertyValue v)
        {
            return (SignedRational)Convert.ChangeType(v._inner, typeof(SignedRational));
        }

        /// <summary>
        /// Convert the PropertyValue to a rational array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The rational array.</returns>
        public static explicit operator SignedRational[](PropertyValue v)
        {
            return (SignedRational[])((SignedRational[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a single precision float.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The single precision float.</returns>
        public static explicit operator float(PropertyValue v)
        {
            return Convert.ToSingle(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a single precision float array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The single precision float array.</returns>
        public static explicit operator float[](PropertyValue v)
        {
            // A scalar value is widened into a one-element array, so a stored 2.5f reads back as
            // new[] { 2.5f }. A null inner value throws here.
            if (!v._inner.GetType().IsArray)
                return new []{Convert.ToSingle(v._inner)};
            return (float[])((float[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a double precision float.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The double precision float.</returns>
        public static explicit operator double(PropertyValue v)
        {
            return Convert.ToDouble(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a double precision float array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The double precision float array.</returns>
        public static explicit operator double[](PropertyValue v)
        {
            // Same rule as for float: a scalar becomes a single-element array, while an existing
            // double[] is cloned.
            if (!v._inner.GetType().IsArray)
                return new []{Convert.ToDouble(v._inner)};
            return (double[])((double[])v._inner).Clone();
        }

        /// <summary>
        /// Convert the PropertyValue to a string.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The string.</returns>
        public static explicit operator string(PropertyValue v)
        {
            // Convert.ToString returns an empty string for a null inner value. It uses
            // culture-sensitive formatting for numbers.
            return Convert.ToString(v._inner);
        }

        /// <summary>
        /// Convert the PropertyValue to a string array.
        /// </summary>
        /// <param name="v">PropertyValue to convert.</param>
        /// <returns>The string array.</returns>
        public static explicit operator string[](PropertyValue v)
        {
            return (string[])((string[])v._inner).Clone();
        }

        #endregion cast from PropertyValue to object

        #endregion Overloading operator

        #region Overloaded original methods

        /// <summary>
        /// Retrieves a hash code for the current PropertyValue.
        /// </summary>
        /// <returns>A hash code for the current PropertyValue.</returns>
        public override int GetHashCode()
        {
            // The hash is based on reference identity, while Equals compares contents. Two equal
            // values can therefore hash differently, and PropertyValue does not behave as a
            // content key in hash-based collections.
            return base.GetHashCode();
        }
        /// <summary>
        /// Determines whether the specified Object is equal to the current PropertyValue.        
        /// Objects are compared as arrays.
        /// </summary>
        /// <param name="obj">The Object to compare with the current PropertyValue.</param>
        /// <returns>true if the specified Object is equal to the current PropertyValue ; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // When both references point to the same object, they are equal, even when both inner
            // values are null.
            if (base.Equals(obj))
                return true;

            //need compare to be commutative
            if (!(obj is PropertyValue))
                return false;

            //get inner object
            var obj1 = ToObject();
            // A null inner value is never equal to another instance. Empty.Equals(Undetermined) is
            // false even though both hold null.
            if (obj1 == null)
                return false;
            var obj2 = ((PropertyValue) obj).ToObject();
            if (obj2 == null)
                return false;

            // Arrays are compared element by element, in enumeration order, with the elements' own
            // Equals. {1,2} equals {1,2}, but an int[] never equals a long[] holding the same
            // numbers, because a boxed int does not equal a boxed long.
            if (obj1.GetType().IsArray)
            {
                if (!obj2.GetType().IsArray)
                    return false;

                var dim1 = ((Array)obj1).GetEnumerator();
                var dim2 = ((Array)obj2).GetEnumerator();

                while (dim1.MoveNext())
                {
                    if (!dim2.MoveNext())
                        return false;
                    if (!dim1.Current.Equals(dim2.Current))
                        return false;
                }
                // When the second array still has elements left over, the lengths differ and the
                // arrays are not equal.
                if (dim2.MoveNext())
                    return false;

                return true;
            }
            else
            {
                return obj1.Equals(obj2);
            }
        }
        /// <summary>
        /// Converts the PropertyValue to its string representation.
        /// </summary>
        /// <returns>The string representation of the PropertyValue, if empty, it returns an empty string.</returns>
        public override string ToString()
        {
            if (_inner == null)
                return string.Empty;
            // An unsigned rational is written as numerator/denominator, for example 3/2. This is
            // done instead of calling the type's own ToString. Signed rationals use their own
            // ToString.
            if (_inner.GetType() == typeof(UnsignedRational))
                return $"{((UnsignedRational)_inner).Numerator}/{((UnsignedRational)_inner).Denominator}";

            if (!(_inner.GetType().IsArray))
                return _inner.ToString();

            StringBuilder sb = new StringBuilder();
            foreach (var val in (Array)_inner)
            {
                if (val.GetType() == typeof(UnsignedRational))
                    sb.AppendFormat(";{0}", $"{((UnsignedRational)val).Numerator}/{((UnsignedRational)val).Denominator}");
                else
                    sb.AppendFormat(";{0}", val.ToString());
            }
            // Every element is written with a leading ';' and the first one is dropped, so {1,2,3}
            // gives "1;2;3". An empty array makes Substring(1) throw.
            return sb.ToString().Substring(1);
        }

        #endregion Overloaded original methods

        /// <summary>
        /// Implements comparable interface.
        /// </summary>
        /// <param name="obj">Object to compare. It can be a PropertyValue or anyother object</param>
        /// <returns>0 if object are equals, 1 or -1 otherwise.</returns>
        public int CompareTo(object obj) {
            // The argument is unwrapped the same way as in the constructor, so a PropertyValue can
            // be compared with either another PropertyValue or a raw value.
            if (obj != null && obj is PropertyValue) {
                obj = ((PropertyValue)obj).ToObject();
            }
            if (obj == null) {
                // When the argument is null, a non-empty value sorts above it and two empty values
                // compare equal.
                return _inner != null ? 1 : 0;
            }
            if (_inner == null) {
                // An empty value sorts below a non-null value, mirroring the case above.
                return -1;
            }

            var atype = _inner.GetType();
            // When one side is an array and the other is a scalar, the result is always 1,
            // whichever side holds the array.
            if (atype.IsArray != obj.GetType().IsArray) {
                return 1;
            }

            if (!atype.IsArray) {
                // The argument is converted to this value's type before comparing. Comparing an
                // int 5 with a long 5 gives 0, while an unconvertible argument throws.
                object tmp = Convert.ChangeType(obj, atype);
                return ((IComparable)_inner).CompareTo(tmp);
            }
            var val = (Array)obj;
            var va = (Array)_inner;
            // Shorter arrays sort first, and element values are only compared when the lengths are
            // equal.
            if (va.Length < val.Length) {
                return -1;
            }
            if (va.Length > val.Length) {
                return 1;
            }
            // The element type is taken from the first element of this array. An empty array on
            // both sides would throw here.
            atype = va.GetValue(0).GetType();
            for (int i = 0; i < va.Length; ++i) {
                object tmp = Convert.ChangeType(val.GetValue(i), atype);
                int c = ((IComparable)va.GetValue(i)).CompareTo(tmp);
                if (c != 0) {
                    return c;
                }
            }
            return 0;
        }
    }
}

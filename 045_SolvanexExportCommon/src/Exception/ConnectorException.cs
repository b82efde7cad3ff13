/*
 * Base for connector errors that carry a typed enum error code. The constructors store the code.
 * Message uses the code's localized description as a format string and inserts the inner
 * exception's message into it.
 */
using System;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Export.Common.Exception
{
    public abstract class ConnectorException<TEnum> : System.Exception where TEnum : struct, IComparable, IFormattable, IConvertible
    {
        #region Fields

        private readonly TEnum errorCode;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// With no inner exception given, a new empty System.Exception is wrapped, so the base
        /// message is that exception's default text.
        /// </summary>
        protected ConnectorException(TEnum errorCode)
            : this(
                errorCode,
                new System.Exception())
        {
        }

        protected ConnectorException(TEnum errorCode, System.Exception innerException)
            : base(innerException.Message, innerException)
        {
            // The generic constraint cannot require an enum, so a non-enum value type is rejected
            // here at construction with ArgumentException.
            if(!typeof(TEnum).IsEnum)
            {
                throw new ArgumentException("TEnum must be a enum type");
            }
            this.errorCode = errorCode;
        }

        #endregion Constructors

        #region Properties

        public TEnum ErrorCode
        {
            get { return this.errorCode; }
        }

        public override string Message
        {
            get { return string.Format(LocalizedEnumConverter.GetEnumDescription((Enum)Convert.ChangeType(this.errorCode, typeof(Enum)), ", "), base.Message); }
        }

        #endregion Properties
    }
}

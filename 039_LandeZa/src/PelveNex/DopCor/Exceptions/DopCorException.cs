using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PelveNex.DopCor.Exceptions
{
  /// <summary>
  /// Base class for exceptions occurs inside DoC program (to be catched)
  /// </summary>
  [Serializable]
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class DopCorException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DopCorException"/> class.
    /// </summary>
    /// <param name="message">message to log</param>
    /// <param name="innerException">inner exception</param>
    public DopCorException(string message, Exception innerException)
      : base(message, innerException)
    {
      //ctor without log, to prevent PostSharp from crashing
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DopCorException"/> class.
    /// </summary>
    /// <param name="info">The info.</param>
    /// <param name="context">The context.</param>
    public DopCorException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}

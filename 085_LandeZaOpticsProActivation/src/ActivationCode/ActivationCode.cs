/*
 * Holds an activation code as five parts of four letters or digits each, checked against a pattern
 * that the static constructor builds once. Parts can be set one at a time through the indexer or
 * filled from one raw string by SetActivationCode, which cuts it into consecutive four-character
 * slices. Code joins the parts with hyphens and returns the string only if the pattern matches it,
 * and IsValid depends on that result. Enumerating yields the five parts in order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace LandeZa.OpticsPro.Activation.ActivationCode
{
  public class ActivationCode : IEnumerable<string>
  {
    public const ushort Parts = 5;
    public const int CharactersPerPart = 4;

    private static readonly string ActivationCodePartRequiredPattern;
    private static readonly Regex ActivationCodeValidator;

    static ActivationCode()
    {
      // One part is four letters or digits; repeating it five times joined by hyphens gives a
      // pattern shaped like ABCD-1234-EFGH-5678-IJKL.
      ActivationCodePartRequiredPattern = "[A-Za-z\\d]{" + 4 + "}";
      ActivationCodeValidator = new Regex(string.Join("-", Enumerable.Repeat(ActivationCodePartRequiredPattern, 5)));
    }

    private readonly string[] parts = new string[5];

    /// <summary>
    /// Every part starts empty, so Code joins to "----", which fails the pattern, and returns null
    /// until parts are filled.
    /// </summary>
    public ActivationCode()
    {
      for (int i = 0; i < parts.Length; i++)
      {
        parts[i] = string.Empty;
      }
    }

    public string Code
    {
      get
      {
        // Returns null rather than a partial code, so callers can test the result for null to
        // check validity.
        string code = string.Join("-", parts);
        if (IsValidCode(code))
        {
          return code;
        }
        return null;
      }
    }

    public bool IsValid
    {
      get
      {
        return Code != null;
      }
    }

    public string this[int index]
    {
      get { return parts[index]; }
      set { parts[index] = value; }
    }

    /// <summary>
    /// Null or empty input leaves the parts unchanged. The input is cut by position only, so any
    /// separator characters in it count toward the four characters of a part.
    /// </summary>
    internal void SetActivationCode(string activationCode)
    {
      if (string.IsNullOrEmpty(activationCode))
      {
        return;
      }

      for (int i = 0; i < 5; i++)
      {
        int startIndex = i * CharactersPerPart;
        if (startIndex > activationCode.Length)
        {
          return;
        }
        // A short final slice is kept as it is. For "ABCD1234EF": part 0 is "ABCD", part 1 is
        // "1234", part 2 starts at 8 and gets the 2 remaining characters "EF", and part 3 starts
        // at 12 > 10, which ends the loop. When startIndex equals the length exactly, this part
        // becomes "" and the loop stops at the next part, so later parts keep their old values.
        int length = activationCode.Length >= startIndex + CharactersPerPart ? CharactersPerPart : activationCode.Length - startIndex;
        string part = activationCode.Substring(startIndex, length);
        this[i] = part;
      }
    }

    private bool IsValidCode(string code)
    {
      return ActivationCodeValidator.IsMatch(code);
    }

    public IEnumerator<string> GetEnumerator()
    {
      return ((IEnumerable<string>)parts).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}

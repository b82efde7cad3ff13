/*
 * A validation attribute that joins two other validation attributes with And or Or. The two
 * attribute types are passed as Type and created through Activator, so each needs a public
 * parameterless constructor or construction throws.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PelveNex.DopCor.CmdLineOptions.ValidationAttributes
{
  internal class CombineAttribute : ValidationAttribute
  {
    private readonly ValidationAttribute firstAttribute;
    private readonly ValidationAttribute secondAttribute;
    private readonly CombineAttributeMode combinationMode;

    public CombineAttribute(Type firstAttributeType, Type secondAttributeType, CombineAttributeMode combinationMode)
    {
      // IsSubclassOf rejects ValidationAttribute itself as well as null and unrelated types,
      // throwing TypeLoadException.
      if (firstAttributeType == null || !firstAttributeType.IsSubclassOf(typeof(ValidationAttribute)))
      {
        throw new TypeLoadException("Invalid firstAttributeType");
      }
      if (secondAttributeType == null || !secondAttributeType.IsSubclassOf(typeof(ValidationAttribute)))
      {
        throw new TypeLoadException("Invalid secondAttributeType");
      }

      firstAttribute = (ValidationAttribute)Activator.CreateInstance(firstAttributeType);
      secondAttribute = (ValidationAttribute)Activator.CreateInstance(secondAttributeType);
      this.combinationMode = combinationMode;
    }

    public enum CombineAttributeMode
    {
      And,
      Or
    }

    public override bool IsValid(object value)
    {
      var first = firstAttribute.IsValid(value);
      // Or stops as soon as the first attribute passes, without running the second. And always
      // runs both.
      if (first && combinationMode == CombineAttributeMode.Or)
      {
        return true;
      }
      var second = secondAttribute.IsValid(value);

      switch (combinationMode)
      {
        case CombineAttributeMode.And:
          return first && second;

        case CombineAttributeMode.Or:
          return first || second;

        default:
          // Reached only by an enum value outside And and Or, for example an integer cast to
          // CombineAttributeMode.
          throw new NotImplementedException();
      }
    }
  }
}

/*
 * Validation attribute that creates two other validation attributes from their types, using
 * parameterless constructors, and joins their results with And or Or.
 */
namespace PelveNex.DopCor.CmdLineOptions.ValidationAttributes
{
	using System;
	using System.ComponentModel.DataAnnotations;

	internal class CombineAttribute : ValidationAttribute
	{
		private readonly ValidationAttribute firstAttribute;
		private readonly ValidationAttribute secondAttribute;
		private readonly CombineAttributeMode combinationMode;

		public CombineAttribute(Type firstAttributeType, Type secondAttributeType, CombineAttributeMode combinationMode)
		{
			// IsSubclassOf rejects null, unrelated types and ValidationAttribute itself. A type
			// without a public parameterless constructor still fails later, in
			// Activator.CreateInstance.
			if (firstAttributeType == null || !firstAttributeType.IsSubclassOf(typeof(ValidationAttribute)))
			{
				throw new TypeLoadException("Invalid firstAttributeType");
			}

			if (secondAttributeType == null || !secondAttributeType.IsSubclassOf(typeof(ValidationAttribute)))
			{
				throw new TypeLoadException("Invalid secondAttributeType");
			}

			this.firstAttribute = (ValidationAttribute)Activator.CreateInstance(firstAttributeType);
			this.secondAttribute = (ValidationAttribute)Activator.CreateInstance(secondAttributeType);
			this.combinationMode = combinationMode;
		}

		public enum CombineAttributeMode
		{
			And,
			Or,
		}

		public override bool IsValid(object value)
		{
			bool firstValidation = this.firstAttribute.IsValid(value);
			// In And mode a failed first check returns at once and the second attribute never
			// runs. In Or mode both always run, even after the first succeeds.
			if (!firstValidation && this.combinationMode == CombineAttributeMode.And)
			{
				return false;
			}

			bool secondValidation = this.secondAttribute.IsValid(value);

			switch (this.combinationMode)
			{
				case CombineAttributeMode.And:
					return firstValidation && secondValidation;

				case CombineAttributeMode.Or:
					return firstValidation || secondValidation;

				default:
					// This is reached only by an enum value other than And or Or, such as a cast
					// integer.
					throw new NotImplementedException();
			}
		}
	}
}

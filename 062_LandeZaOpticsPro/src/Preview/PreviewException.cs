/*
 * An exception whose message is worked out only when read: a stored reason becomes its localized
 * enum description, and otherwise a localized message for the input item is looked up once and
 * cached in the field.
 */
using System;
using LandeZa.OpticsPro.Helper;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.Preview
{
	public class PreviewException : Exception
	{
		#region Attributes

		private readonly IDopInputItem inputItem;
		private string              message;

		private CannotProcessReason? cannotProcessReason;

		#endregion

		#region Constructor

		public PreviewException(IDopInputItem item)
		{
			message = string.Empty;
			inputItem = item;
		}

		public PreviewException(CannotProcessReason reason)
		{
			cannotProcessReason = reason;
		}

		#endregion

		#region Properties

		public override String Message
		{
			get
			{
				// The reason wins when set; the item constructor never sets it, so the item lookup
				// below serves only that constructor.
				if (cannotProcessReason.HasValue)
				{
					return LocalizedEnumConverter.GetEnumDescription(cannotProcessReason.Value, ", ");
				}

				if (string.IsNullOrEmpty(message))
				{
					message = CannotProcessReasonHelper.Instance.GetLocalizedMessage(inputItem);
				}

				return message;
			}
		}

		#endregion
	}
}

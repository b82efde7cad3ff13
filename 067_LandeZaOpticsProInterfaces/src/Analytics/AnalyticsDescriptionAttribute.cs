/*
 * Attaches an analytics label to enum members and reads it back: GetDescription finds the member
 * named by the value through reflection and returns its label, or the member name when no label is
 * attached.
 */
using System;
namespace LandeZa.OpticsPro.Interfaces.Analytics
{
    [Serializable]
    public class AnalyticsDescriptionAttribute : Attribute
    {
        public AnalyticsDescriptionAttribute(string description)
        {
            // A null description is rejected here, so Description is never null once constructed.
            if (description == null)
                throw new ArgumentNullException("description");
            
            Description = description;
        }

        public string Description { get; private set; }

        public static string GetDescription(Enum value)
        {
            object[] attributes = value.GetType().GetMember(value.ToString())[0].GetCustomAttributes(typeof(AnalyticsDescriptionAttribute), false);

            // For example, ExifExposureProgram.AperturePriority yields "Aperture Priority", while
            // a member without the attribute yields its own identifier.
            if (attributes.Length > 0)
                return ((AnalyticsDescriptionAttribute)attributes[0]).Description;
            else
                return value.ToString();
        }
    }
}

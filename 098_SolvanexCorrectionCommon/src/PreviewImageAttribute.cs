/*
 * Reads the PreviewImageAttribute on an enum member and loads the image it names from a root
 * folder. It returns null and logs when the attribute is missing, its path is empty, or the image
 * cannot be created.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace Solvanex.Correction.Common
{
    /// <summary>
    /// Make it easy to link an enum member to an image preview.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class PreviewImageAttribute : Attribute
    {
        readonly string relativePath;

        public PreviewImageAttribute(string relativePath)
        {
            this.relativePath = relativePath;
        }
        
        public static ImageSource GetPreview<TEnum>(TEnum value, string rootPath) where TEnum:struct 
        {
            // The member is looked up by the value's name, so a value with no single matching
            // member, such as an undefined number or combined flags, makes Single throw.
            var attributes = (PreviewImageAttribute)typeof (TEnum).GetMember(value.ToString()).Single().GetCustomAttributes(typeof (PreviewImageAttribute), false).SingleOrDefault();

            if (attributes != null && !string.IsNullOrEmpty(attributes.relativePath))
            {
                // Combining rootPath "D:\Previews" with "Blur.png" gives "D:\Previews\Blur.png".
                // The Uri is built outside the try, so a path that cannot form an absolute Uri
                // throws to the caller and is not logged.
                var fullPath = new Uri(Path.Combine(rootPath, attributes.relativePath));
                try
                {
                    return new BitmapImage(fullPath);
                }
                catch (Exception ex)
                {
                    Log.Helper.Addins().Log(LogLevel.Error, ex, "Cannot create a preview for the image.");
                    /* Don't care if the image is not there. Annoying, but not really harmful */
                    return null;
                }
            }
            else
            {
                Log.Helper.Addins().Log(LogLevel.Warning, "PreviewImageAttribute is not found or relative path is not specified for {0}.", value);
                return null;
            }
        }
    }
}

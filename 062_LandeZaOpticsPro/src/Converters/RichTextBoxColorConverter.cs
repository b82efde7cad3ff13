/*
 * Recolours an RTF string to the single colour given as the binding parameter in HTML form. It
 * replaces the colour table with a one-entry table, or inserts one, and then points every
 * foreground reference at that entry. Any failure, such as an unreadable colour, returns the text
 * unchanged.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Converters
{
    public class RichTextBoxColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string rtfText = value as string;
            if (!String.IsNullOrEmpty(rtfText))
            {
                try
                {
                    Color color = ColorTranslator.FromHtml(parameter as string);
                    // For #FF0000 this builds {\colortbl\red255\green0\blue0;}, whose only entry
                    // is index 0.
                    string newColorTable = String.Format(@"{{\colortbl\red{0}\green{1}\blue{2};}}",
                        color.R,
                        color.G,
                        color.B);

                    // The lazy pattern spans from a colour table to the first ";}" after it,
                    // which closes that table.
                    rtfText = Regex.Replace(rtfText, @"\{\\colortbl.*?;\}", newColorTable);

                    // With no table to replace, one goes before the first }\loch, but only if that
                    // occurs after position 0.
                    if (rtfText.IndexOf(@"{\colortbl") == -1)
                    {
                        int index = rtfText.IndexOf(@"}\loch");
                        if (index > 0) rtfText = rtfText.Insert(index, newColorTable);
                    }

                    // Every \cfN becomes \cf0, the single new entry; \clcbpat2 names an index the
                    // new table lacks, so it is removed.
                    rtfText = Regex.Replace(rtfText, @"\\cf[0-9]+", @"\cf0");
                    rtfText = rtfText.Replace(@"\clcbpat2", @"");

                    return rtfText;
                }
                catch
                {
                    return value;
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

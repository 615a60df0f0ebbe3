/*
 * Reads the DescriptionAttribute text of an enum value through reflection, falling back to a
 * caller-supplied default when the member has none.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace SyreRa.Core.Entities.Extensions
{
    public static class DateFormatEnumExtensions
    {
        public static string GetEnumDescription(this Enum value, string defaultString = "")
        {
            // A field is found only when the value names one defined member; otherwise fi is null
            // and the next line throws.
            var fi = value.GetType().GetField(value.ToString());

            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                return attributes[0].Description;
            }

            return defaultString;
        }
    }
}

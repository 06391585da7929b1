/*
 * Turns an enum value into the text of its DescriptionAttribute, falling back to the value's own
 * ToString text.
 */
using System.ComponentModel;

namespace Utilities.Enums
{
    public static class EnumHelper
    {
        public static string GetEnumDescription(System.Enum value)
        {
            // Get the Description attribute value for the enum value
            var fi = value.GetType().GetField(value.ToString());
            // A combined flags value or an undefined number matches no field, so fi is null and
            // the ToString text is returned.
            var attributes = (DescriptionAttribute[])fi?.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
            {
                DescriptionAttribute attribute = null;
                // When several attributes are present, the last non-null one wins.
                foreach (var item in attributes)
                {
                    if(item != null)
                    {
                        attribute = item;
                    }
                }
                
                if(attribute != null)
                {
                    return attribute.Description;
                }

                return value.ToString();
            }
            else return value.ToString();
        }
    }
}

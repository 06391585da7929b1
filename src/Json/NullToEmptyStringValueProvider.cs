using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace Utilities.Json
{
    /// <summary>
    /// Reads and writes one property; a null string property reads as "" so that it serializes as
    /// empty text.
    /// </summary>
    public class NullToEmptyStringValueProvider : IValueProvider
    {
        private readonly PropertyInfo m_PropertyInfo;

        public NullToEmptyStringValueProvider(PropertyInfo propertyInfo)
        {
            m_PropertyInfo = propertyInfo;
        }

        public object GetValue(object target)
        {
            object value = m_PropertyInfo.GetValue(target);
            if (value == null && m_PropertyInfo.PropertyType == typeof(string))
            {
                return string.Empty;
            }
            return value;
        }

        public void SetValue(object target, object value)
        {
            m_PropertyInfo.SetValue(target, value);
        }
    }
}

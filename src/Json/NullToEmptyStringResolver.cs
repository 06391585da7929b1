/*
 * Replaces Json.NET's property discovery with every public property reflection finds on the type,
 * and gives each one a NullToEmptyStringValueProvider built from its PropertyInfo in place of the
 * default value provider.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Reflection;

namespace Utilities.Json
{
    public class NullToEmptyStringResolver : DefaultContractResolver
    {
        protected override System.Collections.Generic.IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            return type.GetProperties()
                .Select(p =>
                {
                    var jsonProperty = CreateProperty(p, memberSerialization);
                    jsonProperty.ValueProvider = new NullToEmptyStringValueProvider(p);
                    return jsonProperty;
                }).ToList();
        }
    }
}

/*
 * Makes Json.NET treat a property with a non-public setter as writable, so deserialization can set
 * it. SerializationExtensions serializes and deserializes with this resolver.
 */
#region using

using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

#endregion

namespace ES_TestProject
{
    public class CustomContractResolver : DefaultContractResolver
    {
        #region Methods

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            if(!property.Writable)
            {
                //So we can access private setter..
                var propInfo = member as PropertyInfo;

                if(propInfo != null)
                {
                    // GetSetMethod(true) also returns non-public setters, so a property with a
                    // setter of any access becomes writable.
                    var hasPrivateSetter = propInfo.GetSetMethod(true) != null;
                    property.Writable = hasPrivateSetter;
                }
            }

            return property;
        }

        #endregion
    }
}

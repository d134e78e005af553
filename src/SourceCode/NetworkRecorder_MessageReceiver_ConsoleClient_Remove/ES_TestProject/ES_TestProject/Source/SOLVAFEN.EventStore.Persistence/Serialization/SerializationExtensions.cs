using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ES_TestProject
{
    /// <summary>
    /// Serilaization methods on message
    /// </summary>
    public static class SerializationExtensions
    {
        /// <summary>
        /// One shared settings instance, so Serialize and Deserialize always use the same contract
        /// resolver and stay symmetric.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
                                                                  {
                                                                      ContractResolver = new CustomContractResolver()
                                                                  };

        /// <summary>
        /// Serialize message into byte[]
        /// </summary>
        /// <param name="o">Object to be Serialized </param>
        public static byte[] Serialize(dynamic o)
        {
            var objStr = JsonConvert.SerializeObject(o, Settings);
            // Stored payloads are UTF-8 JSON; Deserialize decodes with the same encoding and must
            // keep matching it.
            var result = Encoding.UTF8.GetBytes(objStr);
            return result;
        }

        /// <summary>
        /// Deserialize byte[] into actual type
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="type"></param>
        public static object Deserialize(byte[] bytes, Type type)
        {
            var strData = Encoding.UTF8.GetString(bytes);
            return JsonConvert.DeserializeObject(strData, type, Settings);
        }

        /// <summary>
        /// Deserialize byte[] into actual type
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="typeString">Type to deserialize the string into.</param>
        public static object Deserialize(byte[] bytes, string typeString)
        {
            // typeString must resolve through Type.GetType, which generally needs an
            // assembly-qualified name for types outside the calling assembly and mscorlib.
            return Deserialize(bytes, Type.GetType(typeString));
        }
    }
}

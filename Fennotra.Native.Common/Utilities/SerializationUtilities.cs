/*
 * JSON conversion through Newtonsoft.Json, with strict or lenient handling of unknown properties.
 */
using Fennotra.Native.Common.Interfaces;
using Newtonsoft.Json;

namespace Fennotra.Native.Common.Utilities
{
    public class SerializationUtilities : ISerializationUtilities
    {
        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public T Deserialize<T>(string json, bool ignoreMissingMembers)
        {
            // E.g. {"Error":false,"Extra":1} read as HubResponse loads with Ignore but throws with
            // Error.
            return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings
            {
                MissingMemberHandling = ignoreMissingMembers ? MissingMemberHandling.Ignore : MissingMemberHandling.Error
            });
        }
    }
}

/*
 * Serializes a bool to JSON text, giving true or false.
 */
using Newtonsoft.Json;

namespace System
{
    public static class BooleanExtension
    {
        public static string ToJson(this bool value)
        {
            return JsonConvert.SerializeObject(value);
        }

    }
}

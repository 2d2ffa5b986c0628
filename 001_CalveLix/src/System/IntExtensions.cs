/*
 * Serializes an int to JSON text, so 5 gives 5.
 */
using Newtonsoft.Json;

namespace System
{
    public static class IntExtensions
    {
        public static string ToJson(this int value)
        {
            return JsonConvert.SerializeObject(value);
        }

    }
}

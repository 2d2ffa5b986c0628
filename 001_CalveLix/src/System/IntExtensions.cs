using Newtonsoft.Json;

namespace System
{
    public static class IntExtensions
    {
        public static string ToJson(this int intt)
        {
            return JsonConvert.SerializeObject(intt);
        }

    }
}

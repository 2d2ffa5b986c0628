/*
 * JSON serialization of any object, a null fallback for text, removal of one array element, and
 * matching a value against a list by its string form.
 */
using Newtonsoft.Json;

namespace System
{
    public static class ObjectExtensions
    {
        public static string ConvertToJson(this object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static string ToJson(this object obj)
        {
            return ConvertToJson(obj);
        }

        /// <summary>
        /// A null object comes back as the text null, so it prints as null when formatted into a
        /// string.
        /// </summary>
        public static object DefaultSql(this object obj)
        {
            return obj ?? "null";
        }

        /// <summary>
        /// Unlike ToJson, a null input returns null rather than the text null that JsonConvert
        /// writes.
        /// </summary>
        public static string ConvertObjectToJson<T>(this T obj)
        {
            return obj != null ? JsonConvert.SerializeObject(obj) : null;
        }

        /// <summary>
        /// Needs a non-empty array and 0 &lt;= index &lt; Length; for [a,b,c] with index 1 it
        /// copies a, then c, giving [a,c].
        /// </summary>
        public static T[] RemoveAt<T>(this T[] source, int index)
        {
            var dest = new T[source.Length - 1];
            if (index > 0)
                Array.Copy(source, 0, dest, 0, index);

            if (index < source.Length - 1)
                Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

            return dest;
        }

        /// <summary>
        /// Compares ToString results, so 1.In("1", 2) is true.
        /// </summary>
        public static bool In(this object obj, params object[] objs)
        {
            foreach (var temp in objs)
            {
                if (temp.ToString() == obj.ToString())
                    return true;
            }

            return false;
        }
    }
}

/*
 * String helpers for display truncation, JSON conversion, address joining, RAG names, loading
 * images as base64, token splitting, single-quote escaping, and replacing placeholder tags in URLs
 * and messages with AppSettings values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using CalveLix.Shared;
using CalveLix.Shared.Extensions;
using CalveLix.Shared.Models;
using CalveLix.Shared.Models.Manager;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace System
{
    public static class StringExtensions
    {
        /// <summary>
        /// Cuts text to strLength characters, so "abcdef" with 3 gives "abc"; shorter text comes
        /// back whole, and null gives null because the ?. comparison is false.
        /// </summary>
        public static string GetSubString(this string content, int strLength = 20)
        {
            return content?.Length > strLength ? content.Substring(0, strLength) : content?.Substring(0, content.Length);
        }

        public static string ToJson(this string str)
        {
            return JsonConvert.SerializeObject(str);
        }

        /// <summary>
        /// Null or whitespace JSON gives default(T) without parsing.
        /// </summary>
        public static T ConvertJsonToObject<T>(this string json)
        {
            return !string.IsNullOrWhiteSpace(json) ? JsonConvert.DeserializeObject<T>(json) : default(T);
        }

        /// <summary>
        /// Removes every space character; Trim then strips any other whitespace, such as tabs, at
        /// the ends.
        /// </summary>
        public static string RemoveSpaces(this string str)
        {
            return str.Replace(" ", string.Empty).Trim();
        }

        /// <summary>
        /// Appends the separator and join only when join has text, so ("a", ", ", "b") gives "a, b"
        /// and an empty join leaves original as is.
        /// </summary>
        public static string JoinWithSeperator(this string original, string seperator, string join)
        {
            if (!string.IsNullOrEmpty(join))
                original = $"{original}{seperator}{join}";
            return original;
        }

        public static bool IsNullOrEmpty(this string[] array)
        {
            if (array == null || array.Length == 0)
                return true;
            return false;
        }

        public static bool IsNullOrEmpty(this string str)
        {
            if (str == null || str.Length == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Joins the parts that have text with ", ", also skipping the literal text null; ("A",
        /// null, "B", "null") gives "A, B".
        /// </summary>
        public static string CreateAddressString(string line1, string line2 = null, string city = null, string postcode = null)
        {
            var response = string.Empty;
            if (!IsNullOrEmpty(line1) && line1 != "null")
                response = line1;
            if (!IsNullOrEmpty(line2) && line2 != "null")
                response = response.JoinWithSeperator(", ", line2);
            if (!IsNullOrEmpty(city) && city != "null")
                response = response.JoinWithSeperator(", ", city);
            if (!IsNullOrEmpty(postcode) && postcode != "null")
                response = response.JoinWithSeperator(", ", postcode);
            return response;
        }

        /// <summary>
        /// Wraps the text in brackets and adds ... when it is cut; 25 characters with the default
        /// 20 give "(", 20 characters and "...)", and null gives "()".
        /// </summary>
        public static string GetSubStringAlongBracket(this string content, int strLength = 20)
        {
            return content?.Length > strLength ? "(" + content.Substring(0, strLength) + "...)" : "(" + content?.Substring(0, content.Length) + ")";
        }

        /// <summary>
        /// Cuts as GetSubString does, adding ... only when the text was longer than strLength.
        /// </summary>
        public static string GetSubStringAlongDot(this string content, int strLength = 20)
        {
            return content?.Length > strLength ? content.Substring(0, strLength) + "..." : content?.Substring(0, content.Length);
        }

        /// <summary>
        /// Removes every occurrence of null, even inside words, so "null, B" becomes ", B".
        /// </summary>
        public static string SetNullAsStringEmpty(this string content)
        {
            return content.Replace("null", string.Empty);
        }

        /// <summary>
        /// Values other than the four named cases give null.
        /// </summary>
        public static string GetRAGText(RAG rag)
        {
            switch (rag)
            {
                case RAG.Red:
                    return "Red";
                case RAG.Green:
                    return "Green";
                case RAG.Amber:
                    return "Amber";
                case RAG.Blue:
                    return "Blue";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null when the file is missing. The thumb path replaces the last four characters,
        /// so photo.jpg maps to photo_thumb.jpg; after resizing, the thumb is read if it exists,
        /// else the original, and the thumb file is then deleted.
        /// </summary>
        public static string ConvertPictureToBase64(this string path)
        {
            if (!File.Exists(path)) return null;

            var thumb_path = path.Substring(0, path.Length - 4) + "_thumb.jpg";

            AppSettings.ImageProcessor.LoadAndResizeBitmap(path);

            var image_bytes = File.Exists(thumb_path) ? File.ReadAllBytes(thumb_path) : File.ReadAllBytes(path);

            if (File.Exists(thumb_path)) File.Delete(thumb_path);

            return Convert.ToBase64String(image_bytes);
        }

        /// <summary>
        /// A null name gives null instead of a path under AppSettings.PicturesPath.
        /// </summary>
        public static string GetImagePath(this string fileName)
        {
            return fileName != null ? System.IO.Path.Combine(AppSettings.PicturesPath, fileName) : null;
        }

        // Splits a string usually based on a delimiter"," and gives an abridged output
        public static List<string> SplitString(this string str, char splitChar = ',')
        {
            // Spaces as well as splitChar end a token, so "a b, c" gives a, b and c.
            var response = new List<string>();
            string sub_string = string.Empty;

            str += " "; //To get at the last comma

            // Tested against one character at a time: a letter, a digit or whitespace passes.
            var alpha_numeric_incl_space = new Regex(@"^[a-zA-Z0-9\s]*$");

            foreach (var c in str)
            {
                // At a break, trailing characters that fail the test are cut, so "b!" becomes "b",
                // and the token is added even when empty.
                if (c == ' ' || c == splitChar)
                {
                    for (int i = sub_string.Length; i > 0; i--)
                    {
                        if (alpha_numeric_incl_space.IsMatch(sub_string[i - 1].ToString()))
                            break;

                        sub_string = sub_string.Substring(0, i - 1);
                    }

                    response.Add(sub_string);
                    sub_string = string.Empty;
                }
                else if (sub_string == string.Empty)
                {
                    // A token can only start with a character that passes the test, so a leading
                    // "(" is dropped; later characters are kept as they are.
                    if (alpha_numeric_incl_space.IsMatch(c.ToString()))
                        sub_string += c.ToString();
                }
                else
                {
                    sub_string += c.ToString();
                }
            }

            // Drops the empty tokens left by adjacent breaks such as ", ", so "a-b!, c" ends as
            // a-b and c.
            return response.Where(x => !string.IsNullOrEmpty(x)).ToList();
        }

        /// <summary>
        /// Null becomes empty, and each ' is doubled as SQL string literals require, so it's
        /// becomes it''s.
        /// </summary>
        public static string OverrideSingleQuote(this string str)
        {
            str = str ?? string.Empty;
            return str.Replace("'", "''");
        }

        public static string ToUpperFirstLetter(this string source)
        {
            if (string.IsNullOrEmpty(source))
                return source;

            // convert to char array of the string
            var letters = source.ToCharArray();

            // upper case the first char
            letters[0] = char.ToUpper(letters[0]);

            // return the array made of the new char array
            return new string(letters);
        }

        /// <summary>
        /// Each WebApps placeholder text from GetDescription is swapped for its configured URL,
        /// URL-encoded when isUrlEncode is true; the five replacements run in turn, each on the
        /// result of the one before.
        /// </summary>
        public static string ReplaceUrl(this string url, bool isUrlEncode = false)
        {
            url = url.Replace(WebApps.Api.GetDescription(), isUrlEncode ? HttpUtility.UrlEncode(AppSettings.AppSpecificConfig.ApiUrl) : AppSettings.AppSpecificConfig.ApiUrl);
            url = url.Replace(WebApps.Elearning.GetDescription(), isUrlEncode ? HttpUtility.UrlEncode(AppSettings.AppSpecificConfig.ElearningUrl) : AppSettings.AppSpecificConfig.ElearningUrl);
            url = url.Replace(WebApps.Manager.GetDescription(), isUrlEncode ? HttpUtility.UrlEncode(AppSettings.AppSpecificConfig.ManagerUrl) : AppSettings.AppSpecificConfig.ManagerUrl);
            url = url.Replace(WebApps.FileViewer.GetDescription(), isUrlEncode ? HttpUtility.UrlEncode(AppSettings.AppSpecificConfig.FileViewerUrl) : AppSettings.AppSpecificConfig.FileViewerUrl);
            url = url.Replace(WebApps.Lims.GetDescription(), isUrlEncode ? HttpUtility.UrlEncode(AppSettings.AppSpecificConfig.LIMSUrl) : AppSettings.AppSpecificConfig.LIMSUrl);
            return url;
        }

        /// <summary>
        /// The recipient-name tag always becomes the local user's full name; the notification-id
        /// tag is filled only when a notification is given and otherwise stays in the text.
        /// </summary>
        public static string ReplaceLocalTagValue(this string source, Notification notification = null)
        {
            source = source.Replace(LocalTags.Recipientname.GetDescription(), AppSettings.LocalUser.FullName);

            if (notification != null)
                source = source.Replace(LocalTags.NotificationId.GetDescription(), notification.NotificationId.ToString());

            return source;
        }
    }
}

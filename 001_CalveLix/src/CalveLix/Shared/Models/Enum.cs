/*
 * Defines the shared value sets for content types, date ranges and RAG ratings, plus the delegates
 * that hand back entered text, options, checkboxes and recommendations.
 */
using System.ComponentModel;
using Xamarin.Forms;
using CalveLix.Shared.Models;

namespace CalveLix.Shared.Models
{
    /// <summary>
    /// Numbering starts at 1, so default(MIMEType), which is 0, matches no member.
    /// </summary>
    public enum MIMEType
    {
        Base64 = 1,
        Plain = 2,
        Html = 3,
        Jpeg = 4,
        Png = 5,
        AudioMpeg = 6,
        AudioOgg = 7,
        Audio = 8,
        VideoMp4 = 9,
        Application = 10,
        Json = 11,
        OctetStream = 12,
        /// <summary>
        /// Only members 13 to 22 carry a MIME string in a Description attribute; Png and Image_Png,
        /// like Jpeg and Image_Jpeg, are distinct values and never compare equal.
        /// </summary>
        [Description("application/pdf")]
        Application_Pdf = 13,
        [Description("application/vnd.ms-powerpoint")]
        Application_Powerpoint = 14,
        [Description("application/vnd.openxmlformats-officedocument.presentationml.presentation")]
        Application_Presentation = 15,
        [Description("application/vnd.ms-excel")]
        Application_Excel = 16,
        [Description("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")]
        Application_Spreadsheet = 17,
        [Description("application/vnd.openxmlformats-officedocument.wordprocessingml.document")]
        Application_WordprocessingDocument = 18,
        [Description("application/msword")]
        Application_Msword = 19,
        [Description("image/png")]
        Image_Png = 20,
        [Description("image/jpeg")]
        Image_Jpeg = 21,
        [Description("text/plain")]
        Text_Plain = 22

    }

    public enum Range
    {
        /// <summary>
        /// Today is 0, so an unset Range reads as Today.
        /// </summary>
        Today = 0,
        Yesterday = 1,
        Last7 = 2,
        Last30 = 3,
        ThisMonth = 4,
        LastMonth = 5,
        Other = 6
    }

    /// <summary>
    /// Passes an entered value with its observation ID, RAG result as a string, recommendation and
    /// type ID.
    /// </summary>
    public delegate void getText(string value, int observationID, string RAGResult, string recommendation, int typeID);
    public delegate void getOption(string tag, Option option);
    public delegate void getCheckBox(string tag, string text, string value, string rec, string rag, bool isChecked);

    public enum RAG
    {
        Red = 0,
        Amber = 1,
        Green = 2,
        /// <summary>
        /// Blue (3) extends the scale beyond red, amber and green.
        /// </summary>
        Blue = 3
    }
    public delegate void getRecommendations(Recommendations recommendation);

}

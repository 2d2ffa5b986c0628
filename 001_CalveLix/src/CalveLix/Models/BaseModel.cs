/*
 * Declares explicitly numbered enums for observation input kinds and task progress. Renumbering
 * changes every value already serialized as an integer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CalveLix;

namespace CalveLix.Models
{
    #region Constants

    /// <summary>
    /// Numbering starts at 1, so default(ObservationControl), which is 0, matches no member.
    /// </summary>
    public enum ObservationControl
    {
        ListID = 1,
        MultiSelectID = 2,
        BooleanID = 3,
        TextID = 4,
        IntegerID = 5,
        NumericRangeID = 6,
        DateID = 7,
        DateTimeID = 8,
        TimeID = 9,
        DateRangeID = 10,
        TimeRangeID = 11,
        DateTimeRangeID = 12,
        RadioListID = 13,
    }

    public enum TaskStatus
    {
        NotStarted = 0,
        Process = 1,
        Completed = 2,
        CompletedWithNoAccess = 3,
    }


    #endregion
}

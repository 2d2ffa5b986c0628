/*
 * Classifies script events; negative values mark triggered web page events and ignored ones.
 */
namespace CalveLix.Shared.Models.Manager.JavaScript
{
    public enum JavascriptFunctionalTypes
    {
        WebPageEventTriggered = -2,
        Ignore = -1,
        ScormTrace = 1,
        AlertPopup = 2,
        Report = 3
    }
}

/*
 * Carries the title and message of an alert raised from script.
 */
namespace CalveLix.Shared.Models.Manager.JavaScript
{
    public class ScriptAlertBase
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}

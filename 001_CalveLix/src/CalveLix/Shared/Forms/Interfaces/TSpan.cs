/*
 * Toast length, short or long, passed to INotification.Alert.
 */
namespace CalveLix.Shared.Forms.Interfaces
{
    public enum TSpan
    {
        TShort,
        TLong
    }
}

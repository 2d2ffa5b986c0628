/*
 * Lookup entry pairing a rejection reason ID with its display name.
 */
namespace CalveLix.Shared.Models
{
    public class RejectReason
    {
        public int RejectionReasonID { get; set; }

        public string RejectionReasonName { get; set; }
    }
}

/*
 * App numbers are explicit and start at 2, so default(Apps) matches no member.
 */
namespace CalveLix.Shared.Models
{
    public enum Apps
    {
        Legionella = 2,
        AssetAuditor = 4,
        TaskManager = 5,
        IncidentManager = 6,
        Manager = 7
    }
}

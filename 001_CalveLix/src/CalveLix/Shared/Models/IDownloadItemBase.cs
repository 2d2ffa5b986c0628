/*
 * Contract for a download result: checks for data and tasks, plus the IDs of tasks to remove.
 */
namespace CalveLix.Shared.Models
{
    public interface IDownloadItemBase
    {
        bool HasData();
        bool HasTasks();

        int[] RemoveTasks { get; set; }
    }
}

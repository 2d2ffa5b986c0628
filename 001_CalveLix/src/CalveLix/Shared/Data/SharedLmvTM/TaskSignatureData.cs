/*
 * Saves one task signature, then links it to each given task with a single multi-row insert into
 * Map_Signature_Task.
 */
using CalveLix.Data;
using System.Linq;
using System.Text;

namespace CalveLix.Shared.Data.SharedLmvTM
{
    public static class TaskSignatureData
    {
        public static void InsertSignatureTask(int[] taskids, CalveLix.Shared.Models.SharedLmvTM.TaskSignature signature)
        {
            DataService.ExecuteInsert(signature);
            // Read from the object after ExecuteInsert and used as the SignatureID of every
            // mapping row.
            int lastId = signature.SignatureID;
            // With no task IDs, only the signature is saved, since a VALUES clause with no tuples
            // would not be valid SQL.
            if(taskids.Length > 0)
            {
                StringBuilder insertMapTasks = new StringBuilder("INSERT INTO Map_Signature_Task (SignatureID, TaskID) VALUES");
                foreach (int taskid in taskids)
                {
                    // Each task appends a tuple and a comma; for example, signature 5 with tasks 8
                    // and 9 builds VALUES (5,8), (5,9), and the trailing comma is then cut off.
                    insertMapTasks.Append($" ({lastId},{taskid}),");
                }
                string query = insertMapTasks.ToString();
                query = query.Substring(0, query.Length - 1);
                DataService.ExecuteNonQuery(query);
            }

        }
        }
    }

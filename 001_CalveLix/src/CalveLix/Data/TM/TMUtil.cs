/*
 * Persists and reads the single ApplicationSettings row with ID 1 and lists organisations, all
 * through DataService SQL.
 */
using CalveLix.Models;
using CalveLix.Shared.Models;
using CalveLix.Shared.Models.SharedLmvTM;
using System.Collections.Generic;

namespace CalveLix.Data.TM
{
    public static class TMUtil
    {
        public static void UpdateApplicationSettings(ApplicationSettings settings)
        {

            // Values are formatted straight into the SQL, and a null GroupBy or CurrentOrg is
            // written as 0 through GetValueOrDefault.
            DataService.ExecuteNonQuery(string.Format("UPDATE ApplicationSettings SET Site = {0}, Area = {1}, Building = {2}, GroupBy = {3}, ExpandCollapse = {4}, CompleteTask = {5}, OrderBy = {6}, CurrentOrg = {7} WHERE ID = 1",
                settings.Site, settings.Area, settings.Building, settings.GroupBy.GetValueOrDefault(), settings.ExpandCollapse, settings.CompleteTask, settings.OrderBy, settings.CurrentOrg.GetValueOrDefault()));
        }


        public static ApplicationSettings ApplicationSetting
        {
            get
            {
                // Reads the row afresh from the database on every access, and nothing is cached
                // here.
                return DataService.ReadByPrimaryId<ApplicationSettings>(1);
            }
        }

        public static List<Org> Orgs
        {
            get
            {
                var res = DataService.ExecuteQuery<Org>("SELECT OrgID, CompanyName FROM Org");

                // Returns an empty list rather than null when the query yields nothing.
                return res ?? new List<Org>();
            }
        }
    }
}

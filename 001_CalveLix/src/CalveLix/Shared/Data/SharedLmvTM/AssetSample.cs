/*
 * Reads the analysis document types used for sample entry and records samples taken. It also
 * counts the Asset_Sample rows that match an analysis type, sample date and asset, so a caller can
 * spot a duplicate before inserting.
 */
using CalveLix.Data;
using CalveLix.Shared.Models.SharedLmvTM;

using System;
using System.Collections.Generic;

namespace CalveLix.Shared.Data.SharedLmvTM
{
    public class AssetSample
    {
        public static List<SysDocumentType> AnalysisTypes
        {
            get
            {
                try
                {
                    return DataService.ExecuteQuery<SysDocumentType>("SELECT DocumentTypeID, DocumentTypeName, DocumentCategoryID FROM sys_DocumentType ORDER BY DocumentTypeName");
                }
                catch {
                    // A failing query yields an empty list, so callers see no types instead of an
                    // exception.
                    return new List<SysDocumentType>();
                }
            }
        }

        public static void InsertSamplesTaken(SamplesTaken samples)
           => DataService.ExecuteInsert(samples);

        public static int CheckExistingSampleData(int analysisID, string sampleDate, int assetID)
        {
            try
            {
                var query = $"SELECT COUNT(SampleID) FROM Asset_Sample WHERE AnalysisTypeID = {analysisID} AND DateofSample = '{sampleDate?.Replace("'", "''")}' AND AssetID = {assetID};";

                return DataService.ExecuteScalar<int>(query);

            }
            catch {
                // -1 marks a failed query, which no real count can equal.
                return -1;
            }
           
        }

    }
}

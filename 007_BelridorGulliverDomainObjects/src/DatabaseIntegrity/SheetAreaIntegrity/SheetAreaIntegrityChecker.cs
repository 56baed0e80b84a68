/*
 * Finds floor plans whose area row no longer exists in tblArea, repairs them through two resolvers
 * and folds the resulting actions into at most two issue details. Verify runs two find-then-fix
 * passes in order. The first pass handles missing areas that have no orphaned child areas. The
 * second handles missing areas that child areas still point at. Both orphan queries use the same
 * join and filter, so a nonzero orphan count empties the first pass and a zero count leaves the
 * second query with no rows; only one pass can yield actions in a run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Data.SqlClient;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.SheetAreaIntegrity
{
    /// <summary>
    /// Checks and resolves situations associated with <see cref="GraphicalSheet"/>
    /// where the associated <see cref="Area"/> is missing
    /// </summary>
    [BelridorLogging]
    static partial class SheetAreaIntegrityChecker
    {
        private class LogT { }
        /// <summary>
        /// Returns an empty list when nothing is wrong or when a SqlException stops the checks; a
        /// detail already added by the first pass is kept if the second pass throws. Exceptions
        /// other than SqlException, including any from the resolvers, are not caught here.
        /// </summary>
        public static List<DatabaseIntegrityIssueDetail> Verify()
        {
            List<DatabaseIntegrityIssueDetail> issueList = new List<DatabaseIntegrityIssueDetail>();
            try
            {
                var missingSheetAreaWithoutOrphanedAreasissue = FixMissingSheetAreaWithoutAnyChildAreasIssues(FindMissingSheetAreasWithoutAnyChildAreas());
                if (missingSheetAreaWithoutOrphanedAreasissue != null)
                {
                    issueList.Add(missingSheetAreaWithoutOrphanedAreasissue);
                }
            
                var missingSheetAreaWithOrphanedAreasissue = FixMissingSheetAreaAndOrphanedChildAreasIssues(FindMissingSheetAreasWithOrphanedChildAreas());
                if (missingSheetAreaWithOrphanedAreasissue != null)
                {
                    issueList.Add(missingSheetAreaWithOrphanedAreasissue);
                }
            }
            catch (SqlException sqlException)
            { 
                Log.LogError(sqlException, "Could not successfully verify SheetAreaIntegrity due to sql exception");
            }

            return issueList;
        }

        private static List<MissingSheetAreaWithoutOrphanedAreasIntegrityIssue> FindMissingSheetAreasWithoutAnyChildAreas()
        {
            // Any orphaned child area under any missing sheet area empties this whole pass, so a
            // floor plan whose missing area has no children is only handled in a run where the
            // orphan count is zero.
            if(GetOrphanedAreaCountOfSheetArea() > 0)
            {
                return new List<MissingSheetAreaWithoutOrphanedAreasIntegrityIssue>();
            }
            return GetMissingSheetAreas();
        }

        private static List<MissingSheetAreaWithoutOrphanedAreasIntegrityIssue> GetMissingSheetAreas()
        {
            // The left join keeps every floor plan and leaves AreaID null where tblArea has no row
            // matching AssociatedDomainObjectId, so only floor plans with a missing area come
            // back.
            const string selectMissingSheetsQuery =
            """
            select g.GraphicalObjectId as ReferencingGraphicalFloorPlanId, g.Name as ReferencingFloorplanName, g.AssociatedDomainObjectId as MissingSheetAreaId, a.AreaID as tblArea_AreaId 
            from tblGraphicalFloorPlan g 
            left join tblarea a on a.AreaID = g.AssociatedDomainObjectId 
            where a.AreaID is null
            """;

            using IBelridorDataReader belridorDataReader = IntegrityCheckerUtils.ExecuteQuery(selectMissingSheetsQuery);
            List<MissingSheetAreaWithoutOrphanedAreasIntegrityIssue> integrityIssues = new List<MissingSheetAreaWithoutOrphanedAreasIntegrityIssue>();

            while (belridorDataReader.Read())
            {
                uint missingSheetAreaId = belridorDataReader.GetNotNullUInt32("MissingSheetAreaId");
                var referencingFloorPlanId = belridorDataReader.GetNotNullUInt32("ReferencingGraphicalFloorPlanId");
                var referencingFloorPlanName = belridorDataReader.GetString("ReferencingFloorplanName");

                // One issue per floor plan, so two floor plans pointing at the same missing area
                // give two issues.
                var issue = new MissingSheetAreaWithoutOrphanedAreasIntegrityIssue(missingSheetAreaId, referencingFloorPlanId, referencingFloorPlanName);
                integrityIssues.Add(issue);
            }

            return integrityIssues;
        }        

        /// <summary>
        /// Resolves each issue in turn and keeps one action per issue; an empty input gives null
        /// from GetDatabaseIntegrityIssueDetail, so Verify adds nothing.
        /// </summary>
        private static DatabaseIntegrityIssueDetail? FixMissingSheetAreaWithoutAnyChildAreasIssues(List<MissingSheetAreaWithoutOrphanedAreasIntegrityIssue> issuesWithoutOrphanedAreas)
        {
            List<ISheetAreaIssueActionTaken> actions = new List<ISheetAreaIssueActionTaken>();

            foreach (var issueWithoutOrphanedArea in issuesWithoutOrphanedAreas)
            {
                ISheetAreaIssueActionTaken action = MissingSheetAreaWithoutOrphanAreasResolver.Solve(issueWithoutOrphanedArea);
                actions.Add(action);
            }

            return GetDatabaseIntegrityIssueDetail(actions);
        }

        private static List<MissingSheetAreaWithOrphanedAreasIntegrityIssue> FindMissingSheetAreasWithOrphanedChildAreas()
        {
            // DISTINCT applies to all four selected columns, not only parentid, so the query
            // yields one row per missing area, child hierarchy level and floor plan; orphans at
            // levels 2 and 3 under missing area 42 give two rows and so two issues for area 42.
            const string selectChildAreaCountOfParentWithMissingAreaQuery =
                """
                select distinct(a.parentid) as MissingSheetAreaId, a.HierarchyLevel as OrphanAreaHierarchyLevel, g.GraphicalObjectId as ReferencingGraphicalFloorPlanId, g.Name as ReferencingFloorplanName from tblarea a 
                join tblgraphicalfloorplan g on a.ParentID = g.AssociatedDomainObjectId 
                where a.parentid not in (
                                 select areaid 
                                 from tblarea
                                        )
                """;

            List<MissingSheetAreaWithOrphanedAreasIntegrityIssue> integrityIssues = new List<MissingSheetAreaWithOrphanedAreasIntegrityIssue>();
            // All rows are collected first, so each OrphanAreaIdsFor query runs only after the
            // read loop has finished.
            List<MissingSheetData> missingFloorPlans = new List<MissingSheetData>();
            using IBelridorDataReader belridorDataReader = IntegrityCheckerUtils.ExecuteQuery(selectChildAreaCountOfParentWithMissingAreaQuery);
            while (belridorDataReader.Read())
            {
                uint missingSheetAreaId = belridorDataReader.GetNotNullUInt32("MissingSheetAreaId");
                var referencingFloorPlanId = belridorDataReader.GetNotNullUInt32("ReferencingGraphicalFloorPlanId");
                var referencingFloorPlanName = belridorDataReader.GetString("ReferencingFloorplanName");
                var orphanedAreaHierarchyLevel = belridorDataReader.GetNotNullUInt32("OrphanAreaHierarchyLevel");
                var missingSheetData = new MissingSheetData(
                    missingSheetAreaId, 
                    orphanedAreaHierarchyLevel, 
                    referencingFloorPlanId, 
                    referencingFloorPlanName);
                
                missingFloorPlans.Add(missingSheetData);
            }

            foreach (var missingFloorPlan in missingFloorPlans)
            {
                // Fetches every child of the missing area whatever its hierarchy level, so issues
                // split by level still carry the same full id list.
                IEnumerable<uint> orphanAreaIds = OrphanAreaIdsFor(missingFloorPlan.MissingSheetAreaId);
                var issue = new MissingSheetAreaWithOrphanedAreasIntegrityIssue(
                    missingFloorPlan.MissingSheetAreaId,
                    missingFloorPlan.OrphanedAreaHierarchyLevel,
                    missingFloorPlan.DisconnectedGraphicalFloorplanId, 
                    missingFloorPlan.DisconnectedGraphicalFloorplanName, 
                    orphanAreaIds);

                integrityIssues.Add(issue);
            }

            return integrityIssues;
        }

        private static IList<uint> OrphanAreaIdsFor(uint missingSheetAreaId)
        {
            IList<uint> areaIds = new List<uint>();

            // For missing area 42 the formatted statement is select areaid as OrphanAreaId from
            // tblarea where parentid = 42.
            const string selectOrphanAreaIdQuery = "select areaid as OrphanAreaId from tblarea where parentid = {0}";

            string selectOrphanAreaIdSqlText = String.Format(selectOrphanAreaIdQuery, missingSheetAreaId);

            using (IBelridorDataReader belridorDataReader = IntegrityCheckerUtils.ExecuteQuery(selectOrphanAreaIdSqlText))
            {
                while (belridorDataReader.Read())
                {
                    uint orphanAreaId = belridorDataReader.GetNotNullUInt32("OrphanAreaId");
                    areaIds.Add(orphanAreaId);
                }

                return areaIds;
            }
        }

        private static DatabaseIntegrityIssueDetail? FixMissingSheetAreaAndOrphanedChildAreasIssues(List<MissingSheetAreaWithOrphanedAreasIntegrityIssue> issues)
        {
            List<ISheetAreaIssueActionTaken> actions = new List<ISheetAreaIssueActionTaken>();

            foreach (var issue in issues)
            {
                ISheetAreaIssueActionTaken action = MissingSheetAreaWithOrphanAreasResolver.Solve(issue);
                actions.Add(action);
            }

            return GetDatabaseIntegrityIssueDetail(actions);
        }

        /// <summary>
        /// Turns one pass's actions into a single detail. No actions gives null. If any action is a
        /// NoActionTaken, the result is a NotFixed detail with no objects or message. Otherwise the
        /// result is FixAndNotify with every affected sheet.
        /// </summary>
        private static DatabaseIntegrityIssueDetail? GetDatabaseIntegrityIssueDetail(List<ISheetAreaIssueActionTaken> actionList)
        {
            if(actionList.Count == 0)
            {
                return null;
            }

            // One NoActionTaken marks the whole pass NotFixed, and then none of the actions' log
            // or notification messages are written, even for issues a resolver did repair.
            bool containsNoActionTaken = actionList.Exists(static a => a is NoActionTaken);
            if(!containsNoActionTaken)
            {
                List<DomainObjectBase> problematicDomainObjects = new List<DomainObjectBase>();
                StringBuilder userNoticeMessageBuilder = new StringBuilder();
                foreach (var action in actionList)
                {
                    // Each action's floor plan id is fetched back as a GraphicalSheet; a sheet
                    // named by two actions is added twice.
                    var problematicDomainObject = (GraphicalSheet)GraphicalSheet.Fetch(action.ProblemGraphicalFloorplanId);
                    problematicDomainObjects.Add(problematicDomainObject);

                    Log.LogInformation("{LogMessage}", action.LogMessage);
                    userNoticeMessageBuilder.Append(action.UserNotificationMessage);                    
                    // Every message ends with a newline, so two actions give message one, a
                    // newline, message two, a newline.
                    userNoticeMessageBuilder.Append('\n');

                }
                return new (problematicDomainObjects, DatabaseIntegrityIssueType.MissingSheetAreaButFloorplanPresent, DatabaseIntegrityIssueFixStatus.FixAndNotify, userNoticeMessageBuilder.ToString()); 
            }
            else
            {
                return new (DatabaseIntegrityIssueType.MissingSheetAreaButFloorplanPresent, DatabaseIntegrityIssueFixStatus.NotFixed);    
            }
        }

        private static uint GetOrphanedAreaCountOfSheetArea()
        {
            // Uses the same join and filter as the orphan query in
            // FindMissingSheetAreasWithOrphanedChildAreas but counts rows without DISTINCT, so it
            // is zero exactly when that query returns nothing.
            const string selectOrphanedAreaCountQuery =
                "select count(*) as SheetParentOrphanedAreaCount from tblarea a join tblGraphicalFloorPlan g on a.ParentID = g.AssociatedDomainObjectId where a.ParentID not in (select AreaID from tblArea)";

            using IBelridorDataReader belridorDataReader = IntegrityCheckerUtils.ExecuteQuery(selectOrphanedAreaCountQuery);
            uint orphanedAreaCount = 0;

            // count(*) returns one row, and the loop keeps its value; the default 0 stands only if
            // no row comes back.
            while (belridorDataReader.Read())
            {
                orphanedAreaCount = belridorDataReader.GetNotNullUInt32("SheetParentOrphanedAreaCount");
            }

            return orphanedAreaCount;
        }

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        /// <summary>
        /// Holds one row of the orphan query until that area's child ids are fetched.
        /// </summary>
        private sealed record MissingSheetData(uint MissingSheetAreaId, uint OrphanedAreaHierarchyLevel, uint DisconnectedGraphicalFloorplanId, string DisconnectedGraphicalFloorplanName);
    }
}

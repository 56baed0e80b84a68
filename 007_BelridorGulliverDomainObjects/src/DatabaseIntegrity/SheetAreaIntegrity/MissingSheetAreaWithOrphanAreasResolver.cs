/*
 * Repairs one missing-sheet issue by choosing a floor area two hierarchy levels above the orphaned
 * areas, creating a new sheet area under it, linking the floorplan's graphical sheet to that area
 * and re-parenting the orphaned areas under it. Solve tries two strategies in order. In each,
 * IsApplicable runs a query and stores the chosen floor's id and name. Apply then passes that
 * floor to the shared SolutionHelper.FixIssue and wraps the outcome in a record carrying a log
 * line and a localized user message. Apply depends on the state IsApplicable leaves, so
 * IsApplicable must run first and return true; if no floor qualifies, or anything throws, the
 * result is NotFixed for the floorplan.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Microsoft.Extensions.Logging;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.SheetAreaIntegrity
{
    /// <summary>
    /// Resolves the issue where a floorplan references a sheet area that is missing,
    /// leaving the areas below that sheet without a parent.
    ///
    /// The resolver first tries to restore the sheet under an empty non-leaf floor and
    /// otherwise under the first non-leaf floor ordered by area id. It repairs the issue
    /// and returns an instance of a sheet area issue action taken, which carries the log
    /// message and the user notification message. If neither approach applies, the issue
    /// is reported as not fixed.
    /// </summary>
    [BelridorLogging]
    internal class MissingSheetAreaWithOrphanAreasResolver
    {
        /// <summary>
        /// The empty-floor strategy runs first, so the restored sheet goes under a childless floor
        /// when one exists; only if none exists does the looser second query pick any non-leaf
        /// floor. Each strategy object is built fresh per call, so no chosen floor carries over
        /// between issues.
        /// </summary>
        public static ISheetAreaIssueActionTaken Solve(MissingSheetAreaWithOrphanedAreasIntegrityIssue issue)
        {
            try
            {
                var firstEmptyNonLeafArea = new SolutionUsesEmptyNonLeafArea(issue);
                if (firstEmptyNonLeafArea.IsApplicable())
                    return firstEmptyNonLeafArea.Apply();

                var firstFloorAreaInLimsDb = new SolutionUsesFirstFloorInDatabaseOrderedByAreaId(issue);
                if (firstFloorAreaInLimsDb.IsApplicable())
                    return firstFloorAreaInLimsDb.Apply();

            }
            catch(Exception exception)
            {
                // Exceptions from either query or from the repair itself land here; they are
                // logged with the issue's ToString text and then fall through to the NotFixed
                // result instead of propagating to the caller.
                Log.LogError(exception, "Exception occurred in MissingSheetAreaWithOrphanAreasResolver: {Issue}", issue.ToString());
            }
            // Reached both when neither strategy found a floor and after a caught exception;
            // NotFixed is given only the referencing floorplan's id and name.
            return new NotFixed(issue.ReferencingFloorplanId, issue.ReferencingFloorplanName).Apply();
        }

        /// <summary>
        /// Used only by the catch block in Solve.
        /// </summary>
        private static ILogger<MissingSheetAreaWithOrphanAreasResolver> Log => BelridorLogging<MissingSheetAreaWithOrphanAreasResolver>.Log;

        /// <summary>
        /// First strategy; one instance serves a single IsApplicable-then-Apply sequence for one
        /// issue.
        /// </summary>
        internal class SolutionUsesEmptyNonLeafArea
        {
            private MissingSheetAreaWithOrphanedAreasIntegrityIssue issue;

            public SolutionUsesEmptyNonLeafArea(MissingSheetAreaWithOrphanedAreasIntegrityIssue issue)
            {
                this.issue = issue;
            }

            /// <summary>
            /// Set by Apply and null until then.
            /// </summary>
            public string RestoredSheetAreaName { get; private set; }

            /// <summary>
            /// ParentFloorId and SheetParentFloorName are filled by IsApplicable from the first
            /// query row; they stay 0 and null when it returns false.
            /// </summary>
            public uint ParentFloorId { get; private set; }

            public string SheetParentFloorName { get; private set; }

            public ISheetAreaIssueActionTaken Apply()
            {
                // The sheet name is the chosen floor's name with a fixed prefix, so a floor named
                // Level 3 gives AutoResolver_Level 3. If IsApplicable was not called first, the
                // null floor name concatenates as empty, the name is just AutoResolver_, and
                // FixIssue receives floor id 0.
                this.RestoredSheetAreaName = "AutoResolver_" + this.SheetParentFloorName;
                // The database repair happens before the action record is built, so the record
                // always describes a repair already carried out.
                SolutionHelper.FixIssue(this.issue, this.ParentFloorId, this.RestoredSheetAreaName);
                return GetActionTaken();
            }

            private SetMissingIdToFirstEmptyFloorInDatabaseOrderedByAreaId GetActionTaken()
            {
                return new SetMissingIdToFirstEmptyFloorInDatabaseOrderedByAreaId(
                    this.issue.MissingAreaId,
                    this.RestoredSheetAreaName,
                    this.issue.ReferencingFloorplanId,
                    this.issue.ReferencingFloorplanName,
                    this.ParentFloorId,
                    this.SheetParentFloorName);
            }

            /// <summary>
            /// Returning true both reports that a floor was found and leaves that floor's id and
            /// name in place for Apply.
            /// </summary>
            public bool IsApplicable()
            {
                //Sheets are direct child of Floor areas
                //So we can look for a floor area that has the hierarchy level as the orphan area hierarchy level - 2
                //Position the area in that floor.
                //Here we will be picking the one that has the least area Id (which is the first floor that is not a leaf node and has no children, not necessarily the first floor)
                var orphanAreaHierarchyLevel = this.issue.OrphanedAreaHierarchyLevel - 2u;
                // For orphans at hierarchy level 5 this selects floors at level 3. The NOT IN
                // clause drops any area that appears as some row's ParentID, and ordering by
                // AreaId makes the choice repeatable for the same data.
                using var reader = IntegrityCheckerUtils.ExecuteQuery(
                    $"select areaId as AreaId, Name as FloorName " +
                    $"from tblarea " +
                    $"where HierarchyLevel = {orphanAreaHierarchyLevel} " +
                    $"and " +
                    $"isLeaf = 0 " +
                    $"and " +
                    $"AreaID not in (select ParentID from tblarea) " +
                    $"order by AreaId"
                );
                // Only the first row is used; the using declaration disposes the reader when the
                // method returns on either path.
                if (reader.Read())
                {
                    this.ParentFloorId = reader.GetNotNullUInt32("AreaId");
                    this.SheetParentFloorName = reader.GetString("FloorName");
                    return true;
                }

                return false;
            }
            /// <summary>
            /// Immutable report of the empty-floor repair; the constructor copies the ids and names
            /// and obtains the localized string reader once.
            /// </summary>
            internal sealed record SetMissingIdToFirstEmptyFloorInDatabaseOrderedByAreaId : ISheetAreaIssueActionTaken
            {
                private readonly IBelridorI18NReaderInstance stringManager;
                public uint MissingSheetAreaId { get; init; } 
                public string RestoredSheetName { get; init; }
                public uint ProblemGraphicalFloorplanId { get; init; }
                public string ProblemGraphicalFloorplanName { get; init; }
                public uint ParentFloorId { get; init; }
                public string ParentFloorName { get; init; }
                /// <summary>
                /// Rebuilt on every read; a null sheet or floor name appears as Not found instead
                /// of an empty gap.
                /// </summary>
                public string LogMessage => $"Restored missing sheet area " +
                    $" = {MissingSheetAreaId} with name = {RestoredSheetName ?? "Not found"} under floor with name = {ParentFloorName ?? "Not found"} with id = {ParentFloorId} for floorplan id = {ProblemGraphicalFloorplanId} and name = {ProblemGraphicalFloorplanName}";
                /// <summary>
                /// Formats the SheetHasNoAreasAutoResolve text with the restored sheet name first
                /// and the parent floor name second.
                /// </summary>
                public string UserNotificationMessage => stringManager.GetString(I18NStringKey.SheetHasNoAreasAutoResolve, RestoredSheetName ?? "Not found", ParentFloorName ?? "Not found");

                public SetMissingIdToFirstEmptyFloorInDatabaseOrderedByAreaId
                    (uint MissingSheetAreaId, string RestoredSheetName, uint ProblemGraphicalFloorplanId, string ProblemGraphicalFloorplanName, uint ParentFloorId, string ParentFloorName)
                {
                    this.MissingSheetAreaId = MissingSheetAreaId;
                    this.RestoredSheetName = RestoredSheetName;
                    this.ProblemGraphicalFloorplanId = ProblemGraphicalFloorplanId;
                    this.ProblemGraphicalFloorplanName = ProblemGraphicalFloorplanName;
                    this.ParentFloorId = ParentFloorId;
                    this.ParentFloorName = ParentFloorName;
                    // The string reader instance is obtained here once and reused by every later
                    // read of UserNotificationMessage.
                    this.stringManager = BelridorI18NReader.GetReader().GetInstance();
                }
            }
        }

        /// <summary>
        /// Fallback strategy with the same flow as SolutionUsesEmptyNonLeafArea, but its query
        /// accepts any non-leaf floor at the target level, including one that already has children,
        /// so the restored sheet may sit beside existing ones.
        /// </summary>
        internal class SolutionUsesFirstFloorInDatabaseOrderedByAreaId
        {
            private MissingSheetAreaWithOrphanedAreasIntegrityIssue issue;

            public SolutionUsesFirstFloorInDatabaseOrderedByAreaId(MissingSheetAreaWithOrphanedAreasIntegrityIssue issue)
            {
                this.issue = issue;
            }

            public string RestoredSheetAreaName { get; private set; }

            public uint ParentFloorId { get; private set; }

            public string SheetParentFloorName { get; private set; }

            public ISheetAreaIssueActionTaken Apply()
            {
                this.RestoredSheetAreaName = "AutoResolver_" + this.SheetParentFloorName;
                // Like the first strategy, this needs IsApplicable to have returned true, or
                // FixIssue gets floor id 0 and the name AutoResolver_.
                SolutionHelper.FixIssue(this.issue, this.ParentFloorId, this.RestoredSheetAreaName);
                return GetActionTaken();
            }

            private SetMissingIdToFirstFloorInDatabaseOrderedByAreaId GetActionTaken()
            {
                return new SetMissingIdToFirstFloorInDatabaseOrderedByAreaId(
                    this.issue.MissingAreaId,
                    this.RestoredSheetAreaName,
                    this.issue.ReferencingFloorplanId,
                    this.issue.ReferencingFloorplanName,
                    this.ParentFloorId,
                    this.SheetParentFloorName);
            }

            public bool IsApplicable()
            {
                //Sheets are direct child of Floor areas
                //So we can look for a floor area that has the hierarchy level as the orphan area hierarchy level - 2
                //Position the area in that floor.
                //Here we will be picking the one that has the least area Id (which is the first floor that is not a leaf node)
                var orphanAreaHierarchyLevel = this.issue.OrphanedAreaHierarchyLevel - 2u;
                // Without the NOT IN filter, a floor that already holds children qualifies; if
                // floors 40 and 12 are both non-leaf at level 3, the ordering picks 12.
                using var reader = IntegrityCheckerUtils.ExecuteQuery(
                    $"select areaId as AreaId, Name as FloorName " +
                    $"from tblarea " +
                    $"where HierarchyLevel = {orphanAreaHierarchyLevel} and IsLeaf = 0 " +
                    $"order by AreaId"
                );
                // Only the first, lowest-id row is kept.
                if (reader.Read())
                {
                    this.ParentFloorId = reader.GetNotNullUInt32("AreaId");
                    this.SheetParentFloorName = reader.GetString("FloorName");
                    return true;
                }

                return false;
            }
            /// <summary>
            /// Same fields and messages as the first strategy's record, so its type alone tells
            /// which strategy ran; its log text falls back to Fixed_ for a null sheet name.
            /// </summary>
            internal sealed record SetMissingIdToFirstFloorInDatabaseOrderedByAreaId : ISheetAreaIssueActionTaken
            {
                private readonly IBelridorI18NReaderInstance stringManager;
                public uint MissingSheetAreaId { get; init; } 
                public string RestoredSheetName { get; init; }
                public uint ProblemGraphicalFloorplanId { get; init; }
                public string ProblemGraphicalFloorplanName { get; init; }
                public uint ParentFloorId { get; init; }
                public string ParentFloorName { get; init; }
                public string LogMessage => $"Restored missing sheet area " +
                    $" = {MissingSheetAreaId} with name = {RestoredSheetName ?? "Fixed_"} under floor with name = {ParentFloorName ?? "Not found"} with id = {ParentFloorId} for floorplan id = {ProblemGraphicalFloorplanId} and name = {ProblemGraphicalFloorplanName}";
                public string UserNotificationMessage => stringManager.GetString(I18NStringKey.SheetHasNoAreasAutoResolve, RestoredSheetName ?? "Not found", ParentFloorName ?? "Not found");

                public SetMissingIdToFirstFloorInDatabaseOrderedByAreaId
                    (uint MissingSheetAreaId, string RestoredSheetName, uint ProblemGraphicalFloorplanId, string ProblemGraphicalFloorplanName, uint ParentFloorId, string ParentFloorName)
                {
                    this.MissingSheetAreaId = MissingSheetAreaId;
                    this.RestoredSheetName = RestoredSheetName;
                    this.ProblemGraphicalFloorplanId = ProblemGraphicalFloorplanId;
                    this.ProblemGraphicalFloorplanName = ProblemGraphicalFloorplanName;
                    this.ParentFloorId = ParentFloorId;
                    this.ParentFloorName = ParentFloorName;
                    this.stringManager = BelridorI18NReader.GetReader().GetInstance();
                }
            }
        }

        /// <summary>
        /// Gathers some common code from the two approaches to resolve the issue into one helper for reuse.
        /// </summary>
        internal static class SolutionHelper
        {
            /// <summary>
            /// The new area is created under the floor and named before UpdateReferences uses it as
            /// the link target and the new parent.
            /// </summary>
            public static void FixIssue(MissingSheetAreaWithOrphanedAreasIntegrityIssue issue, uint parentFloorId, string restoredSheetName)
            {
                //Add a new sheet as the child of the floor area
                var newArea = Area.Fetch(parentFloorId).AddNewArea();
                //Use a deterministic pattern to name the sheet.
                newArea.Name = restoredSheetName;
                UpdateReferences(issue, newArea);
            }

            /// <summary>
            /// Links the floorplan's graphical sheet to the new area first, then handles each
            /// orphan id in turn; an empty OrphanedAreaIds still leaves a linked sheet with no
            /// children.
            /// </summary>
            private static void UpdateReferences(MissingSheetAreaWithOrphanedAreasIntegrityIssue issue, Area newArea)
            {
                //Fetch the graphic sheet for which the reference is missing.
                var graphicalSheet = GraphicalSheet.Fetch(issue.ReferencingFloorplanId);
                //Establish the relation by assigning the graphical sheet to the new area.
                newArea.AssignGraphicalObject(graphicalSheet);
                //Fetch each orphaned area by its area Id and make the new area its parent
                //This would establish the hierarchy in the database
                foreach (var orphanedAreaId in issue.OrphanedAreaIds)
                {
                    //To establish a new area as a child of a new parent using set parent
                    var orphanedArea = Area.Fetch(orphanedAreaId);
                    // SetParent takes a lazy reference wrapping the already-loaded new area, and
                    // MoveArea then places the orphan inside it; both steps run for every orphan.
                    orphanedArea.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(newArea));
                    //To move the orphaned areas inside newly built sheet
                    newArea.MoveArea(orphanedArea);
                }
            }
        }

    }
}

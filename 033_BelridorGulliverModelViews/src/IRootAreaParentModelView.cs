/*
 * Root-area contract for the project tree. It owns the collections of areas, links, presets,
 * shared presets, sequences, variables, occupancy groups and integration command sets, and it
 * creates or pastes new items into them. It reports whether ballasts, QSM, daylighting sensors or
 * daylighting areas are in the project. It imports and exports integration command sets through
 * files. It keeps a where-programmed child list that can be cleared, added to and walked as a
 * tree.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides root area specific functionality.  Those ModelViews 
    /// which are appropriate for a root area, implement it.
    /// </summary>
    public interface IRootAreaParentModelView
    {
        void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType);

        LinkModelView AddNewLink(LinkInfo linkInfo);

        /// <summary>
        /// The overload without a name leaves the name to the implementer, while the next one takes
        /// the name to use.
        /// </summary>
        PresetModelView AddNewPreset();

        PresetModelView AddNewPreset(string name);

        TimeClockModelView AddNewTimeClock();

        void ClearWhereProgrammedChildList();

        void Delete();

        string GetFullPath();

        bool IsBallastInProject();

        bool IsQSMInProject();

        bool IsDaylightingSensorProject();

        bool IsDaylightingAreaInProject();
        /// <summary>
        /// Paste methods take a source model view and return the new copy rather than the source.
        /// </summary>
        TimeClockModelView PasteTimeClock(TimeClockModelView source);

        void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType);

        SequenceModelView AddNewSequence();

        IntegrationCommandSetModelView AddNewIntegrationCommandSet();

        IntegrationCommandSetModelViewCollection IntegrationCommandSetModelViewCollection { get; }

        /// <summary>
        /// Filtered to the editable command sets, while the collection above holds all of them.
        /// </summary>
        FilteredCollection<IntegrationCommandSetModelView> EditableIntegrationCommandSetModelViewCollection { get; }

        VariableModelView AddNewVariable();

        SequenceModelView PasteSequence(SequenceModelView source);

        OccupancyGroupModelView AddNewOccupancyGroup();

        OccupancyGroupModelView AddNewOccupancyGroup(string groupName);

        void ExportIntegrationCommandSets(string filePath);

        /// <summary>
        /// Reports the import result as an ImportErrorCodeType, while export has no result value.
        /// </summary>
        ImportErrorCodeType ImportIntegrationCommandSets(string filePath);

        void AddNewStandaloneLinkAndAssignDevices();

        OccupancyGroupModelViewCollection OccupancyGroupModelViewCollection { get; }

        ObservableCollection<AreaModelView> AreaModelViewCollection { get; }

        LinkModelViewCollection LinkModelViewCollection { get; }

        AreaModelView RootAreaModelView { get; }

        SequenceModelViewCollection SequenceModelViewCollection { get; }

        PresetModelViewCollection PresetModelViewCollection { get; }

        VariableModelViewCollection VariableModelViewCollection { get; }

        /// <summary>
        /// Filtered view of the variables that leaves out the vacation mode ones.
        /// </summary>
        FilteredCollection<VariableModelView> VariableModelViewCollectionWithoutVacationMode { get; }

        /// <summary>
        /// Shared presets are exposed apart from PresetModelViewCollection, matching
        /// ISharedSceneParentModelView.
        /// </summary>
        ObservableCollection<PresetModelView> SharedPresetModelViewCollection { get; }
    }
}

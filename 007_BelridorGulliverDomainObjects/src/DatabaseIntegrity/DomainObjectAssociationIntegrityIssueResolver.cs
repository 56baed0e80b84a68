/*
 * Inspects one domain object at a time for broken links and inconsistent data, and repairs it in
 * place where it can. FixAssociationDatabaseIntegrity switches on the object's ObjectType and runs
 * one or more check-and-fix routines in a fixed order. Each routine returns a single
 * DatabaseIntegrityIssueDetail, or null when it finds nothing; the nulls are dropped and the rest
 * collected into one list. Repairs happen as side effects while checking: objects are deleted,
 * renumbered, reconnected or given default programming, and a few routines write straight to
 * database tables through IntegrityCheckerUtils. Each detail carries a fix status (Fixed,
 * FixAndNotify, FixRecommended or NotFixed) and often a localized message from the shared
 * UILanguageReader. A Project object triggers project-wide checks of area groups, sheets and
 * serial numbers instead of per-object ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity.ResolverObjects;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity.SheetAreaIntegrity;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity
{
    [BelridorLogging]
    public static class DomainObjectAssociationIntegrityIssueResolver
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        #region public functions
        /// <summary>
        /// Taken once, when the class is first used, and reused by every routine that builds a
        /// localized issue description.
        /// </summary>
        static readonly IBelridorI18NReaderInstance UILanguageReader = VisualIdManager.GetManager().GetI18NManager();

        /// <summary>
        /// Dispatches on ObjectType, so each object gets only the checks for its kind. Where a case
        /// runs several checks, they run in the order written, and a later check works on the
        /// object as the earlier one left it. Never returns null: an object with no issues, or of a
        /// type with no case, yields an empty list.
        /// </summary>
        public static List<DatabaseIntegrityIssueDetail> FixAssociationDatabaseIntegrity(IDomainObject domainObject)
        {
            List<DatabaseIntegrityIssueDetail> integrityIssuesFound =
                                               new List<DatabaseIntegrityIssueDetail>();

            // Funnels every single-result check into the list and drops the null that a check
            // returns when it finds nothing. The resolver classes for link nodes, presets and
            // processor systems return whole lists, and those are added with AddRange instead.
            Action<DatabaseIntegrityIssueDetail> addIntegrityIssue = (integrityIssue) =>
            {
                if (integrityIssue != null)
                {
                    integrityIssuesFound.Add(integrityIssue);
                }
            };

            // The `as` casts below give null when the runtime type differs; most checks
            // dereference their argument at once, so each case relies on ObjectType matching the
            // object's actual class.
            switch (domainObject.ObjectType)
            {
                case ObjectType.Domain:
                    // A domain gets the security-mode sequence and HyperionInfo repairs, all
                    // inside CheckAndFixForDomain.
                    addIntegrityIssue(CheckAndFixForDomain(domainObject as Domain));
                    break;
                case ObjectType.Zone:
                    addIntegrityIssue(CheckAndFixForZone(domainObject as Zone));
                    break;
                //Areazone of type chromazone will also have objecttype ChromaZone so two cases are added to handle both Chromazone and Areazone of type Chromazone
                case ObjectType.ChromaZone:
                    // Order here: invalid warm-dim curve ids are corrected first, then the zone
                    // may be deleted for having no zonables, then the Xid clash check runs.
                    addIntegrityIssue(GetIntegrityIssueForChromazone(domainObject as ChromaZone));
                    addIntegrityIssue(CheckAndFixForZone(domainObject as Zone));
                    addIntegrityIssue(CheckAndFixDuplicateXidIssue(domainObject as ChromaZone));
                    break;
                case ObjectType.TimeClock:
                    // Both checks run for every time clock: the first only reports a sequence
                    // loop, and the second converts toggle programming under variable programming.
                    addIntegrityIssue(CheckAndFixForTimeclockAndSequences(domainObject as ProjectDomainObjectBase));
                    addIntegrityIssue(CheckAndFixToggleProgrammingUnderTimeClockEventVariableProgramming(domainObject as TimeClock));
                    break;
                case ObjectType.Fixture:
                    // A fixture is deleted when orphaned, or has its HVAC setpoint delta reset.
                    addIntegrityIssue(CheckAndFixForFixture(domainObject as Fixture));
                    break;
                case ObjectType.EnclosureDevice:
                    // Enclosure devices go through one ordered chain; at most one of its repairs
                    // is applied per call.
                    addIntegrityIssue(GetIntegrityIssueForEnclosureDevice(domainObject as EnclosureDevice));
                    break;
                case ObjectType.Processor:
                    // Processors are only reported, never repaired here.
                    addIntegrityIssue(GetIntegrityIssueForProcessor(domainObject as Processor));
                    break;
                case ObjectType.ControlStationDevice:
                    addIntegrityIssue(GetIntegrityIssueForCSD(domainObject as ControlStationDevice));
                    // Runs after GetIntegrityIssueForCSD, so the button groups that check may have
                    // just added or deleted are the ones compared with the model info.
                    addIntegrityIssue(CheckAndFixMismatchedButtonGroupInfoId(domainObject as ControlStationDevice));
                    break;
                case ObjectType.Sensor:
                case ObjectType.EmbeddedSensor:
                case ObjectType.EmbeddedGreenSenseSensor:
                    // All three sensor kinds share one check, which only looks for missing model
                    // info.
                    addIntegrityIssue(GetIntegrityIssueForSensor(domainObject as Sensor));
                    break;
                case ObjectType.ALDSensor:
                    addIntegrityIssue(GetIntegrityIssueForALDSensor(domainObject as ALDSensor));
                    break;
                case ObjectType.ShadeGroup:
                    // A direct cast rather than `as`: a wrong runtime type throws
                    // InvalidCastException here instead of passing null on.
                    addIntegrityIssue(CheckAndFixMissingSceneProgrammingForShadeGroups((ShadeGroup)domainObject));
                    break;
                case ObjectType.AdvancedToggleProgrammingModel:
                    // The generic programming-model check runs first; if it deletes the model,
                    // CheckAndFixForATPM skips it through its IsDeleted guard.
                    addIntegrityIssue(CheckAndFixForProgrammingModel(domainObject as ProgrammingModel));
                    addIntegrityIssue(CheckAndFixForATPM(domainObject as AdvancedToggleProgrammingModel));
                    break;
                case ObjectType.SingleActionProgrammingModel:
                case ObjectType.AdvancedConditionalProgrammingModel:
                case ObjectType.ToggleProgrammingModel:
                case ObjectType.ColorChangeDeltaProgrammingModel:
                case ObjectType.NaturalLightOptimizerComponentProgrammingModel:
                case ObjectType.AdvancedShadeZoneProgrammingModel:
                case ObjectType.NaturalLightOptimizerProgrammingModel:
                case ObjectType.ConditionalStateProgrammingModel:
                    // These kinds get only the generic orphan, deleted-parent, missing-preset and
                    // extra-child checks.
                    addIntegrityIssue(CheckAndFixForProgrammingModel(domainObject as ProgrammingModel));
                    break;
                case ObjectType.PresetAssignment:
                    // Preset assignments go through the ordered choice of repairs in
                    // GetIntegrityIssueForPresetAssignment.
                    addIntegrityIssue(GetIntegrityIssueForPresetAssignment(domainObject as PresetAssignment));
                    break;
                case ObjectType.LinkNode:
                    // Link nodes, presets and processor systems are handled by separate resolver
                    // objects that may report several issues at once; a null list counts as none.
                    var linkNodeResolver = new LinkNodeIntegrityIssueResolver();
                    var linkNodeIntegrityIssueDetails = linkNodeResolver.GetIntegrityIssue(domainObject as LinkNode);
                    if (linkNodeIntegrityIssueDetails != null)
                    {
                        integrityIssuesFound.AddRange(linkNodeIntegrityIssueDetails);
                    }
                    break;
                case ObjectType.Preset:
                    var presetResolver = new PresetIntegrityIssueResolver();
                    var presetIntegrityIssueDetails = presetResolver.GetIntegrityIssue(domainObject as Preset);
                    if (presetIntegrityIssueDetails != null)
                    {
                        integrityIssuesFound.AddRange(presetIntegrityIssueDetails);
                    }
                    break;
                case ObjectType.Area:
                    // Only leaf areas that are not deleted are examined for duplicate modes.
                    addIntegrityIssue(GetIntegrityIssueForArea(domainObject as Area));
                    break;
                case ObjectType.Link:
                    // Duplicate addresses are fixed before the color-association check; a
                    // PegasusLink below gets only the address check.
                    addIntegrityIssue(CheckAndFixDuplicateAddressOnLink(domainObject as Link));
                    addIntegrityIssue(GetIntegrityIssueForGraphicalLinkColorAssociation(domainObject as Link));
                    break;
                case ObjectType.ControlStation:
                    // A control station with no devices is deleted and the user is notified.
                    addIntegrityIssue(DeleteControlStationWithNoDevice(domainObject as ControlStation));
                    break;
                case ObjectType.PegasusLink:
                    addIntegrityIssue(CheckAndFixDuplicateAddressOnLink(domainObject as PegasusLink));
                    break;
                case ObjectType.Scene:
                    // Only scenes flagged IsAreaSceneCorrupted are changed.
                    addIntegrityIssue(CheckAndFixAreaScenePresetAssignments(domainObject as Scene));
                    break;
                case ObjectType.Trigger:
                    addIntegrityIssue(CheckAndFixTrigger(domainObject as Trigger));
                    break;
                case ObjectType.TLinkNode:
                    // Power-supply child links are added before the device check, which deletes a
                    // device-type node that has no device.
                    addIntegrityIssue(CheckAndFixChildPowerSupplyTLinkMissing(domainObject));
                    addIntegrityIssue(CheckAndFixTLinkNodeMissingValidDevice(domainObject));
                    break;
                case ObjectType.ProcessorSystem:
                    var processorSystemResolver = new ProcessorSystemIntegrityIssueResolver();
                    var processorSystemIssues = processorSystemResolver.GetIntegrityIssue(domainObject);
                    if (processorSystemIssues != null)
                    {
                        integrityIssuesFound.AddRange(processorSystemIssues);
                    }
                    break;
                case ObjectType.Condition:
                    // A condition without a parent is deleted.
                    addIntegrityIssue(CheckAndFixForACPMCondition(domainObject as Condition));
                    break;
                case ObjectType.ShadeZone:
                    // A shade zone without a shade group is deleted together with its zonables.
                    addIntegrityIssue(CheckAndFixShadeZone(domainObject as ShadeZone));
                    break;
                case ObjectType.Project:
                    //If below code is used to update Tag then  type ReferenceDbConst.UpdateTagType.Normal should be used otherwise  type ReferenceDbConst.UpdateTagType.Skip
                    //Avoid modifications pf projecttag since that may lead to project getting marked as Dirty and may result save being prompted again on closing the project.
                    addIntegrityIssue(CheckAndFixEmptyAreaGroup());
                    // The three area-group checks each fetch the project again and return early
                    // when it has no area groups; the later two delete every area group once they
                    // find a problem, so after one of them acts the next may find no groups left
                    // and report nothing.
                    addIntegrityIssue(CheckAndFixMissingAreaGroupsAssociations());
                    addIntegrityIssue(CheckAndFixUnmatchedSheetAndAreaGroupPairByName());
                    // Serial numbers are compared across all enclosure devices of the project, not
                    // only this object.
                    addIntegrityIssue(GetIntegrityIssueForDuplicateEnclosureSerialNumbers());
                    // SheetAreaIntegrityChecker.Verify supplies its own sequence of details, and
                    // each one passes through the same null filter.
                    foreach (var integrityIssue in SheetAreaIntegrityChecker.Verify())
                    {
                        addIntegrityIssue(integrityIssue);
                    }
                    break;
                case ObjectType.EventScheduleByDay:
                    // A schedule without a parent is deleted.
                    addIntegrityIssue(CheckAndFixOrphanTimeClockEventScheduleByDay(domainObject as TimeClockEventScheduleByDay));
                    break;
                case ObjectType.NaturalLightOptimizer:
                    // The whole optimizer is deleted when any of its stages lacks presets.
                    addIntegrityIssue(CheckAndFixNaturalLightOptimizer(domainObject as NaturalLightOptimizer));
                    break;
                case ObjectType.Emitter:
                    // An emitter with an integrated controller but no EmitterController is
                    // deleted.
                    addIntegrityIssue(CheckAndFixCorruptedEmitters(domainObject as Emitter));
                    break;
                case ObjectType.SceneController:
                    addIntegrityIssue(CheckAndFixOrphanSceneController(domainObject as SceneController));
                    break;
                case ObjectType.ContactClosureInputSensorConnection:
                    // The repair writes straight to the database tables.
                    addIntegrityIssue(GetIntegrityIssueForSensorconnection(domainObject as ContactClosureInputSensorConnection));
                    break;
                case ObjectType.EngravingStyle:
                    addIntegrityIssue(CheckAndFixOrphanEngravingStyle(domainObject as EngravingStyle));
                    break;
            }
            // Holds the details of every check that reported something, in the order the checks
            // ran.
            return integrityIssuesFound;
        }

        /// <summary>
        /// Gives default preset assignments to every scene of the shade group's scene controller
        /// that has none. Returns null for manual shades, or when every scene already has
        /// assignments; otherwise returns one FixAndNotify detail for the whole group, however many
        /// scenes were filled. If anything throws, the scenes filled so far stay filled and the
        /// detail becomes FixRecommended with a different message.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixMissingSceneProgrammingForShadeGroups(ShadeGroup shadeGroup)
        {
            DatabaseIntegrityIssueDetail result = null;
            var hasMissingSceneProgramming = false;
            try
            {
                if (shadeGroup.ShadeCommunicationType.IsManualShade()) return null; // Scene programming is invalid for monodirectional shades.
                foreach (var childScene in shadeGroup.SceneController.GetChildScenes())
                {
                    // A scene with at least one assignment is left alone.
                    if (childScene.ObservablePresetAssignments.Count > 0) continue;
                    hasMissingSceneProgramming = true;
                    // hasMissingSceneProgramming is set before this call, so even a scene whose
                    // fill throws counts as found.
                    childScene.AddNewPresetAssignmentsWithDefaultValues();
                    Log.LogInformation("Database Integrity | Created new preset assignments with default values | ShadeGroup ID : {ShadeGroupId} | Scene ID: {SceneId}", shadeGroup.Id, childScene.Id);
                }

                if (hasMissingSceneProgramming)
                {
                    // FixAndNotify tells the caller to show this message to the user; the path is
                    // given without the root area and processor system name.
                    result = new DatabaseIntegrityIssueDetail(shadeGroup,
                                                              DatabaseIntegrityIssueType.MissingShadeGroupSceneProgramming,
                                                              DatabaseIntegrityIssueFixStatus.FixAndNotify,
                                                              UILanguageReader.GetString(I18NStringKey.L37564_GAll_S_Txt_ShadeGroupMissingScenePrograming, shadeGroup.Path.FullPathWithoutRootAreaAndProcessorSystemName));
                }
            }
            catch(Exception ex)
            {
                result = new DatabaseIntegrityIssueDetail(shadeGroup, DatabaseIntegrityIssueType.MissingShadeGroupSceneProgramming, DatabaseIntegrityIssueFixStatus.FixRecommended, UILanguageReader.GetString(I18NStringKey.L37568_GAll_S_Txt_DBIntShadeGroupDeleted, shadeGroup.Path.FullPathWithoutRootAreaWithDisplayName));
                // The exception is logged after the fallback detail is built, so the detail is
                // returned even if the message lookup is what failed.
                Log.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Deletes the whole NaturalLightOptimizer when any of its fade fighter programming entries
        /// has a view, privacy or fade fighter stage whose programming model holds no presets. The
        /// detail is built before Delete and carries no localized description. A null nlo returns
        /// null.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixNaturalLightOptimizer(NaturalLightOptimizer nlo)
        {
            DatabaseIntegrityIssueDetail result = null;
            // Any stops at the first failing entry; one empty stage in one entry is enough. Every
            // stage and its ProgrammingModel are read without null checks, so they must exist.
            if (nlo != null && nlo.ObservableNLOFadeFighterProgramming.Any(programming => programming.ViewStage.ProgrammingModel.ObservablePresets.Count == 0
                                                    || programming.PrivacyStage.ProgrammingModel.ObservablePresets.Count == 0
                                                    || programming.FadeFighterStage.ProgrammingModel.ObservablePresets.Count == 0))
            {
                result = new DatabaseIntegrityIssueDetail(nlo, DatabaseIntegrityIssueType.MissingPresetForNLO, DatabaseIntegrityIssueFixStatus.FixAndNotify);
                nlo.Delete();
                // Logged after Delete; the id is still read from the deleted object.
                Log.LogInformation("Database Integrity | Deleted NLO with missing preset | NLO ID: {NloId}", nlo.Id);
            }
            return result;
        }

        /// <summary>
        /// Deletes every area group that has no area associations and reports all of them in one
        /// Fixed detail. Returns null when the project does not support area groups, has none, or
        /// has no empty ones.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixEmptyAreaGroup()
        {
            DatabaseIntegrityIssueDetail result = null;
            // Project.Fetch returns the current project; each project-wide check fetches it again
            // rather than receiving it.
            Project currentProject = Project.Fetch();
            if (!currentProject.IsAreaGroupSuppored || currentProject.ObservableAreaGroups.Count <= 0)
            {
                return result;
            }

            // Materialized with ToList before any deletion, so deleting groups cannot change the
            // set being walked.
            List<AreaGroup> emptyAreaGroupsList = currentProject.ObservableAreaGroups
                                                          .Where(ag => !ag.GetAreaGroupAreaAssociations().Any())
                                                          .ToList();
            try
            {
                if (emptyAreaGroupsList.Count > 0)
                {
                    // Deletes by index over the fixed list; the loop count is taken from that
                    // list, not from the project's collection.
                    for (int emptyAreaGroupIndex = 0; emptyAreaGroupIndex < emptyAreaGroupsList.Count; emptyAreaGroupIndex++)
                    {
                        AreaGroup emptyAreaGroup = emptyAreaGroupsList[emptyAreaGroupIndex];
                        emptyAreaGroup.Delete();
                        Log.LogInformation("Database Integrity | Deleted Empty Area Group | AreaGroup: {AreaGroup}", emptyAreaGroup);
                    }
                    // One detail names every deleted group; the casts to DomainObjectBase match
                    // the list the detail constructor takes.
                    result = new DatabaseIntegrityIssueDetail(emptyAreaGroupsList.Select(x => (DomainObjectBase)x).ToList(), DatabaseIntegrityIssueType.AreaGroupWithoutAnyAssociatedArea,
                        DatabaseIntegrityIssueFixStatus.Fixed);
                }
            }
            catch (Exception exception)
            {
                // On failure the detail still lists every group found empty, including any that
                // were deleted before the exception.
                result = new DatabaseIntegrityIssueDetail(emptyAreaGroupsList.Select(x => (DomainObjectBase)x).ToList(), DatabaseIntegrityIssueType.AreaGroupWithoutAnyAssociatedArea,
                        DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(exception);
            }
            return result;
        }

        /// <summary>
        /// Compares the names of graphical floor-plan sheets with area group names. If any sheet
        /// has no area group of the same name, every area group in the project is deleted and the
        /// detail lists the unmatched sheets. Example: groups "Level 1" and "Level 2", sheets
        /// "Level 1" and "Roof": "Roof" has no match, so both groups are deleted and the detail
        /// names the "Roof" sheet.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixUnmatchedSheetAndAreaGroupPairByName()
        {
            DatabaseIntegrityIssueDetail result = null;
            Project currentProject = Project.Fetch();
            // Same early exit as the other area-group checks: nothing to compare without area
            // group support or groups.
            if (!currentProject.IsAreaGroupSuppored || currentProject.ObservableAreaGroups.Count <= 0)
            {
                return result;
            }

            // The list holds the graphical sheets, not area groups. Each sheet's BelridorParent is
            // cast to Project to read the group names, and Contains on strings is an exact,
            // case-sensitive match.
            List<GraphicalSheet> emptyAreaGroupsList = currentProject.ObservableGraphicalFloorPlans
                                                          .Where(gs => !((gs.BelridorParent as Project).ObservableAreaGroups.Select(ag => ag.Name).Contains(gs.Name)))  //Graphical sheet whose name DOES NOT match with area group 
                                                          .ToList();

            // When every sheet has a group of the same name, nothing is changed.
            if (emptyAreaGroupsList.Count <= 0)
            {
                return result;
            }

            try
            {
                // All groups are deleted, not only ones related to the unmatched sheets.
                DeleteAllAreaGroups(currentProject, DatabaseIntegrityIssueType.MismatchInSheetAndAreaGroupName);
                result = new DatabaseIntegrityIssueDetail(emptyAreaGroupsList.Select(x => (DomainObjectBase)x).ToList(), DatabaseIntegrityIssueType.MismatchInSheetAndAreaGroupName, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                result = new DatabaseIntegrityIssueDetail(emptyAreaGroupsList.Select(x => (DomainObjectBase)x).ToList(), DatabaseIntegrityIssueType.MismatchInSheetAndAreaGroupName, DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(exception);
            }
            return result;
        }

        /// <summary>
        /// Deletes every area group of the project and logs each one under the given issue type, so
        /// the log shows which check caused the deletion.
        /// </summary>
        private static void DeleteAllAreaGroups(Project project, DatabaseIntegrityIssueType integrityIssueType)
        {
            // A snapshot of the collection, so the loop walks a fixed list while Delete acts on
            // the live groups.
            var observableAreaGroups = project.ObservableAreaGroups.ToList();
            for (var index = 0; index < observableAreaGroups.Count; index++)
            {
                observableAreaGroups[index].Delete();
                Log.LogInformation("Database Integrity | {IntegrityIssueType} | Deleted Area Group: {AreaGroup}", integrityIssueType, observableAreaGroups[index]);
            }
        }

        /// <summary>
        /// Finds leaf areas that belong to no area group; if there is at least one, deletes every
        /// area group and reports those leaf areas as Fixed. Example: leaf areas A, B and C with
        /// groups covering only A and B: C is missing, so all groups are deleted and the detail
        /// lists C.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixMissingAreaGroupsAssociations()
        {
            DatabaseIntegrityIssueDetail result = null;
            Project currentProject = Project.Fetch();
            if (!currentProject.IsAreaGroupSuppored || currentProject.ObservableAreaGroups.Count <= 0)
            {
                return result;
            }

            //Let us also clear the invlid Area group <-> graphical sheet association by removing all the area group in the project.
            List<Area> areaGroupMissingAreas = currentProject.GetRootArea().GetAllLeafAreas()
                                            .Except(currentProject.ObservableAreaGroups.SelectMany(x => x.GetAssociatedAreas())).ToList();
            // Except yields the leaf areas found in no group's associated areas, each once; an
            // area in any single group counts as covered.
            if (areaGroupMissingAreas.Count <= 0)
            {
                return result;
            }

            try
            {
                // The issue type passed here only labels the log entries written during deletion.
                DeleteAllAreaGroups(currentProject, DatabaseIntegrityIssueType.MissingOneOrMoreAreaGroupAssociationsForLeafArea);
                result = new DatabaseIntegrityIssueDetail(areaGroupMissingAreas.Select(x => (DomainObjectBase)x).ToList(), DatabaseIntegrityIssueType.MissingOneOrMoreAreaGroupAssociationsForLeafArea, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                result = new DatabaseIntegrityIssueDetail(areaGroupMissingAreas.Select(x => (DomainObjectBase)x).ToList(), DatabaseIntegrityIssueType.MissingOneOrMoreAreaGroupAssociationsForLeafArea, DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(exception);
            }
            return result;
        }

        /// <summary>
        /// Deletes a trigger that is not yet deleted but has no parent. The Fixed detail carries
        /// neither object nor message; on failure the trigger itself is attached with the generic
        /// unexpected-error text and NotFixed.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixTrigger(Trigger trigger)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (!trigger.IsDeleted && trigger.BelridorParent == null)
            {
                try
                {
                    Log.LogInformation("Database Integrity | AssociationMissing | BelridorParentMissingForTrigger | TriggerId: {TriggerId}, ObjectType: {ObjectType}", trigger.Id, trigger.ObjectType);
                    trigger.Delete();
                    // The object is left out of the detail because it has just been deleted.
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.BelridorParentMissing, DatabaseIntegrityIssueFixStatus.Fixed);
                }
                catch (Exception exception)
                {
                    result = new DatabaseIntegrityIssueDetail(trigger, DatabaseIntegrityIssueType.BelridorParentMissing, DatabaseIntegrityIssueFixStatus.NotFixed,
                                                              UILanguageReader.GetString(I18NStringKey.LG36321_GAll_S_Txt_UnexpectedExceptionMessage));
                    Log.LogError(exception);
                }
            }
            return result;
        }

        #endregion// public functions


        #region private functions


        /// <summary>
        /// Gives each button its ButtonNumber from the model's button info by position: buttons are
        /// ordered by SortOrder, infos by Number, and SortOrder is used directly as the zero-based
        /// index into the infos. Example: info numbers 1, 2, 5 and 6, and a button with SortOrder 2
        /// gets ButtonNumber 5. Callers use it only when the device has as many buttons as infos; a
        /// SortOrder outside the list throws and lands in the catch as FixRecommended.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixButtonInfoMissing(DomainDeviceBase parentDevice)
        {
            DatabaseIntegrityIssueDetail result = null;
            try
            {
                List<ButtonInfo> buttonInfoList = parentDevice.ModelInfo.ButtonInfoList.OrderBy(info => info.Number).ToList();
                foreach (KeypadButton button in parentDevice.ChildButtons.OrderBy(button => button.SortOrder))
                {
                    // The index is SortOrder itself, not the loop position, so the buttons must
                    // carry SortOrder values from 0 to the count minus one.
                    button.SetProperty("ButtonNumber", buttonInfoList[button.SortOrder].Number);
                    Log.LogInformation("Database Integrity | ButtonInfoIdMissing | ButtonId: {ButtonId}, ObjectType: {ObjectType}", button.Id,
                                       button.ObjectType);
                }

                // One Fixed detail covers all buttons of the device.
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ButtonInfoMissing, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                // Buttons renumbered before an exception keep their new numbers.
                result = new DatabaseIntegrityIssueDetail(parentDevice, DatabaseIntegrityIssueType.ButtonInfoMissing, DatabaseIntegrityIssueFixStatus.FixRecommended,
                                                          UILanguageReader.GetString(I18NStringKey.L36902_GAll_S_Txt_ButtoninfoMissing, parentDevice.Path.FullPathWithoutRootAreaWithDisplayName));
                Log.LogError(exception);
            }
            return result;
        }

        /// <summary>
        /// Adds the child links of a TLinkNode whose device is of an enclosure device type that
        /// supports links on power-supply outputs, when the node has none yet. Objects that are not
        /// TLinkNodes, and nodes without a device, return null.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixChildPowerSupplyTLinkMissing(IDomainObject domainObject)
        {
            DatabaseIntegrityIssueDetail result = null;
            TLinkNode tlinkNode = domainObject as TLinkNode;
            if (tlinkNode == null) return result;
            var device = tlinkNode.Device;
            if (device != null
                && device.ModelInfo.EnclosureDeviceInfo != null
                && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDeviceSupportTLinkOnPowerSupplyOutputs()
                && (tlinkNode.ObservableChildTLinks.Any() == false))
            {
                try
                {
                    // Logged before AddChildTLinks, so the attempt is recorded even if it throws.
                    Log.LogInformation("Database Integrity | PowerSupplyChildTlinksMissing | TLinkNodeId: {TLinkNodeId}, ObjectType: {ObjectType}", tlinkNode.Id, tlinkNode.ObjectType);
                    tlinkNode.AddChildTLinks();
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.PowerSupplyChildTlinksMissing, DatabaseIntegrityIssueFixStatus.Fixed);
                }
                catch (Exception exception)
                {
                    // The fallback message names the node's device by its path so the user can
                    // find it.
                    result = new DatabaseIntegrityIssueDetail(tlinkNode, DatabaseIntegrityIssueType.PowerSupplyChildTlinksMissing, DatabaseIntegrityIssueFixStatus.FixRecommended, UILanguageReader.GetString(I18NStringKey.L36869_GAll_S_Txt_PowerSupplyTLinksMissing,
                                                                                                                          tlinkNode.Device.Path.FullPathWithoutRootAreaWithDisplayName ));
                    Log.LogError(exception);
                }

            }
            return result;
        }

        /// <summary>
        /// Deletes an ITLinkNode of device type whose Device is null. The detail is created as
        /// Fixed before Delete, and a failed Delete is logged and turns the status to NotFixed.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixTLinkNodeMissingValidDevice(IDomainObject domainObject)
        {
            DatabaseIntegrityIssueDetail result = null;
            // Cast to the interface rather than the class, so any object implementing ITLinkNode
            // is checked.
            ITLinkNode tLinkNode = domainObject as ITLinkNode;
            if (tLinkNode == null) return result;

            if (tLinkNode.TLinkNodeType == TLinkNodeType.Device && tLinkNode.Device == null)
            {
                Log.LogInformation("Database Integrity | TLinkNodeMissingDevice | TLinkNodeId : {TLinkNodeId}", domainObject.Id);
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.TLinkNodeMissingDevice, DatabaseIntegrityIssueFixStatus.Fixed);
                try
                {
                    tLinkNode.Delete();
                }
                catch (Exception exception)
                {
                    Log.LogError(exception, "Database Integrity | TLinkNodeMissingDevice | Failed to delete TLinkNode | TLinkNodeId : {TLinkNodeId}", domainObject.Id);
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.TLinkNodeMissingDevice, DatabaseIntegrityIssueFixStatus.NotFixed);
                }
            }

            return result;
        }

        /// <summary>
        /// Fills a corrupted area scene with a preset assignment for each zone of the area that has
        /// one of the control types used for area scenes and no assignment in this scene yet. The
        /// scene's parent must be a SceneController whose parent is an Area; either cast throws
        /// otherwise.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixAreaScenePresetAssignments(Scene scene)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (scene.IsAreaSceneCorrupted)
            {
                var parentArea = (Area)((SceneController)scene.BelridorParent).BelridorParent;
                Log.LogInformation("Database Integrity | AreaScenePresetAssignmentMissing | sceneId : {SceneId} | sceneName : {SceneName} | ParentAreaName: {ParentAreaName} | zones presetassignments are created for area scene", scene.Id, scene.Name, parentArea.DisplayName);
                // The query is lazy: each zone is tested against the scene's current assignments
                // as the loop below reaches it, and an added assignment only concerns the zone
                // just handled.
                var zones = parentArea.GetZonesOfControlType(CoreInfrastructure.Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes()).Where(zone => !scene.GetChildPresetAssignments().Any(presetAssignment => (presetAssignment.AssignableObject as AssignableObjectBase)?.Id == zone.Id));
                // Reported Fixed even when every zone already had an assignment and nothing is
                // added.
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ZonePresetAssignmentsMissingForAreaScene, DatabaseIntegrityIssueFixStatus.Fixed);
                foreach (var zone in zones)
                {
                    // The new assignment is created for the zone with whatever defaults
                    // AddNewPresetAssignment gives it.
                    scene.AddNewPresetAssignment(zone);
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes a control station that has no control station devices. The message is built from
        /// its path before Delete, and FixAndNotify makes the caller tell the user.
        /// </summary>
        private static DatabaseIntegrityIssueDetail DeleteControlStationWithNoDevice(ControlStation controlStation)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (!controlStation.GetControlStationDevices().Any())
            {
                Log.LogInformation("Database Integrity | ControlStationChildDeviceMissing | ControlStationId : {ControlStationId}", controlStation.Id);
                result = new DatabaseIntegrityIssueDetail(controlStation,
                                                          DatabaseIntegrityIssueType.ControlStationChildDeviceMissing,
                                                          DatabaseIntegrityIssueFixStatus.FixAndNotify,
                                                          UILanguageReader.GetString(I18NStringKey.L36670_GAll_S_Txt_ControlStationChildDeviceMissing, controlStation.Path.FullPathWithoutRootAreaAndProcessorSystemName));
                controlStation.Delete();
            }
            return result;
        }

        /// <summary>
        /// For a leaf area that is not deleted, groups its modes by ModeType and deletes every mode
        /// of a duplicated type that has no mode assignments; duplicates that carry assignments
        /// stay. Example: two modes of one type, one with assignments and one without: the empty
        /// one is deleted. If all duplicates of a type are empty, all of them are deleted. Other
        /// areas return null.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForArea(Area area)
        {
            DatabaseIntegrityIssueDetail integrityIssue = null;
            if (!area.IsDeleted && area.IsLeaf)
            {
                // Sorted by Id, so deletions and log entries come in ascending id order.
                var modeList = area.GetAreaModes().OrderBy(mode => mode.Id).ToList();
                if (modeList.Count > 0)
                {
                    // Enum.GetValues covers every ModeType, including ones the area does not use;
                    // those yield empty lists and are skipped.
                    foreach (ModeType mode in Enum.GetValues(typeof(ModeType)))
                    {
                        var modes = modeList.Where(a => a.ModeType == mode).ToList();

                        // Database integrity : Resolve area with duplicate mode
                        if (modes.Count > 1)
                        {
                            modes.ForEach(am =>
                            {
                                // A mode with at least one assignment is never deleted here.
                                if (am.GetModeAssignments().Count == 0)
                                {
                                    Log.LogInformation("Database Integrity | DuplicateAreaModeExists | AreaId : {AreaId} | AreaModeId: {AreaModeId}, ObjectType: {ObjectType}", area.Id, am.Id, am.ObjectType);
                                    // Reassigned on each deletion; the area gets one Fixed detail
                                    // however many modes are removed.
                                    integrityIssue = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.DuplicateAreaModeExists,
                                                                                      DatabaseIntegrityIssueFixStatus.Fixed);
                                    am.Delete();
                                }
                            });
                        }
                    }
                }
            }
            return integrityIssue;
        }
        /// <summary>
        /// Creates a missing graphical link-color association when the link needs one; the
        /// test runs in integrity mode (graphical objects present, no association). The detail is set to Fixed first and
        /// replaced with NotFixed if the update throws.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForGraphicalLinkColorAssociation(Link link)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (link.AssociatedGraphicalLinkColorAssociation == null && link.IsGraphicalLinkColorAssociationRequired(integrity: true))
            {
                try
                {
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MissingGraphicalLinkColorAssociation,
                                   DatabaseIntegrityIssueFixStatus.Fixed);
                    link.UpdateGraphicalLinkColorAssociation(null, false);
                }
                catch (Exception ex)
                {
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MissingGraphicalLinkColorAssociation,
                                    DatabaseIntegrityIssueFixStatus.NotFixed);
                    Log.LogError(ex);
                }
            }

            return result;
        }
        /// <summary>
        /// When a contact-closure sensor connection has no programming model object, looks in
        /// tblProgrammingModel for a row whose ParentID is the connection's id and writes that id
        /// into tblSensorConnection.ProgrammingModelID. When no such row exists nothing changes and
        /// null is returned.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForSensorconnection(ContactClosureInputSensorConnection cciSensorConnection)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (cciSensorConnection.ProgrammingModel == null)
            {

                try
                {
                    using (var dataReader = IntegrityCheckerUtils.ExecuteQuery($"select ProgrammingModelID as PID from tblProgrammingModel where ParentID = {cciSensorConnection.Id}"))
                    {
                        // Only the first row read is used when several models name this connection
                        // as parent.
                        if (dataReader.Read())
                        {
                            // GetNotNullUInt32 reads the aliased PID column as an unsigned id.
                            var pid = dataReader.GetNotNullUInt32("PID");
                            result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MissingProgrammingModelForCciSensorConnection, DatabaseIntegrityIssueFixStatus.Fixed);
                            // The detail is created before the update; if the update throws, the
                            // catch replaces it with NotFixed.
                            IntegrityCheckerUtils.ExecuteNonQuery($"UPDATE tblSensorConnection SET ProgrammingModelID = {pid} where SensorConnectionID = {cciSensorConnection.Id}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MissingProgrammingModelForCciSensorConnection,
                                    DatabaseIntegrityIssueFixStatus.NotFixed);
                    Log.LogError(ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Gives unique addresses to non-owner link nodes that share one. Nodes without an address
        /// are left without one. In a group with an address other than 254 the first node keeps it
        /// and the rest move; every node of the 254 group moves.
        /// Each moved node gets the current highest address on the link plus one.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixDuplicateAddressOnLink(Link link)
        {
            DatabaseIntegrityIssueDetail result = null;
            // Lazy: every later use, including the Max below, re-reads the nodes' current
            // addresses, so each assignment raises the maximum for the next.
            var assignedLinkNodes = link.GetAssignedLinkNodes().Where(n => !n.LinkNodeInfo.IsLinkOwner);
            if (assignedLinkNodes.Any())
            {
                //cluster the enclosures by address
                //250A type devices, do not set the address on them
                //in RA2 the bridges do not have an address on the link
                var duplicateLinkNodesDictionary = assignedLinkNodes
                    .Where(n => n.AddressOnLink.HasValue)
                    .GroupBy(n => n.AddressOnLink.HasValue ? n.AddressOnLink : 254)
                    .Where(g => g.Count() > 1).ToDictionary(g => g.Key, g => g.ToList());
                // Stays 1 throughout; uniqueness comes from Max being recomputed after each
                // assignment, not from this value.
                uint validAddress = 1;
                // Nothing is changed and null is returned when no address is shared.
                if (duplicateLinkNodesDictionary.Any())
                {
                    try
                    {
                        result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.DuplicateAddressOnLink,
                                       DatabaseIntegrityIssueFixStatus.Fixed);
                        foreach (var duplicateLinkNodes in duplicateLinkNodesDictionary)
                        {
                            // Nodes keep the order in which GetAssignedLinkNodes returned them,
                            // which decides who keeps the address.
                            IEnumerable<LinkNode> nodes = duplicateLinkNodes.Value;

                            // First LinkNode will retain the Address
                            if (duplicateLinkNodes.Key != 254)
                            {
                                // The 254 group skips nothing, so even a node genuinely at 254 is
                                // moved.
                                nodes = nodes.Skip(1);
                            }                            
                            foreach (var node in nodes)
                            {
                                // Example: addresses 3, 3 and 5 and two nodes with none. Group 3:
                                // the first keeps 3, the second gets 5 + 1 = 6. The two nodes
                                // with none are not grouped and keep no address. Max over uint?
                                // ignores nodes that have no address.
                                node.AddressOnLink = assignedLinkNodes.Max(n => n.AddressOnLink) + validAddress;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.DuplicateAddressOnLink,
                                        DatabaseIntegrityIssueFixStatus.NotFixed);
                        Log.LogError(ex);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Generic checks for any programming model that is not already deleted, tried in order: an
        /// orphan is deleted; a model whose parent is deleted is deleted too; on a keypad button, a
        /// single-action model without a preset is deleted and an advanced conditional model
        /// without scenes gets a new preset. At most one of these applies. A final extra-child
        /// check runs after them and can replace the result.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixForProgrammingModel(ProgrammingModel programmingModel)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (!programmingModel.IsDeleted)
            {
                // A model with no parent at all is deleted before anything reads the parent.
                if (programmingModel.BelridorParent == null)
                {
                    Log.LogInformation("Database Integrity | AssociationMissing | BelridorParentMissing | ProgrammingModelId: {ProgrammingModelId}, ObjectType: {ObjectType}", programmingModel.Id, programmingModel.ObjectType);
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.BelridorParentMissing,
                                                              DatabaseIntegrityIssueFixStatus.Fixed);
                    programmingModel.Delete();
                }
                else if (programmingModel.BelridorParent.IsDeleted)
                {
                    Log.LogInformation("Database Integrity | ParentDeleted | ChildNotMarkedDeleted | ProgrammingModelId: {ProgrammingModelId}, ObjectType: {ObjectType}", programmingModel.Id, programmingModel.ObjectType);
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ChildNotMarkedDeleted,
                                                              DatabaseIntegrityIssueFixStatus.Fixed);
                    // The parent's deletion did not reach this child, so it is deleted here.
                    programmingModel.Delete();
                }
                //else condition checkes for SLPM and ACPM parent, other PMs will not have keypadbutton as parent
                else if (programmingModel.BelridorParent is KeypadButton && programmingModel is SingleActionProgrammingModel &&
                         (programmingModel as SingleActionProgrammingModel).Preset == null)
                {
                    Log.LogInformation("Database Integrity | SingleActionProgrammingModelMissingPreset | ProgrammingModelId: {ProgrammingModelId}, ObjectType: {ObjectType}", programmingModel.Id, programmingModel.ObjectType);
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.SingleActionProgrammingModelMissingPreset,
                                                              DatabaseIntegrityIssueFixStatus.Fixed);
                    // Only keypad-button parents are tested for the missing preset; other parents
                    // may hold single-action models without one.
                    programmingModel.Delete();
                }
                else if (programmingModel.BelridorParent is KeypadButton && programmingModel is AdvancedConditionalProgrammingModel advancedConditionalProgrammingModel &&
                         !((AdvancedConditionalProgrammingModel)programmingModel).ObservableScenes.Any())
                {
                    Log.LogInformation("Database Integrity | AdvancedConditionalProgrammingModelMissingPreset | ProgrammingModelId: {ProgrammingModelId}, ObjectType: {ObjectType}", advancedConditionalProgrammingModel.Id, advancedConditionalProgrammingModel.ObjectType);
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.AdvancedConditionalProgrammingModelMissingPreset,
                                                              DatabaseIntegrityIssueFixStatus.Fixed);
                    // Repaired instead of deleted: a new preset is created and assigned to this
                    // model, so the model stays and the final check below still runs on it.
                    advancedConditionalProgrammingModel.AddNewPreset().AssignProgrammingModel(advancedConditionalProgrammingModel);

                }

                // Independent of the chain above. A model whose parent is a programmable item
                // pointing at a different model is a leftover extra child and is deleted, unless
                // it is an occupancy group's warning-level model, which
                // CheckProgrammingModelForOccupancyGroup lets through. The IsDeleted test skips
                // models the chain already deleted.
                if (!programmingModel.IsDeleted
                    && programmingModel.BelridorParent is IProgrammableItem parent // Add only IProgrammableItem 
                    && parent.ProgrammingModel?.Id != programmingModel.Id
                    && CheckProgrammingModelForOccupancyGroup(programmingModel, parent))
                {
                    Log.LogInformation("Database Integrity | AssociationMissing | MultipleChildsOfParentExists | ParentId: {ParentId} | ProgrammingModelId: {ProgrammingModelId}, ObjectType: {ObjectType}", programmingModel.BelridorParent.Id, programmingModel.Id, programmingModel.ObjectType);
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MultipleChildsOfParentExists,
                                                              DatabaseIntegrityIssueFixStatus.Fixed);
                    programmingModel.Delete();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false only when the parent is an OccupancyGroup whose
        /// WarningLevelProgrammingModel is this model, so a second model held in that slot is not
        /// treated as an extra child.
        /// </summary>
        private static bool CheckProgrammingModelForOccupancyGroup(ProgrammingModel programmingModel, IProgrammableItem programmableItem)
        {

            return !(programmableItem is OccupancyGroup occupancyGroup
                 && occupancyGroup.WarningLevelProgrammingModel?.Id == programmingModel.Id);
        }

        /// <summary>
        /// Deletes a Condition that has no parent; a Condition with a parent is left as it is.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixForACPMCondition(Condition condition)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (condition.BelridorParent == null)
            {
                Log.LogInformation("Database Integrity | AssociationMissing | BelridorParentMissing | conditionId: {ConditionId}, ObjectType: {ObjectType}", condition.Id, condition.ObjectType);
                condition.Delete();
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.BelridorParentMissing,
                                                          DatabaseIntegrityIssueFixStatus.Fixed);
            }


            return result;
        }

        /// <summary>
        /// Deletes an orphan fixture that is not yet deleted. Otherwise, for an HVAC fixture tied
        /// to a single-setpoint HVAC zone whose heat/cool delta is exactly 3, sets the delta to 0.
        /// Only one of the two repairs applies per call.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixForFixture(Fixture fixture)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (!fixture.IsDeleted && fixture.BelridorParent == null)
            {
                Log.LogInformation("Database Integrity | AssociationMissing | BelridorParentMissingForFixture | FixtureId: {FixtureId}, ObjectType: {ObjectType}", fixture.Id, fixture.ObjectType);
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.BelridorParentMissingForFixture,
                                                          DatabaseIntegrityIssueFixStatus.Fixed);
                // Deleted after the detail is built, as most checks in this class do.
                fixture.Delete();
            }
            //Temporarily unreserving HVAC fixture associated with single setpoint HVAC zone(offset of 3)
            else if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HeatingVentilationAirConditioning &&
                     fixture.IsAssociatedWithSingleSetpointHVACZone &&
                     ((HeatingVentilationAirConditioningLoadTypeProperties)fixture.CurrentLoadTypeProperties).SetPointHeatCoolDelta == 3)
            {
                ((HeatingVentilationAirConditioningLoadTypeProperties)fixture.CurrentLoadTypeProperties).SetPointHeatCoolDelta = 0;
                Log.LogInformation("Database Integrity | WrongHVACMinMaxSetpoint | FixtureId: {FixtureId}, ObjectType: {ObjectType}", fixture.Id, fixture.ObjectType);
                // The fixture is not attached to the detail.
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.WrongHVACMinMaxSetpoint, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            return result;
        }

        /// <summary>
        /// Reports, without repairing, a loop in which a time clock's event runs a sequence that
        /// assigns the same time clock again, in one of its step presets or in its terminate
        /// preset. Example: clock T has an event running sequence S, and step 2 of S has a preset
        /// assignment targeting T, so T is flagged FixRecommended. Objects that are not time clocks
        /// return null.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixForTimeclockAndSequences(ProjectDomainObjectBase projectDomainObjectBase)
        {
            List<PresetAssignment> showSequencePresetAssignments = new List<PresetAssignment>();
            DatabaseIntegrityIssueDetail result = null;
            string integrityIssueDescription = string.Empty;
            var timeclock = projectDomainObjectBase as TimeClock;

            if (timeclock != null)
            {
                // Collects every preset assignment, across all events that have a programming
                // model, whose assignable object is a Sequence; null containers, presets and
                // assignments are skipped.
                showSequencePresetAssignments = timeclock.GetChildTimeClockEvents()
                    .Where(tce => tce.ProgrammingModel != null).SelectMany(tce => tce.ProgrammingModel.ChildPresetContainers)
                    .Where(pc => pc != null && pc.Preset != null).SelectMany(pc => pc.Preset.GetChildPresetAssignments())
                    .Where(pa => pa != null && pa.AssignableObject is Sequence).ToList();

                // True when any collected sequence refers back to this clock by Id, either through
                // a step preset's assignments or through the terminate preset's; a sequence
                // without a terminate preset adds an empty list.
                if (showSequencePresetAssignments
                    .Any(pa => ((Sequence)pa.AssignableObject)
                        .GetChildSequenceSteps().Where(step => step.StepPreset != null)
                        .SelectMany(step => step.StepPreset.ObservablePresetAssignments)
                        .Where(a => (a.AssignableObject is TimeClock) && (a.AssignableObject as TimeClock).Id == timeclock.Id)
                        .Concat((((Sequence)pa.AssignableObject).TerminatePreset != null) ? ((Sequence)pa.AssignableObject).TerminatePreset.GetChildPresetAssignments().Where(d => (d.AssignableObject as TimeClock) != null && timeclock.Id == (d.AssignableObject as TimeClock).Id) : new List<PresetAssignment>()).Any()))
                {
                    // The message takes the clock name and the name of the first sequence
                    // assignment, each twice, in the order the localized text expects.
                    integrityIssueDescription = UILanguageReader.GetString(I18NStringKey.LG36944_GAll_S_Txt_TCShowSequenceLinkIssueDescription, timeclock.Name,
                                                                           showSequencePresetAssignments.FirstOrDefault().Name,
                                                                           showSequencePresetAssignments.FirstOrDefault().Name,
                                                                           timeclock.Name);

                    result = new DatabaseIntegrityIssueDetail(timeclock,
                                                              DatabaseIntegrityIssueType.CircularDependencyInTimeclock,
                                                              DatabaseIntegrityIssueFixStatus.FixRecommended,
                                                              integrityIssueDescription);
                }
            }
            return result;
        }

        /// <summary>
        /// For each SimpleConditionalProgrammingModel on the clock's events, replaces toggle or
        /// advanced toggle programming on conditional states that are not deleted with a new
        /// single-action programming model. Returns null when nothing needs converting; otherwise
        /// one Fixed detail for the whole clock, or NotFixed if a conversion throws, with the
        /// earlier conversions left in place.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixToggleProgrammingUnderTimeClockEventVariableProgramming(TimeClock timeClock)
        {
            if (timeClock == null) return null;

            var issueType = DatabaseIntegrityIssueType.ToggleProgrammingUnderTimeClockEventVariableProgramming;

            try
            {
                // OfType drops events whose model is null or of another type; the result is
                // materialized so the conversions below cannot change the list being walked.
                var conditionalStatesToFix = timeClock.GetChildTimeClockEvents()
                    .Select(tce => tce.ProgrammingModel)
                    .OfType<SimpleConditionalProgrammingModel>()
                    .SelectMany(scpm => scpm.GetChildConditionalStates())
                    .Where(cs => !cs.IsDeleted
                                 && (cs.ProgrammingModel is AdvancedToggleProgrammingModel || cs.ProgrammingModel is ToggleProgrammingModel))
                    .ToList();
                if (conditionalStatesToFix.Count == 0) return null;

                foreach (var conditionalState in conditionalStatesToFix)
                {
                    var programmingModel = conditionalState.ProgrammingModel;
                    Log.LogInformation(
                        "Database Integrity | {IssueType} | TimeClockId: {TimeClockId} | ConditionalStateId: {ConditionalStateId} | Converting {ObjectType} {ProgrammingModelId} to SingleActionProgrammingModel",
                        issueType, timeClock.Id, conditionalState.Id, programmingModel.ObjectType, programmingModel.Id);
                    // The old model is read before this call, so the log line above names what is
                    // being replaced.
                    conditionalState.CreateProgrammingModelInternal(ObjectType.SingleActionProgrammingModel);
                }

                return new DatabaseIntegrityIssueDetail(timeClock, issueType, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                Log.LogError(exception,
                             "Database Integrity | {IssueType} | Failed to fix TimeClockId: {TimeClockId}",
                             issueType, timeClock.Id);
                return new DatabaseIntegrityIssueDetail(timeClock, issueType, DatabaseIntegrityIssueFixStatus.NotFixed);
            }
        }

        /// <summary>
        /// Three independent repairs on a domain: add a SecurityModeSequence when it has no
        /// sequences at all, remove duplicate SecurityModeSequences, and create a missing
        /// HyperionInfo. Each repair that runs replaces result, so when several apply the returned
        /// detail names only the last. The sequence repairs run only for product types that use
        /// security-mode sequences.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixForDomain(Domain domain)
        {
            DatabaseIntegrityIssueDetail result = null;
            // added for DB integerity, for old DB which does not have any seuqences
            if (!domain.GetChildSequences().Any() && GulliverConfiguration.Instance.ProductType.IsSecurityModeSequenceUsed())
            {
                // Creates the sequence as a new child of the domain, so the duplicate check just
                // below sees it.
                domain.AddNewChildInternal(ObjectType.SecurityModeSequence);
                result = new DatabaseIntegrityIssueDetail(domain, DatabaseIntegrityIssueType.SecurityModeSequenceMissing, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            if (GulliverConfiguration.Instance.ProductType.IsSecurityModeSequenceUsed())
            {
                var securityModeSequences = domain.GetChildSequences().OfType<SecurityModeSequence>().ToList();
                if (securityModeSequences.Count > 1)
                {
                    // Keeps one sequence and deletes the rest; the count is only used in the log.
                    int removedCount = RemoveDuplicateSecurityModeSequences(securityModeSequences);
                    result = new DatabaseIntegrityIssueDetail(domain, DatabaseIntegrityIssueType.DuplicateSecurityModeSequence, DatabaseIntegrityIssueFixStatus.Fixed);
                    Log.LogInformation("Database Integrity | {IssueType} | removed {Count} duplicate SecurityModeSequence(s)", DatabaseIntegrityIssueType.DuplicateSecurityModeSequence, removedCount);
                }
            }
            // HyperionInfo is checked for every product type.
            if (domain.HyperionInfo == null)
            {
                domain.HyperionInfo = HyperionInfo.Create("Hyperion", domain);
                result = new DatabaseIntegrityIssueDetail(domain, DatabaseIntegrityIssueType.DomainMissingHyperionInfo, DatabaseIntegrityIssueFixStatus.Fixed);
                Log.LogInformation("Database Integrity | {IssueType} | added new hyperion info", DatabaseIntegrityIssueType.DomainMissingHyperionInfo);
            }
            return result;
        }

        /// <summary>
        ///   Deletes all but one <see cref="SecurityModeSequence"/> in <paramref name="securityModeSequences"/>,
        ///   keeping the one carrying the most preset assignments (deterministic: the lowest id breaks ties) and
        ///   records how many were removed.
        /// </summary>
        /// <param name="securityModeSequences"> The list of duplicate <see cref="SecurityModeSequence"/>. </param>
        /// <returns> The number of duplicate <see cref="SecurityModeSequence"/> that were removed. </returns>
        internal static int RemoveDuplicateSecurityModeSequences(List<SecurityModeSequence> securityModeSequences)
        {
            // The current design only allows one instance of SecurityModeSequence per domain, therefore there
            // may be multiple SecurityModeSequence in a domain due to erroneous behavior.
            int programmedCount = securityModeSequences.Count(sequence => GetSecurityModeSequenceProgrammingWeight(sequence) > 0);
            // Example: weights 0, 4 and 2 give a count of 2, so only one of two programmed
            // sequences can survive and the warning is logged.
            if (programmedCount > 1)
            {
                Log.LogWarning("SecurityModeSequence dedup | {ProgrammedCount} duplicate SecurityModeSequences carry programming; keeping the one with the most preset assignments and discarding the rest. Security Mode programming should be reviewed.", programmedCount);
            }
            // Keep the sequence carrying the most preset assignments (lowest id breaks ties) rather than the
            // lowest id, so the programming the user actually configured is preserved. The rest are deleted.
            SecurityModeSequence sequenceToKeep = securityModeSequences
                .OrderByDescending(GetSecurityModeSequenceProgrammingWeight)
                .ThenBy(sequence => sequence.Id)
                .First();

            int removedCount = 0;
            // Compared by reference, so only the chosen instance is kept; the filtered list is
            // copied before deleting. Example: ids 5, 3 and 7 with weights 0, 4 and 4: 3 and 7 tie
            // at 4, the lower id 3 is kept, and 5 and 7 are deleted, returning 2.
            foreach (SecurityModeSequence securityModeSequence in securityModeSequences.Where(sequence => !ReferenceEquals(sequence, sequenceToKeep)).ToList())
            {
                securityModeSequence.Delete();
                removedCount++;
            }
            return removedCount;
        }

        /// <summary>
        /// Counts the preset assignments in all step presets plus the terminate preset; steps
        /// without a preset add nothing. Example: steps with 2, 0 and 3 assignments and a terminate
        /// preset with 1 give a weight of 6.
        /// </summary>
        private static int GetSecurityModeSequenceProgrammingWeight(SecurityModeSequence securityModeSequence)
        {
            int weight = 0;
            foreach (SequenceStep step in securityModeSequence.GetChildSequenceSteps())
            {
                if (step.StepPreset != null)
                {
                    weight += step.StepPreset.GetChildPresetAssignments().Count;
                }
            }

            if (securityModeSequence.TerminatePreset != null)
            {
                weight += securityModeSequence.TerminatePreset.GetChildPresetAssignments().Count;
            }
            return weight;
        }

        /// <summary>
        /// Deletes a live zone that has no assigned zonables. The info line is logged before
        /// Delete; if Delete throws, the error is logged as well and the status becomes
        /// FixRecommended.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixForZone(Zone zone)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (!zone.IsDeleted && zone.GetAssignedZonables().Count == 0)
            {
                Log.LogInformation("Database Integrity | AssociationMissing | SwitchLegMissingForZone | ZoneId: {ZoneId}, ObjectType: {ObjectType} It has been resolved by deleting the zone.", zone.Id, zone.ObjectType);
                try
                {
                    zone.Delete();
                    // The zone itself is attached to the detail even though it has just been
                    // deleted.
                    result = new DatabaseIntegrityIssueDetail(zone, DatabaseIntegrityIssueType.SwitchLegMissingForZone, DatabaseIntegrityIssueFixStatus.Fixed);
                }
                catch (Exception exception)
                {
                    Log.LogError(exception, "Exception occur while deleting zone.");
                    result = new DatabaseIntegrityIssueDetail(zone, DatabaseIntegrityIssueType.SwitchLegMissingForZone, DatabaseIntegrityIssueFixStatus.FixRecommended);
                }
            }

            return result;
        }

        /// <summary>
        /// Tests an enclosure device against an ordered chain and applies only the first match:
        /// missing model info, a processor-type device without zones, a serial-bus device with no
        /// switch-leg controllers or one without an assigned switch leg, an EnclosureDevice_AWN
        /// device without zonables, an activated device without a controlling processor, missing
        /// button groups, and buttons without button info. Any non-null result then gets the same
        /// generic enclosure-device description, replacing the message the branch set.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForEnclosureDevice(EnclosureDevice enclosureDevice)
        {
            DatabaseIntegrityIssueDetail result = null;
            // Model info is tested first because later branches read it.
            if (enclosureDevice.ModelInfo == null)
            {
                // Reported only; a device without model info is left as it is.
                result = GetModelInfoMissingIntegrityIssue(enclosureDevice);
            }
            else if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.EnclosureDevice_Processor &&
                     enclosureDevice.GetAssignedZones().Count == 0)
            {
                //Product has been sometimes shipped in the past even when RA2 processor did not have zone.
                // It was causing linkage issues as well as assertions if the processor is removed from the project
                // Hence the solution is to delete the Processor if not associated with any zone.
                result = DeleteDevice(enclosureDevice);
            }
            else if (
             (enclosureDevice.DeviceClassType == DeviceClassType.SerialBus
              && (!enclosureDevice.GetSwitchLegControllers().Any() //RRST-3386, Serial bus device with no switch leg controller
                 || enclosureDevice.GetSwitchLegControllers().Any(swlc => swlc.AssignedSwitchLeg == null)))) //RRST-3387, Serial Bus device with invalid switch leg controller
            {
                // Reported only, as FixRecommended, with a message naming the device and its area;
                // the device is not changed.
                result = GetInvalidModelInfoIntegrityIssue(enclosureDevice);
            }
            else if (!enclosureDevice.GetAssignedZonables().Any() && enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.EnclosureDevice_AWN) //SSRF-2322 & SSRF-2920 & DBINT0000602
            //Would have been nice to keep a UI way to associate Zonable to the device, in case if no Zonable id assigned.
            //Cannot be done now due to SSRF-3159.
            {
                // Only EnclosureDevice_AWN devices are handled by this branch.
                Log.LogInformation("Database Integrity | Device does not have associated Zonable | enclosureDeviceId: {EnclosureDeviceId}, ObjectType: {ObjectType}", enclosureDevice.Id, enclosureDevice.ObjectType);
                // Removes the device, or its whole enclosure when it is the enclosure's only
                // device.
                DeleteDeviceWithoutZonable(enclosureDevice);
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.AWNMissingAssignedZonable, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            else if (enclosureDevice.IsActivationSupported && enclosureDevice.SerialNumberState == SerialNumberState.Verified && enclosureDevice.ControllingProcessor == null)
            {
                Log.LogInformation("Database Integrity | Device is activated but controlling processor is missing | enclosureId: {EnclosureDeviceId}, ObjectType: {ObjectType}", enclosureDevice.Id, enclosureDevice.ObjectType);
                // Only the serial number state is reset below; no controlling processor is
                // assigned.
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ControllingProcessorMissingForActivatedDevice, DatabaseIntegrityIssueFixStatus.Fixed);
                enclosureDevice.SerialNumberState = SerialNumberState.Unknown; // Issue: Device was shown as FreshOut in UI, but processor backup could not be created/sent
            }
            else if (enclosureDevice.ModelInfo.ButtonGroupInfoList.Any() && !enclosureDevice.ChildButtonGroups.Any())
            {
                // Ra1 xlat3 pegasus has no button group. so we should not check if modelinfo expects button group and control station device does not contain button group
                result = CheckAndFixButtonGroupMissingIntegrityIssue(enclosureDevice);
            }
            else if (enclosureDevice.ChildButtons.Any(button => !button.ButtonInfoId.HasValue) &&
                     enclosureDevice.ModelInfo.ButtonInfoList.Count == enclosureDevice.ChildButtons.Count)
            {
                // Reached only when some button lacks ButtonInfoId and the button and info counts
                // match, which the position-based pairing in CheckAndFixButtonInfoMissing relies
                // on.
                result = CheckAndFixButtonInfoMissing(enclosureDevice);
            }

            if (result != null)
            {
                // Overwrites whatever description the chosen branch set, such as the path message
                // from GetInvalidModelInfoIntegrityIssue.
                result.IssueDescription = UILanguageReader.GetString(I18NStringKey.LG36264_GAll_S_Txt_EnclosureDeviceIntegrityIssue);
            }

            return result;
        }

        /// <summary>
        /// Deletes the device when its enclosure holds other devices; otherwise deletes the
        /// enclosure itself. BelridorParent must be an Enclosure, or the cast throws.
        /// </summary>
        private static void DeleteDeviceWithoutZonable(EnclosureDevice enclosureDevice)
        {
            if (((Enclosure)enclosureDevice.BelridorParent).ObservableEnclosureDevices.Count > 1)
            {
                enclosureDevice.Delete();
                Log.LogInformation("Database Integrity |AWNMissingAssignedZonable| Deleted EnclosureDevice Id: {EnclosureDeviceId}", enclosureDevice.Id);
            }
            else // RRST-3387, serial bus case. But if we reach here, the device has no zones, so it will have no parent either, that's why this check
            {    // cannot be moved up to recursive delete doevice checks
                enclosureDevice.BelridorParent.Delete();
                Log.LogInformation("Database Integrity |AWNMissingAssignedZonable| Deleted Enclosure Id: {EnclosureId}", enclosureDevice.BelridorParent.Id);
            }
        }

        // WIP-1547: Duplicate serial numbers can exist in projects inherited from earlier versions.
        // Resolve the issue by invalidating the serial numbers used by more than one enclosure device.
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForDuplicateEnclosureSerialNumbers()
        {
            DatabaseIntegrityIssueDetail result = null;
            Project currentProject = Project.Fetch();
            // Groups all enclosure devices of the project by serial number and keeps groups of two
            // or more; 0 is left out, being the value given below to devices whose number is
            // cleared. Example: devices A, B and C share 42 and D has 0: one group of A, B and C.
            IEnumerable<IGrouping<uint, EnclosureDevice>> duplicateSerialNumberGroups = currentProject.GetRootArea().GetAllEnclosureDevices().ToList()
                .GroupBy(e => e.SerialNumber).Where(g => g.Count() > 1 && g.Key != 0);
            // Nothing is changed and null is returned when no serial number is shared.
            if (!duplicateSerialNumberGroups.Any())
            {
                return result;
            }

            try
            {
                var modifiedDevicePaths = new List<string>();
                foreach (IGrouping<uint, EnclosureDevice> duplicateSerialNumberGroup in duplicateSerialNumberGroups)
                {
                    // If the duplicates include a verified device, keep its serial number so programming already done
                    // against that device is not rendered useless.
                    EnclosureDevice deviceToKeep = duplicateSerialNumberGroup.ToList().Where(e => e.SerialNumberState == SerialNumberState.Verified).FirstOrDefault()
                        ?? duplicateSerialNumberGroup.First();
                    // Every device but the kept one gets serial number 0 and state Unknown.
                    // Continuing the example, if only B is Verified, B keeps 42 and A and C are
                    // cleared; no verified device lost its number, so the result is plain Fixed.
                    // If B and C are both Verified, B is kept as the first verified, C is cleared
                    // and listed, and the result is FixAndNotify.
                    foreach (EnclosureDevice duplicateEnclosureDevice in duplicateSerialNumberGroup)
                    {
                        if (ReferenceEquals(duplicateEnclosureDevice, deviceToKeep))
                        {
                            continue;
                        }
                        duplicateEnclosureDevice.SerialNumber = 0;
                        // Only devices that were Verified are listed for the user; the check must
                        // come before the state is reset on the next line.
                        if (duplicateEnclosureDevice.SerialNumberState == SerialNumberState.Verified)
                        {
                            modifiedDevicePaths.Add(duplicateEnclosureDevice.Path.FullPathWithoutRootAreaAndProcessorSystemName);
                        }
                        duplicateEnclosureDevice.SerialNumberState = SerialNumberState.Unknown;
                    }
                }

                if (modifiedDevicePaths.Count > 0)
                {
                    result = new DatabaseIntegrityIssueDetail(currentProject, DatabaseIntegrityIssueType.DuplicateEnclosureDeviceSerialNumber, DatabaseIntegrityIssueFixStatus.FixAndNotify);
                    // The paths are joined with newlines into one localized warning.
                    result.IssueDescription = UILanguageReader.GetString(I18NStringKey.LG36984_Gll_S_Txt_DuplicateEnclosureDeviceSerialNumber, string.Join("\n", modifiedDevicePaths));
                }
                else
                {
                    // Fixed without a message, because no verified device changed.
                    result = new DatabaseIntegrityIssueDetail(currentProject, DatabaseIntegrityIssueType.DuplicateEnclosureDeviceSerialNumber, DatabaseIntegrityIssueFixStatus.Fixed);
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Exception occur while trying to set duplicate Enclosure Device(s) serial number to 0.");
                result = new DatabaseIntegrityIssueDetail(currentProject, DatabaseIntegrityIssueType.DuplicateEnclosureDeviceSerialNumber, DatabaseIntegrityIssueFixStatus.NotFixed);
            }

            return result;
        }
        /// <summary>
        /// Processor check: missing model info, or else a serial-bus processor, which is reported
        /// as having invalid model info. Both only report, as FixRecommended, and a non-null result
        /// gets the generic processor description instead of the branch's message.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForProcessor(Processor processor)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (processor.ModelInfo == null)
            {
                result = GetModelInfoMissingIntegrityIssue(processor);
            }
            else if (processor.DeviceClassType == DeviceClassType.SerialBus)
            {
                result = GetInvalidModelInfoIntegrityIssue(processor);
            }
            if (result != null)
            {
                result.IssueDescription = UILanguageReader.GetString(I18NStringKey.LG36266_GAll_S_Txt_ProcessorIntegrityIssue);
            }

            return result;
        }

        /// <summary>
        /// Resets to the zone's default warm-dim curve every preset assignment of this chroma zone
        /// whose WarmDimCurveId parameter is not valid for the zone; assignments without that
        /// parameter are left alone. One Fixed detail is returned however many assignments changed,
        /// and issueFound ensures it is created once. Example: three assignments with curve ids
        /// valid, invalid and invalid: two are set to the default id and one detail is returned.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForChromazone(ChromaZone chromaZone)
        {
            DatabaseIntegrityIssueDetail integrityIssue = null;
            bool issueFound = false;
            var issueType = DatabaseIntegrityIssueType.InvalidWarmDimCurveForChromazonePresetAssignment;

            chromaZone.GetAllAssociatedPresetAssignments().ForEach(assignment =>
            {
                // A null parameter means the assignment carries no warm-dim curve and needs
                // nothing.
                var parameter = assignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.WarmDimCurveId);

                if (parameter != null)
                {
                    var parameterValue = parameter.ParameterValue;
                    if (!chromaZone.IsWarmDimCurveIdValid(parameterValue))
                    {
                        // The default curve's Id is stored as an int parameter value.
                        parameterValue = (int)chromaZone.DefaultWarmDimCurveInfo.Id;
                        assignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.WarmDimCurveId, parameterValue);
                        Log.LogInformation("Database Integrity | InvalidWarmDimCurveForChromazonePresetAssignment | chromaZoneID : {ChromaZoneId} | chromaZoneName : {ChromaZoneName} | presetAssignmentID: {PresetAssignmentId} | chromaZonePath: {ChromaZonePath} | presetAssignmentPath: {PresetAssignmentPath} | valid WarmdimcurveId({WarmDimCurveId}) is assigned to Chromazone preset assignment", chromaZone.Id, chromaZone.Name, assignment.Id, chromaZone.Path.FullPathWithoutRootAreaAndProcessorSystemName, assignment.Path.FullPathWithoutRootAreaAndProcessorSystemName, parameterValue);

                        if (!issueFound)
                        {
                            issueFound = true;
                            integrityIssue = new DatabaseIntegrityIssueDetail(issueType, DatabaseIntegrityIssueFixStatus.Fixed);
                        }
                    }
                }
            });

            return integrityIssue;
        }

        /// <summary>
        /// Control station device check that applies only the first of: missing model info, missing
        /// button groups, more button groups than the model lists, buttons without button info when
        /// the counts match, or a model with sensors while the device has none. A non-null result
        /// always gets the generic control-station-device description, replacing the branch's own.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForCSD(ControlStationDevice controlstationDevice)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (controlstationDevice.ModelInfo == null)
            {
                result = GetModelInfoMissingIntegrityIssue(controlstationDevice);
            }
            // Device created before and had a ButtonGroupInfo that had multiple buttons is now a new type of device that has-
            // a. ButtonGroup for each of its button while also having no buttoninfo list to supply overall number of buttons in a group b. Extra button group then expected.
            // this creates an issue. Creating a new button group which will be already present and hence need to be cleared.
            // Fix for devices already having modelinfo still using button group versus the data having the one defined in the model
            else if (controlstationDevice.ModelInfo.ButtonGroupInfoList.Any() && !controlstationDevice.ChildButtonGroups.Any())
            {
                result = CheckAndFixButtonGroupMissingIntegrityIssue(controlstationDevice);
            }
            else if (controlstationDevice.ChildButtonGroups.Count > controlstationDevice.ModelInfo.ButtonGroupInfoList.Count)
            {
                // Deletes the groups it selects as extra, with their buttons.
                result = CheckAndFixExtraButtonGroupIntegrityIssue(controlstationDevice);
            }
            else if (controlstationDevice.ChildButtons.Any(button => !button.ButtonInfoId.HasValue) &&
                     controlstationDevice.ModelInfo.ButtonInfoList.Count == controlstationDevice.ChildButtons.Count)
            {
                result = CheckAndFixButtonInfoMissing(controlstationDevice);
            }
            else if (controlstationDevice.ModelInfo.SensorInfoList.Count != 0 && controlstationDevice.GetSensors().Count == 0)
            {
                // The model lists sensors but the device has none, so the missing sensor is added.
                result = FixChildSensorIntegrityIssue(controlstationDevice);
            }

            if (result != null)
            {
                result.IssueDescription = UILanguageReader.GetString(I18NStringKey.LG36322_GAll_S_Txt_ControlstationDeviceIntegrityIssue);
            }

            return result;
        }

        /// <summary>
        /// Pairs each child button group with the model's ButtonGroupInfo of the same
        /// ButtonGroupNumber and repairs the groups whose ButtonGroupInfoId points elsewhere;
        /// groups whose number has no info are ignored. Returns null when model info is missing or
        /// nothing mismatches. Otherwise returns Fixed, or NotFixed with a path message if any step
        /// throws, leaving groups already repaired as they are.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixMismatchedButtonGroupInfoId(ControlStationDevice controlstationDevice)
        {
            if (controlstationDevice.ModelInfo == null)
            {
                return null;
            }

            // Find button groups whose ButtonGroupInfoId doesn't match the correct ModelInfo ID
            var mismatchedGroups = controlstationDevice.ChildButtonGroups
                .Select(bg => (ButtonGroup: bg,
                               ModelInfo: controlstationDevice.ModelInfo.ButtonGroupInfoList
                                   .FirstOrDefault(info => info.ButtonGroupNumber == bg.ButtonGroupNumber)))
                .Where(x => x.ModelInfo != null && x.ButtonGroup.ButtonGroupInfoId != x.ModelInfo.Id)
                .ToList();

            if (mismatchedGroups.Count == 0)
            {
                return null;
            }

            var issueType = DatabaseIntegrityIssueType.ButtonGroupInfoIdMismatch;
            // One log line for the device, written before any group is changed.
            Log.LogInformation("Database Integrity | {IssueType} | Device: {DeviceId}, ObjectType: {ObjectType}, Path: {DevicePath}", issueType, controlstationDevice.Id, controlstationDevice.ObjectType, controlstationDevice.Path.FullPathWithoutRootAreaAndProcessorSystemName);

            try
            {
                foreach (var (buttonGroup, correctInfo) in mismatchedGroups)
                {
                    // The row is changed in tblButtonGroup directly, so the in-memory group still
                    // holds the old id until it is reloaded below.
                    IntegrityCheckerUtils.ExecuteNonQuery($"UPDATE tblButtonGroup SET ButtonGroupInfoID = {correctInfo.Id} " +
                                                          $"WHERE ButtonGroupID = {buttonGroup.Id}");

                    // Remove stale cache entry
                    var buttonGroupId = buttonGroup.Id;
                    // Removed from the device's child list without deleting it, so the row updated
                    // above survives, and then evicted from the cache so the Fetch below reads the
                    // row again instead of returning the stale object. Events stay on, so the order numbers are renumbered.
                    controlstationDevice.ChildButtonGroups.RemoveItemWithoutDelete(buttonGroup, suppressListchangedEvent: false);
                    Cache.GetCache().Remove(buttonGroup);

                    // Reload from database so the cache entry has the corrected data from the UPDATE above.
                    var freshButtonGroup = ButtonGroup.Fetch(buttonGroupId);
                    // The fresh object goes back into the device's list, so the device ends with
                    // the same groups, each carrying the corrected info id.
                    controlstationDevice.ChildButtonGroups.LoadItem(freshButtonGroup);
                }
                return new DatabaseIntegrityIssueDetail(issueType, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
                return new DatabaseIntegrityIssueDetail(controlstationDevice, issueType, DatabaseIntegrityIssueFixStatus.NotFixed,
                                                        UILanguageReader.GetString(I18NStringKey.L36829_GAll_S_Txt_ControlStationIntegrity, controlstationDevice.Path.FullPathWithoutRootAreaAndProcessorSystemName));
            }
        }

        /// <summary>
        /// Asks the device to add its missing child sensor; returns Fixed on success and
        /// FixRecommended with a path message on failure.
        /// </summary>
        private static DatabaseIntegrityIssueDetail FixChildSensorIntegrityIssue(ControlStationDevice controlstationDevice)
        {
            DatabaseIntegrityIssueDetail result;
            try
            {
                Log.LogInformation("Database Integrity | ChildSensorMissing | ControlStationDeviceId: {ControlStationDeviceId}, ObjectType: {ObjectType}", controlstationDevice.Id, controlstationDevice.ObjectType);
                controlstationDevice.AddMissingChildSensor();
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ChildSensorMissing, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                result = new DatabaseIntegrityIssueDetail(controlstationDevice, DatabaseIntegrityIssueType.ChildSensorMissing, DatabaseIntegrityIssueFixStatus.FixRecommended,
                                                          UILanguageReader.GetString(I18NStringKey.L36902_GAll_S_Txt_ButtoninfoMissing, controlstationDevice.Path.FullPathWithoutRootAreaWithDisplayName));
                Log.LogError(exception);
            }
            return result;
        }

        /// <summary>
        /// Chooses at most one repair for a preset assignment, in order: a GotoLevel with a
        /// SwitchedLevelPresetId parameter is converted; a live assignment without an assignable
        /// object is deleted; a dimmed GotoLevel with an OnLevel parameter is converted; then the
        /// first of an invalid shade toggle, an assignment command group of None, a white-tune
        /// smart lamp with missing parameters, or a GoToLoadState with conflicting parameters.
        /// Every path logs a found issue through LogPresetAssignmentIssue.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForPresetAssignment(PresetAssignment presetAssignment)
        {
            DatabaseIntegrityIssueDetail result = null;

            // Tested before the assignable object is read, so this conversion also applies to
            // assignments whose assignable object is missing.
            if ((presetAssignment.AssignmentCommandType == AssignmentCommandType.GotoLevel))
            {
                if (presetAssignment.GetChildAssignmentCommandParameters().Any(parameter =>
                        parameter.ParameterType == AssignmentCommandParameterType.SwitchedLevelPresetId))
                {
                    result = HandleGotoSwitchedLevel(presetAssignment);
                    // Returns at once, so none of the checks below run on the converted
                    // assignment.
                    return LogPresetAssignmentIssue(presetAssignment, result);
                }
            }

            if (presetAssignment.AssignableObject == null)
            {
                // The assignment is deleted and nothing else is checked.
                if (!presetAssignment.IsDeleted)
                {
                    result = HandleMissingAssignableObject(presetAssignment);
                }
            }
            else
            {
                if (presetAssignment.AssignableObject.ControlType == ControlType.Dimmed &&
                    presetAssignment.AssignmentCommandType == AssignmentCommandType.GotoLevel &&
                    presetAssignment.GetChildAssignmentCommandParameters().Any(parameter =>
                        parameter.ParameterType == AssignmentCommandParameterType.OnLevel))
                {
                    result = HandleDimmedControlType(presetAssignment);
                    // Returns at once as well; the remaining checks are skipped for this
                    // assignment.
                    return LogPresetAssignmentIssue(presetAssignment, result);
                }
                if (presetAssignment.IsShadeTogglePresetAssignmentInvalid())
                {
                    // Assignments whose control type is not valid for open-stop-close-stop
                    // programming are deleted.
                    result = HandleInvalidShadeTogglePreset(presetAssignment);
                }
                else if (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.Unknown)
                {
                    result = HandleUnknownAssignmentCommandGroup(presetAssignment);
                }
                else if (presetAssignment.AssignableObject.ControlType == ControlType.WhiteTuneSmartLamp &&
                         IsWhiteTuneSmartLampMissingParameters(presetAssignment))
                {
                    // The helper tests the same condition again before deleting.
                    result = HandleWhiteTuneSmartLampMissingParameters(presetAssignment);
                }
                else if (presetAssignment.AssignmentCommandType == AssignmentCommandType.GoToLoadState)
                {
                    // May clear one conflicting parameter, or return null when none conflicts.
                    result = HandleGoToLoadState(presetAssignment);
                }
            }

            return LogPresetAssignmentIssue(presetAssignment, result);
        }

        /// <summary>
        /// Logs a found issue with the assignment's id and path and passes the result back
        /// unchanged; for null nothing is logged.
        /// </summary>
        private static DatabaseIntegrityIssueDetail LogPresetAssignmentIssue(PresetAssignment presetAssignment, DatabaseIntegrityIssueDetail result)
        {
            if (result != null)
            {
                Log.LogInformation("Database Integrity | {IssueType} | PresetAssignment: {PresetAssignmentId}, ObjectType: {ObjectType}, Path: {Path} Contains mismatch AssignmentCommandParameter", result.IssueType, presetAssignment.Id, presetAssignment.ObjectType, presetAssignment.Path.FullPathWithoutRootAreaAndProcessorSystemName);
            }

            return result;
        }

        /// <summary>
        /// A parameter holding int.MinValue counts as unaffected. If both PresetEntity and
        /// WarmDimCurveId are set, WarmDimCurveId is cleared; else if PresetSwatch is set but names
        /// no color swatch template of the project, PresetSwatch is cleared. At most one parameter
        /// is cleared per call. Example: PresetEntity 12 and WarmDimCurveId 2 end as PresetEntity
        /// 12 and WarmDimCurveId int.MinValue.
        /// </summary>
        private static DatabaseIntegrityIssueDetail HandleGoToLoadState(PresetAssignment presetAssignment)
        {
            if (AssignmentCommandParameterDoesNotHaveUnaffectedValue(presetAssignment, AssignmentCommandParameterType.PresetEntity)
                && AssignmentCommandParameterDoesNotHaveUnaffectedValue(presetAssignment, AssignmentCommandParameterType.WarmDimCurveId))
            {
                presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.WarmDimCurveId, int.MinValue);
                return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ConflictingGoToLoadStateAssignmentCommandParameters, DatabaseIntegrityIssueFixStatus.Fixed);
            }

            if (AssignmentCommandParameterDoesNotHaveUnaffectedValue(presetAssignment, AssignmentCommandParameterType.PresetSwatch)
                && !Project.Fetch().GetColorSwatchTemplates().Any(template => template.Id == presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.PresetSwatch).ParameterValue))
            {
                presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.PresetSwatch, int.MinValue);
                return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ConflictingGoToLoadStateAssignmentCommandParameters, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            return null;
        }

        /// <summary>
        /// True only when the assignment has a parameter of the given type whose value is not
        /// int.MinValue; a missing parameter and one holding int.MinValue both give false.
        /// </summary>
        private static bool AssignmentCommandParameterDoesNotHaveUnaffectedValue(PresetAssignment presetAssignment, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            return presetAssignment.GetChildAssignmentCommandParameters().Any(parameter =>
                parameter.ParameterType == assignmentCommandParameterType && !(parameter.ParameterValue == int.MinValue));
        }

        /// <summary>
        /// Moves the value of the SwitchedLevelPresetId parameter into an OnLevel parameter: finds
        /// the parameter, deletes it from the child list by index, then sets OnLevel to the same
        /// value. Example: SwitchedLevelPresetId 3 becomes OnLevel 3. The caller reaches this only
        /// when such a parameter exists.
        /// </summary>
        private static DatabaseIntegrityIssueDetail HandleGotoSwitchedLevel(PresetAssignment presetAssignment)
        {
            var technicalParameters = presetAssignment.GetChildAssignmentCommandParameters().First(parameter => parameter.ParameterType == AssignmentCommandParameterType.SwitchedLevelPresetId);
            if(technicalParameters == null)
            {
                return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MismatchedAssignmentCommandParameterType,
                                                                                         DatabaseIntegrityIssueFixStatus.NotFixed);
            }
            var presetId = technicalParameters.ParameterValue;
            // The index is taken from the same child list the delete works on, so the two must
            // stay in step.
            var index = presetAssignment.GetChildAssignmentCommandParameters().IndexOf(technicalParameters);
            presetAssignment.ChildAssignmentCommandParameterList.Delete(index);
            presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.OnLevel, presetId);

            return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MismatchedAssignmentCommandParameterType,
                                                                                     DatabaseIntegrityIssueFixStatus.Fixed);
        }

        /// <summary>
        /// Deletes the assignment and logs its id, still read after Delete.
        /// </summary>
        private static DatabaseIntegrityIssueDetail HandleMissingAssignableObject(PresetAssignment presetAssignment)
        {
            presetAssignment.Delete();
            Log.LogInformation("Database Integrity | Preset Assignment {PresetAssignmentId} deleted. | It had Assignable Object NULL"
                                                            ,presetAssignment.Id);
            return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MissingAssignableObject, DatabaseIntegrityIssueFixStatus.Fixed);
        }
        /// <summary>
        /// Reached for dimmed GotoLevel assignments holding an OnLevel parameter. If a
        /// SwitchedLevelPresetId is also present, the parameters are removed and the assignment
        /// deleted. Otherwise the OnLevel value moves into a SwitchedLevelPresetId parameter and
        /// the command type becomes TurnOn. Example: OnLevel 75 becomes SwitchedLevelPresetId 75
        /// with TurnOn. Returns NotFixed only when no OnLevel is found.
        /// </summary>
        private static DatabaseIntegrityIssueDetail HandleDimmedControlType(PresetAssignment presetAssignment)
        {
            if (presetAssignment.GetChildAssignmentCommandParameters().Any(parameter =>
                parameter.ParameterType == AssignmentCommandParameterType.SwitchedLevelPresetId))
            {
                Log.LogInformation("Database Integrity | Preset Assignment {PresetAssignmentId} deleted. | It had incorrect assignment command group"
                                                                ,presetAssignment.Id);
                int index;
                foreach (var techParameter in presetAssignment.GetChildAssignmentCommandParameters())
                {
                    // Each parameter's index is looked up again in the current child list before
                    // it is deleted.
                    index = presetAssignment.GetChildAssignmentCommandParameters().IndexOf(techParameter);
                    presetAssignment.ChildAssignmentCommandParameterList.Delete(index);
                }
                // The whole assignment goes after its parameters.
                presetAssignment.Delete();
            }
            else
            {
                var paramter = presetAssignment.GetChildAssignmentCommandParameters().FirstOrDefault(parameter =>
                    parameter.ParameterType == AssignmentCommandParameterType.OnLevel);

                if (paramter == null)
                {
                    return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MismatchedAssignmentCommandParameterType,
                                    DatabaseIntegrityIssueFixStatus.NotFixed);
                }

                var level = paramter.ParameterValue;
                var index = presetAssignment.GetChildAssignmentCommandParameters().IndexOf(paramter);

                presetAssignment.ChildAssignmentCommandParameterList.Delete(index);
                presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.SwitchedLevelPresetId, level);
                // The command type changes only after the parameter swap, on this branch alone.
                presetAssignment.AssignmentCommandType = AssignmentCommandType.TurnOn;

                Log.LogInformation("Database Integrity | Preset Assignment {PresetAssignmentId} updated. | It had incorrect assignment command group."
                                                                    ,presetAssignment.Id);

            }


            return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.MismatchedAssignmentCommandParameterType,
                                                                                         DatabaseIntegrityIssueFixStatus.Fixed);
        }

        /// <summary>
        /// Reads the control type and assigned object before Delete so the log can name them; the
        /// detail is Fixed with no message.
        /// </summary>
        private static DatabaseIntegrityIssueDetail HandleInvalidShadeTogglePreset(PresetAssignment presetAssignment)
        {
            var controlType = presetAssignment.AssignableObject.ControlType;
            var assignedObject = presetAssignment.AssignableObject as DomainObjectBase;
            presetAssignment.Delete();
            Log.LogInformation("Database Integrity | Preset Assignment {PresetAssignmentId}, assigned to object: {AssignedObjectId}, ObjectType: {AssignedObjectType} is deleted. | its control type is {AssignedControlType} which is not valid for Open-Stop-Close-Stop programming", 
                                presetAssignment.Id, assignedObject?.Id, assignedObject?.ObjectType, controlType);
            return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ShadeToggleProgrammingContainsInvalidPresetAssignment, DatabaseIntegrityIssueFixStatus.Fixed);
        }

        /// <summary>
        /// Deletes an assignment whose command group is None; if Delete throws, returns
        /// FixRecommended with the generic error text and the assignment attached.
        /// </summary>
        private static DatabaseIntegrityIssueDetail HandleUnknownAssignmentCommandGroup(PresetAssignment presetAssignment)
        {
            try
            {
                presetAssignment.Delete();
                Log.LogInformation("Database Integrity | Preset Assignment {PresetAssignmentId} deleted. It has incorrect assignment command group", presetAssignment.Id);
                return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.UnknownAssignmentCommandGroup, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Database Integrity | Exception occurred while deleting the preset assignment {PresetAssignmentName}", presetAssignment.Name);
                return new DatabaseIntegrityIssueDetail(presetAssignment, DatabaseIntegrityIssueType.UnknownAssignmentCommandGroup,
                                               DatabaseIntegrityIssueFixStatus.FixRecommended,
                                               UILanguageReader.GetString(I18NStringKey.LG36321_GAll_S_Txt_UnexpectedExceptionMessage));
            }
        }

        /// <summary>
        /// Deletes a white-tune smart lamp assignment that lacks required parameters and returns
        /// FixAndNotify with a message naming the control station device's path, its first
        /// associated area and its name. The condition is tested again here, so a call for a
        /// complete assignment returns null. The reported issue type is
        /// SingleActionProgrammingModelMissingPreset.
        /// </summary>
        private static DatabaseIntegrityIssueDetail HandleWhiteTuneSmartLampMissingParameters(PresetAssignment presetAssignment)
        {
            if (IsWhiteTuneSmartLampMissingParameters(presetAssignment))
            {
                try
                {
                    var issueType = DatabaseIntegrityIssueType.SingleActionProgrammingModelMissingPreset;
                    var fixStatus = DatabaseIntegrityIssueFixStatus.FixAndNotify;
                    var path = presetAssignment.ControlStationDevice?.DisplayPathWithoutRootArea;
                    // When ControlStationDevice is null, the path, area and device name are all
                    // null.
                    var area = presetAssignment.ControlStationDevice?.GetAssociatedAreas()[0].DisplayName;
                    var deviceName = presetAssignment.ControlStationDevice?.DisplayName;
                    var issueDescription = UILanguageReader.GetString(I18NStringKey.L36934_GAll_WarningMessage_WhiteTuneSmartLampProgrammingCorrupt, path, area, deviceName);
                    // The message is built before Delete; the deleted assignment is still attached
                    // to the detail.
                    presetAssignment.Delete();

                    return new DatabaseIntegrityIssueDetail(presetAssignment, issueType, fixStatus, issueDescription);
                }
                catch (Exception exception)
                {
                    Log.LogError(exception, "Database Integrity | Exception occurred while deleting the preset assignment {PresetAssignmentName}", presetAssignment.Name);
                    return new DatabaseIntegrityIssueDetail(presetAssignment, DatabaseIntegrityIssueType.SingleActionProgrammingModelMissingPreset,
                                                            DatabaseIntegrityIssueFixStatus.FixRecommended, UILanguageReader.GetString(I18NStringKey.LG36321_GAll_S_Txt_UnexpectedExceptionMessage));
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up, for the assignment's control type and command type, the parameter types that
        /// must be present, and returns true when any of them is missing. Example: the map requires
        /// two types and the assignment has only one, so the result is true. The indexer throws for
        /// a control type absent from the map, and First throws when the command type has no entry.
        /// </summary>
        private static bool IsWhiteTuneSmartLampMissingParameters(PresetAssignment presetAssignment)
        {
            List<AssignmentCommandParameterType> originalParameterTypeList = presetAssignment.GetAssignmentCommandParameterType();
            var controlType = presetAssignment.AssignableObject.ControlType;
            var commandType = presetAssignment.AssignmentCommandType;

            return !ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandParameterReferenceMap[controlType]
                .First(x => x.Key == commandType).Value.TrueForAll(parameter => originalParameterTypeList.Contains(parameter));
        }

        /// <summary>
        /// Sensors are checked only for missing model info; a result gets the generic sensor
        /// description.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForSensor(Sensor sensor)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (sensor.ModelInfo == null)
            {
                result = GetModelInfoMissingIntegrityIssue(sensor);
            }
            if (result != null)
            {
                result.IssueDescription = UILanguageReader.GetString(I18NStringKey.LG36323_GAll_S_Txt_SensorIntegrityIssue);
            }

            return result;
        }

        /// <summary>
        /// Deletes an ALDSensor that has no parent and reports it as Fixed.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetIntegrityIssueForALDSensor(ALDSensor aldsensor)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (aldsensor.BelridorParent == null)
            {
                aldsensor.Delete();
                Log.LogInformation("Database Integrity | {IssueType} | ALDSensor: {ALDSensorId}", DatabaseIntegrityIssueType.BelridorParentMissing, aldsensor.Id);
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.BelridorParentMissing, DatabaseIntegrityIssueFixStatus.Fixed);
            }

            return result;
        }

        /// <summary>
        /// Reports missing model info without changing anything, always as FixRecommended with the
        /// generic unexpected-error text; every caller in this class then replaces that text with
        /// its own device-kind description.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetModelInfoMissingIntegrityIssue(ProjectDomainObjectBase device)
        {
            const DatabaseIntegrityIssueType issueType = DatabaseIntegrityIssueType.MissingModelInfo;
            Log.LogInformation("Database Integrity | {IssueType} | Device: {DeviceId}, ObjectType: {ObjectType}, Path: {DevicePath}", issueType, device.Id, device.ObjectType, device.Path.FullPathWithoutRootAreaAndProcessorSystemName);
            // Comes in a legacy database, It isn't resolvable as it is missing in the EDT.
            // Other cases where Model Info is missing it is because it isn't available in the
            // current ProductType (could be because of limited device support).
            return new DatabaseIntegrityIssueDetail(device, issueType, DatabaseIntegrityIssueFixStatus.FixRecommended, UILanguageReader.GetString(I18NStringKey.LG36321_GAll_S_Txt_UnexpectedExceptionMessage));
        }

        /// <summary>
        /// Deletes the device's button groups selected as extra, with the buttons assigned to them,
        /// with cascading shadow deletes turned off. A group is selected when no entry of the
        /// model's ButtonGroupInfoList has an Id equal to its ButtonGroupInfoId. A failure
        /// gives FixRecommended with a path message, and the deletions made before it remain.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixExtraButtonGroupIntegrityIssue(DomainDeviceBase device)
        {
            const DatabaseIntegrityIssueType issueType = DatabaseIntegrityIssueType.ExtraButtonGroup;
            Log.LogInformation("Database Integrity | {IssueType} | Device: {DeviceId}, ObjectType: {ObjectType}, Path: {DevicePath}", issueType, device.Id, device.ObjectType, device.Path.FullPathWithoutRootAreaAndProcessorSystemName);

            DatabaseIntegrityIssueDetail fixResult;
            try
            {
                foreach (var extraButtonGroup in device.ChildButtonGroups.Where(buttonGroup=>!device.ModelInfo.ButtonGroupInfoList.Any(info=>buttonGroup.ButtonGroupInfoId ==info.Id)).ToList())
                //delete the extra button group, that is whose 'ButtonGroupInfoId != ModelInfo.ButtonGroupInfoList.entry.Id '
                //Also Delete buttongroupdevice button from button table as well
                {
                    extraButtonGroup.Delete();
                    // The buttons are matched to the group with == through ButtonGroupAssignedTo
                    // and copied with ToList before deleting.
                    foreach (var button in device.ChildButtons.Where(button => button.ButtonGroupAssignedTo == extraButtonGroup).ToList())
                    {
                        button.Delete();
                    }
                }
                fixResult = new DatabaseIntegrityIssueDetail(issueType, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                fixResult = new DatabaseIntegrityIssueDetail(device, issueType, DatabaseIntegrityIssueFixStatus.FixRecommended, UILanguageReader.GetString(I18NStringKey.L36829_GAll_S_Txt_ControlStationIntegrity, device.Path.FullPathWithoutRootAreaAndProcessorSystemName));
                Log.LogError(exception);
            }

            return fixResult;
        }


        /// <summary>
        /// Adds one button group for each ButtonGroupInfo in the device's model info. Callers use
        /// it only when the device has no button groups at all, so no existing group is duplicated.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixButtonGroupMissingIntegrityIssue(DomainDeviceBase device)
        {
            const DatabaseIntegrityIssueType issueType = DatabaseIntegrityIssueType.ButtonGroupMissing;
            Log.LogInformation("Database Integrity | {IssueType} | Device: {DeviceId}, ObjectType: {ObjectType}, Path: {DevicePath}", issueType, device.Id, device.ObjectType, device.Path.FullPathWithoutRootAreaAndProcessorSystemName);

            DatabaseIntegrityIssueDetail fixResult;
            try
            {
                foreach (var controlSationDeviceButtonGroupInfo in device.ModelInfo.ButtonGroupInfoList)
                {
                    device.AddNewButtonGroup(controlSationDeviceButtonGroupInfo);
                }

                fixResult = new DatabaseIntegrityIssueDetail(issueType, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                // Groups added before a failure remain on the device.
                fixResult = new DatabaseIntegrityIssueDetail(device, issueType, DatabaseIntegrityIssueFixStatus.FixRecommended, UILanguageReader.GetString(I18NStringKey.LG36321_GAll_S_Txt_UnexpectedExceptionMessage));
                Log.LogError(exception);
            }

            return fixResult;
        }

        /// <summary>
        /// Reports invalid model info without changing the device; the message names the device's
        /// path and the path of its nearest Area ancestor, which is null when there is none.
        /// </summary>
        private static DatabaseIntegrityIssueDetail GetInvalidModelInfoIntegrityIssue(ProjectDomainObjectBase device)
        {
            const DatabaseIntegrityIssueType issueType = DatabaseIntegrityIssueType.InvalidModelInfo;
            Log.LogInformation("Database Integrity | {IssueType} | Device: {DeviceId}, ObjectType: {ObjectType}, Path: {DevicePath}", issueType, device.Id, device.ObjectType, device.Path.FullPathWithoutRootAreaAndProcessorSystemName);

            var areaPath = (device.GetAncestorObject((ObjectType.Area)) as Area)?.Path
                .FullPathWithoutRootAreaAndProcessorSystemName;
            return new DatabaseIntegrityIssueDetail(device, issueType, DatabaseIntegrityIssueFixStatus.FixRecommended, UILanguageReader.GetString(I18NStringKey.L36903_GAll_S_Txt_BridgeModelInfoMismatch, device.Path.FullPathWithoutRootAreaAndProcessorSystemName, areaPath));
        }

        /// <summary>
        /// Reports, without repairing, an AdvancedToggleProgrammingModel whose on or off preset is
        /// missing, whose presets have different assignment counts without running a sequence, or
        /// whose presets belong to another parent. All cases use the issue type
        /// AdvancedToggleProgrammingModelMissingPreset with FixRecommended; only the message
        /// differs. Deleted and healthy models return null.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixForATPM(AdvancedToggleProgrammingModel advancedToggleProgrammingModel)
        {
            if (!advancedToggleProgrammingModel.IsDeleted)
            {
                // The path comes from the model's parent, which must be a ProjectDomainObjectBase.
                string fullName = (advancedToggleProgrammingModel.BelridorParent as ProjectDomainObjectBase).Path.FullPathWithoutRootAreaAndProcessorSystemName;

                // The || short-circuits, so the balance check dereferences both presets only once
                // both are known to exist; IsPresetParentMismatched below is likewise reached only
                // with both present.
                if (HasInvalidOnAndOffLevelPresets(advancedToggleProgrammingModel) ||
                    HasUnbalancedAdvancedToggleProgrammingModel(advancedToggleProgrammingModel))
                {
                    Log.LogInformation("Database Integrity | PresetMissingForAdvancedToggleProgrammingModel | ATPMID: {AdvancedToggleProgrammingModelId}, ObjectType: {ObjectType} | Name: {FullPath}", advancedToggleProgrammingModel.Id, advancedToggleProgrammingModel.ObjectType, fullName);

                    return new DatabaseIntegrityIssueDetail(advancedToggleProgrammingModel,
                                                            DatabaseIntegrityIssueType.AdvancedToggleProgrammingModelMissingPreset,
                                                            DatabaseIntegrityIssueFixStatus.FixRecommended,
                                                            UILanguageReader.GetString(I18NStringKey.L36417_GAll_S_Txt_ATPMMissingPreset, fullName));
                }
                else if (IsPresetParentMismatched(advancedToggleProgrammingModel))
                {
                    // The reason text depends on the product type and is inserted into the
                    // mismatch message.
                    I18NStringKey reasonKey = (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product()) ? I18NStringKey.L17011_GALL_Change_Tx_SceneExpandWithFadefighter : I18NStringKey.L895_GAll_S_Txt_SceneExpand;
                    string reason = BelridorI18NReader.GetReader().GetInstance().GetString(reasonKey);

                    Log.LogInformation("Database Integrity | PresetParentMismatchForAdvancedToggleProgrammingModel | ATPMID: {AdvancedToggleProgrammingModelId}, ObjectType: {ObjectType} | Name: {FullPath}",
                                        advancedToggleProgrammingModel.Id, advancedToggleProgrammingModel.ObjectType, fullName);
                    return new DatabaseIntegrityIssueDetail(advancedToggleProgrammingModel, DatabaseIntegrityIssueType.AdvancedToggleProgrammingModelMissingPreset,
                                                                    DatabaseIntegrityIssueFixStatus.FixRecommended,
                                                                    UILanguageReader.GetString(I18NStringKey.L37670_GAll_S_Txt_ATPMPresetParenMismatch, fullName, reason));
                }
            }

            return null;
        }

        private static bool HasInvalidOnAndOffLevelPresets(AdvancedToggleProgrammingModel advancedToggleProgrammingModel)
        {
            // Either preset missing is enough.
            return advancedToggleProgrammingModel.OnLevelPreset == null || advancedToggleProgrammingModel.OffLevelPreset == null;
        }

        /// <summary>
        /// The on preset may be shared, and then its parent is not checked; the off preset must
        /// always have this model as parent.
        /// </summary>
        private static bool IsPresetParentMismatched(AdvancedToggleProgrammingModel advancedToggleProgrammingModel)
        {
            return (!advancedToggleProgrammingModel.OnLevelPreset.IsShared && advancedToggleProgrammingModel.OnLevelPreset.BelridorParent.Id != advancedToggleProgrammingModel.Id) ||
                    advancedToggleProgrammingModel.OffLevelPreset.BelridorParent.Id != advancedToggleProgrammingModel.Id;
        }

        /// <summary>
        /// Example: an on preset with 3 assignments and an off preset with 2, neither running a
        /// sequence, is unbalanced; if either runs a sequence the model is accepted.
        /// </summary>
        private static bool HasUnbalancedAdvancedToggleProgrammingModel(AdvancedToggleProgrammingModel advancedToggleProgrammingModel)
        {
            return advancedToggleProgrammingModel.OnLevelPreset.ObservablePresetAssignments.Count != advancedToggleProgrammingModel.OffLevelPreset.ObservablePresetAssignments.Count
            && !StartsSecurityMode(advancedToggleProgrammingModel);
        }

        /// <summary>
        /// True when either preset has an assignment that runs a Sequence; the off preset is
        /// searched only when the on preset has none.
        /// </summary>
        private static bool StartsSecurityMode(AdvancedToggleProgrammingModel advancedToggleProgrammingModel)
        {
            if (!advancedToggleProgrammingModel.OnLevelPreset.ObservablePresetAssignments.Any(pa =>
                        pa.AssignableObjectType == AssignObjectType.Sequence &&
                        pa.AssignmentCommandType == AssignmentCommandType.Run))
            {
                return advancedToggleProgrammingModel.OffLevelPreset.ObservablePresetAssignments.Any(pa =>
                        pa.AssignableObjectType == AssignObjectType.Sequence &&
                        pa.AssignmentCommandType == AssignmentCommandType.Run);
            }
            return true;
        }

        /// <summary>
        /// Deletes a TimeClockEventScheduleByDay that has no parent; returns NotFixed if Delete
        /// throws.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixOrphanTimeClockEventScheduleByDay(TimeClockEventScheduleByDay schedule)
        {
            DatabaseIntegrityIssueDetail result = null;
            try
            {
                if (schedule.BelridorParent == null)
                {
                    //Otherwise in case of Orphan TCESD system ships to the field which leads to crash.
                    // Orphans are deleted, otherwise info refreshers would get null pointer.
                    Log.LogInformation("Database Integrity | AssociationMissing | CheckAndFixOrphanTimeClockEventScheduleByDay | Deleting Schedule: {ScheduleId}, ObjectType: {ObjectType}", schedule.Id, schedule.ObjectType);
                    schedule.Delete();
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.OrphanTimeClockEventScheduleByDay, DatabaseIntegrityIssueFixStatus.Fixed);
                }
            }
            catch (Exception ex)
            {
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.OrphanTimeClockEventScheduleByDay, DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(ex);
            }

            return result;
        }

        /// <summary>
        /// Deletes a scene controller that has no parent; returns NotFixed if Delete throws.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixOrphanSceneController(SceneController sceneController)
        {
            DatabaseIntegrityIssueDetail result = null;
            try
            {
                if (sceneController.BelridorParent == null)
                {
                    Log.LogInformation("Database Integrity | AssociationMissing | CheckAndFixOrphanSceneController | Deleting SceneController: {SceneControllerId}, ObjectType: {ObjectType}", sceneController.Id, sceneController.ObjectType);
                    sceneController.Delete();
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.OrphanSceneController, DatabaseIntegrityIssueFixStatus.Fixed);
                }
            }
            catch (Exception ex)
            {
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.OrphanSceneController, DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(ex);
            }

            return result;
        }

        /// <summary>
        /// Deletes an emitter that has an integrated controller but no EmitterController. Reported
        /// as FixRecommended even after the delete succeeds.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixCorruptedEmitters(Emitter emitter)
        {
            DatabaseIntegrityIssueDetail result = null;
            try
            {
                if (emitter.EmitterController == null && emitter.HasIntegratedController)
                {
                    //This means this emitter may be part of XQTouch, delete it
                    Log.LogInformation("Database Integrity | AssociationMissing | CheckAndFixCorruptedEmitters | Deleting Emitter: {EmitterName} in Area {ParentArea}", emitter.Name, emitter.ParentArea);
                    emitter.Delete();
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.EmitterMissingController, DatabaseIntegrityIssueFixStatus.FixRecommended);
                }
            }
            catch (Exception ex)
            {
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.EmitterMissingController, DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// A shade zone without a shade group is deleted together with its associated zonables.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixShadeZone(ShadeZone shadeZone)
        {
            DatabaseIntegrityIssueDetail result = null;
            if (shadeZone.ShadeGroupAssignedTo == null)
            {
                Log.LogInformation("Database Integrity | AssociationMissing | {IssueType} | ShadeZoneId: {ShadeZoneId}, ObjectType: {ObjectType}", DatabaseIntegrityIssueType.ShadeGroupMissing, shadeZone.Id, shadeZone.ObjectType);
                shadeZone.DeleteZoneAndAssociatedZonables();
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ShadeGroupMissing, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            return result;
        }

        /// <summary>
        /// Deletes every zonable assigned to the device and then the device's parent enclosure;
        /// returns NotFixed if either step throws.
        /// </summary>
        private static DatabaseIntegrityIssueDetail DeleteDevice(EnclosureDevice enclosureDevice)
        {
            DatabaseIntegrityIssueDetail result = null;
            try
            {
                enclosureDevice.GetAssignedZonables().ForEach((zonable) => zonable.DeleteZonable());
                enclosureDevice.BelridorParent.Delete();
                Log.LogInformation("Database Integrity |ZoneMissing| Deleted Enclosure Id: {EnclosureId}", enclosureDevice.BelridorParent.Id);
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ZoneMissing, DatabaseIntegrityIssueFixStatus.Fixed);
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Exception occur while trying to delete Enclosure Device : {EnclosureDeviceId}", enclosureDevice.Id);
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.ZoneMissing, DatabaseIntegrityIssueFixStatus.NotFixed);
            }
            return result;
        }

        /// <summary>
        /// Deletes an engraving style that has no parent; returns NotFixed if Delete throws.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixOrphanEngravingStyle(EngravingStyle engravingStyle)
        {
            DatabaseIntegrityIssueDetail result = null;
            try
            {
                if (engravingStyle.BelridorParent == null)
                {
                    Log.LogInformation("Database Integrity | AssociationMissing | CheckAndFixOrphanEngravingStyle | Deleting EngravingStyle: {EngravingStyleId}, ObjectType: {ObjectType}", engravingStyle.Id, engravingStyle.ObjectType);
                    engravingStyle.Delete();
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.OrphanEngravingStyle, DatabaseIntegrityIssueFixStatus.Fixed);
                }
            }
            catch (Exception ex)
            {
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.OrphanEngravingStyle, DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(ex);
            }

            return result;
        }

        /// <summary>
        /// Resets this chroma zone's Xid when any other zone in the project has the same one. When
        /// two zones share an Xid, whichever is checked first is reset; whether the second still
        /// clashes depends on the value ResetXid assigns.
        /// </summary>
        private static DatabaseIntegrityIssueDetail CheckAndFixDuplicateXidIssue(ChromaZone chromazone)
        {
            DatabaseIntegrityIssueDetail result = null;

            try
            {
                // Compared by Id so the zone never matches itself.
                bool hasInvalidXid = Project.Instance.GetRootArea().GetAllZones().Any(zone => zone.Id != chromazone.Id && zone.Xid == chromazone.Xid);

                //Assuming the case of multiple chromazones having same XID.

                if (hasInvalidXid == true)
                {
                    Log.LogInformation("Database Integrity | AssociationMissing | DuplicateXidForChromaZone | Reset Xid fro chroma zone: {ChromaZoneId}, ObjectType: {ObjectType}", chromazone.Id, chromazone.ObjectType);
                    chromazone.ResetXid();
                    result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.DuplicateXidForChromaZone, DatabaseIntegrityIssueFixStatus.Fixed);
                }
            }
            catch (Exception ex)
            {
                result = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.DuplicateXidForChromaZone, DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(ex);
            }

            return result;
        }

        #endregion // Private Functions

    }
}

/*
 * Computes the lists of unoccupied light levels and scenes an area offers, and keeps occupancy
 * values consistent across the area tree. Unoccupied lists for areas with children are the union
 * of their children's lists, with entries re-tagged and scene entries renamed or removed; leaf
 * lists come from the assigned occupancy group, with scene entries renamed to the area's own
 * scenes. When a leaf changes a value, it walks up through its ancestors and writes a common value
 * or null into each. When an area with children changes a value, it pushes the value down to its
 * direct children. UpdateAreaScenesCollections recomputes the lists upward along the same path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Microsoft.Extensions.Logging;
using Area = Belridor.Gulliver.DomainObjects.Area;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    public partial class AreaOccupancySettings : NotifiableDependencyObjectBase
    {
        private static IList<ParameterValueDisplayObject> NewOccLevelCollectionBeAdded(AreaModelView areaModelView)
        {
            // Returns the child's own collection unchanged unless it holds an UnaffectedOccLevel
            // entry. In that case it returns a copy, so the child's list is never modified, with
            // each such entry rebuilt under UnaffectedParameter and the same string and value.
            if (areaModelView.AreaOccupancySettings.OccupiedLevelCollection.Any(occLevel => occLevel.DisplayObjectCommand == AssignmentCommandType.UnaffectedOccLevel))
            {
                IList<ParameterValueDisplayObject> listWithOccUnnaffectedOccLevel =
                      new List<ParameterValueDisplayObject>(areaModelView.AreaOccupancySettings.OccupiedLevelCollection);

                for (int i = 0; i < listWithOccUnnaffectedOccLevel.Count(); i++)
                {
                    if (listWithOccUnnaffectedOccLevel[i].DisplayObjectCommand == AssignmentCommandType.UnaffectedOccLevel)
                    {
                        // The entry is replaced by a new object rather than changed in place, so
                        // the child's collection keeps its original command.
                        listWithOccUnnaffectedOccLevel[i] =
                            new ParameterValueDisplayObject(listWithOccUnnaffectedOccLevel[i].DisplayString, listWithOccUnnaffectedOccLevel[i].DisplayValue, AssignmentCommandType.UnaffectedParameter);
                    }
                }

                return listWithOccUnnaffectedOccLevel;
            }
            return areaModelView.AreaOccupancySettings.OccupiedLevelCollection;
        }

        private static void ReplaceAreaSceneWithOccupancySceneName(List<ParameterValueDisplayObject> levelCollection)
        {
            // The cast to uint relies on OccupancyScenes having uint as its underlying type. Each
            // scene number is then compared against every entry's value cast to uint.
            IEnumerable<uint> occupancySceneValues = Enum.GetValues(typeof(OccupancyScenes)).Cast<uint>();
            ParameterValueDisplayObject sceneParameterValueDisplayObject = null;
            int sceneIndex = 0;
            foreach (int occupancySceneNumber in occupancySceneValues)
            {
                sceneParameterValueDisplayObject = levelCollection.Where(i => (uint)i.DisplayValue == occupancySceneNumber).FirstOrDefault();
                if (sceneParameterValueDisplayObject != null)
                {
                    // The index of the first match is taken before removal. All duplicates lie at
                    // or after it, so inserting there keeps the first position. For example, [X,
                    // S, Y, S] becomes [X, S', Y], where S' is a single entry named from the enum,
                    // with S's value and command.
                    sceneIndex = levelCollection.IndexOf(sceneParameterValueDisplayObject);
                    levelCollection.RemoveAll(i => (uint)i.DisplayValue == occupancySceneNumber);
                    levelCollection.Insert(sceneIndex, new ParameterValueDisplayObject(((OccupancyScenes)occupancySceneNumber).GetValueString(), sceneParameterValueDisplayObject.DisplayValue, sceneParameterValueDisplayObject.DisplayObjectCommand));
                }
            }
        }

        /// <summary>
        /// Drops every entry whose value equals any OccupancyScenes value, leaving only plain
        /// levels.
        /// </summary>
        private static void RemoveAllScenes(List<ParameterValueDisplayObject> levelCollection)
        {
            IEnumerable<uint> occupancySceneValues = Enum.GetValues(typeof(OccupancyScenes)).Cast<uint>();
            foreach (int occupancySceneNumber in occupancySceneValues)
            {
                levelCollection.RemoveAll(i => (uint)i.DisplayValue == occupancySceneNumber);
            }
        }

        #region Private functions

        public bool HasQSGAndAfterHours()
        {
            // Returns true only when the area's control type is AfterHours and at least one of its
            // device model views has control station info whose type satisfies IsQsg. In every
            // other case it returns false.
            if (AssociatedAreaModelView.Area.AreaOccupancyControlType == Area.OccupancyControlType.AfterHours)
            {
                DeviceModelViewBase controlStationDeviceModelView = AssociatedAreaModelView.DeviceModelViewCollection.FirstOrDefault(controlStationDeviceModelView =>
                                                                                                                                      controlStationDeviceModelView.ControlStationDeviceInfo != null
                                                                                                                                                    && controlStationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsQsg());
                if (controlStationDeviceModelView != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a fresh list on each call; callers store the result themselves. A leaf with no
        /// occupancy group returns an empty list and raises no change notification.
        /// </summary>
        private List<ParameterValueDisplayObject> CalculateUnoccupiedLevelCollection()
        {
            List<ParameterValueDisplayObject> unoccupiedLevelCollection = new List<ParameterValueDisplayObject>();
            Area area = AssociatedAreaModelView.Area;

            if (!AssociatedAreaModelView.Area.IsLeaf)
            {
                foreach (var childAreaModelView in AssociatedAreaModelView.AreaModelViewCollection)
                {
                    // Union keeps first-seen order and drops entries that compare equal. Children
                    // with identical options therefore contribute each option only once.
                    unoccupiedLevelCollection = unoccupiedLevelCollection.Union(NewUnOccLevelCollectionBeAdded(childAreaModelView)).ToList();
                }

                // Scene entries are stripped entirely when HasQSGAndAfterHours is true; otherwise
                // they stay but are given occupancy scene names.
                if (HasQSGAndAfterHours())
                {
                    RemoveAllScenes(unoccupiedLevelCollection);
                }
                else
                {
                    ReplaceAreaSceneWithOccupancySceneName(unoccupiedLevelCollection);
                }

                RefreshUnoccupiedLevelCollectionProperties();
            }
            else if (area.OccupancyGroupAssignedTo != null)
            {
                // Area is a leaf node.
                // the collection send back needs to be from occ level, but used an unocc level.
                unoccupiedLevelCollection = area.OccupancyGroupAssignedTo.GetListOfDisplayParameterValues(AssignmentCommandGroup.UnoccupiedLevel).ToList();
                // Renames or removes scene entries in place, based on the scenes this area
                // actually has.
                ReplaceOccupancyScenesNameWithAreaScenes(unoccupiedLevelCollection);
                RefreshUnoccupiedLevelCollectionProperties();
            }

            return unoccupiedLevelCollection;
        }

        /// <summary>
        /// Notifies both the full unoccupied collection and its variant without the unaffected
        /// parameter, since both depend on the same computed list.
        /// </summary>
        private void RefreshUnoccupiedLevelCollectionProperties()
        {
            RaisePropertyChangedEventAsync("UnoccupiedLevelCollection");
            RaisePropertyChangedEventAsync("UnoccupiedLevelCollectionWithoutUnaffectedParameter");
        }

        private static IList<ParameterValueDisplayObject> NewUnOccLevelCollectionBeAdded(AreaModelView areaModelView)
        {
            // Mirrors NewOccLevelCollectionBeAdded for unoccupied levels: it copies the list only
            // when an UnaffectedUnoccLevel entry exists and re-tags those entries as
            // UnaffectedUnoccParameter.
            if (areaModelView.AreaOccupancySettings.UnoccupiedLevelCollection.Any(unoccLevel => unoccLevel.DisplayObjectCommand == AssignmentCommandType.UnaffectedUnoccLevel))
            {
                IList<ParameterValueDisplayObject> listWithOccUnnaffectedUnoccLevel =
                      new List<ParameterValueDisplayObject>(areaModelView.AreaOccupancySettings.UnoccupiedLevelCollection);

                for (int i = 0; i < listWithOccUnnaffectedUnoccLevel.Count(); i++)
                {
                    if (listWithOccUnnaffectedUnoccLevel[i].DisplayObjectCommand == AssignmentCommandType.UnaffectedUnoccLevel)
                    {
                        listWithOccUnnaffectedUnoccLevel[i] = 
                            new ParameterValueDisplayObject(listWithOccUnnaffectedUnoccLevel[i].DisplayString, listWithOccUnnaffectedUnoccLevel[i].DisplayValue, AssignmentCommandType.UnaffectedUnoccParameter);
                    }
                }

                return listWithOccUnnaffectedUnoccLevel;
            }
            return areaModelView.AreaOccupancySettings.UnoccupiedLevelCollection;
        }

        /// <summary>
        /// Rewrites occupancy-scene entries in place. Each scene the area has is relabelled with
        /// the area scene's display string, and each scene the area lacks is removed. Non-scene
        /// entries keep their position.
        /// </summary>
        private void ReplaceOccupancyScenesNameWithAreaScenes(List<ParameterValueDisplayObject> parameterValueWithOccupancyScenes)
        {
            var areaParameterValues = ((AssignableObjectBase)AssociatedAreaModelView.Area).GetListOfDisplayParameterValues();
            var occupancyScenes = new List<uint>();

            foreach (var area in areaParameterValues)
            {
                // Collects the occupancy scene number that each area scene maps to, so scene
                // entries can be checked against it.
                occupancyScenes.Add(OccupancyScenesExtended.GetOccupancySceneForAreaScene(area.DisplayValue));
            }
            
            IEnumerable<uint> occupancySceneValues = Enum.GetValues(typeof(OccupancyScenes)).Cast<uint>();
            string occupancySceneName = string.Empty;
            // Changes are collected first and applied afterwards, because the list cannot be
            // modified while the foreach enumerates it. A null value marks an entry for removal.
            // Each entry is used as a dictionary key, so Add throws on an entry that equals one
            // already added.
            Dictionary<ParameterValueDisplayObject, ParameterValueDisplayObject> mappedStringListParameterValues = new Dictionary<ParameterValueDisplayObject, ParameterValueDisplayObject>();

            foreach (ParameterValueDisplayObject parameterValue in parameterValueWithOccupancyScenes)
            {
                if (occupancySceneValues.Contains((uint)parameterValue.DisplayValue))
                {
                    if (occupancyScenes.Contains((uint)parameterValue.DisplayValue))
                    {
                        // FirstOrDefault cannot return null here: the value was found in
                        // occupancyScenes, which was built from this same areaParameterValues
                        // list.
                        occupancySceneName = areaParameterValues.Where(i => OccupancyScenesExtended.GetOccupancySceneForAreaScene(i.DisplayValue) == parameterValue.DisplayValue).FirstOrDefault().DisplayString;
                        mappedStringListParameterValues.Add(parameterValue, new ParameterValueDisplayObject(occupancySceneName, parameterValue.DisplayValue, parameterValue.DisplayObjectCommand));
                    }
                    else
                    {
                        mappedStringListParameterValues.Add(parameterValue, null);
                    }
                }
            }

            int index = 0;
            foreach (ParameterValueDisplayObject parameterValue in mappedStringListParameterValues.Keys)
            {
                // The index is looked up before removal, so the replacement goes back into the
                // slot the original held.
                index = parameterValueWithOccupancyScenes.IndexOf(parameterValue);
                parameterValueWithOccupancyScenes.Remove(parameterValue);
                if (mappedStringListParameterValues[parameterValue] != null)
                {
                    parameterValueWithOccupancyScenes.Insert(index, mappedStringListParameterValues[parameterValue]);
                }
            }
            // Final pass: it drops any entry with a negative value unless its command is None.
            parameterValueWithOccupancyScenes.RemoveAll(parameter => parameter.DisplayValue < 0 && parameter.DisplayObjectCommand != AssignmentCommandType.None);
        }

        /// <summary>
        /// Looks up the display string for a value. If no entry matches, it falls back to the
        /// number formatted in the current culture; for example, 75 with no matching entry yields
        /// "75".
        /// </summary>
        private static string GetParameterDisplayStringForValue(IList<ParameterValueDisplayObject> parameterList,
                                                                int value)
        {
            string parameterDisplayString = string.Empty;
            ParameterValueDisplayObject paramValueDisplayObject = parameterList.FirstOrDefault(level => level.DisplayValue == value);
            if (paramValueDisplayObject != null)
            {
                parameterDisplayString = paramValueDisplayObject.DisplayString;
            }
            else
            {
                parameterDisplayString = value.ToString();
            }
            return parameterDisplayString;
        }

        private void CalculateSensorTimeOut(int totalTime, int manualTime)
        {
            // The sensor timeout is the remainder of the total after the manual part. For example,
            // a total of 900 and a manual time of 60 give 840. No range check is made, so a manual
            // time larger than the total gives a negative result.
            AssociatedAreaModelView.OccupancyGroupModelView.SensorTimeout = totalTime - manualTime;
        }

        private void CalculateAfterHourTimeOut(int totalTime, int warningLevelTimeout)
        {
            // Same subtraction for after-hours: a total of 900 and a warning timeout of 120 give
            // 780.
            AssociatedAreaModelView.OccupancyGroupModelView.AfterHoursTimeout = totalTime - warningLevelTimeout;
        }

        /// <summary>
        /// Walks from the parent up to, but not including, the root; every ancestor on the way must
        /// have a non-null ParentAreaModelView.
        /// </summary>
        private void UpdateParentGracePeriodForLeaf(bool? gracePeriodValue)
        {
            AreaModelView oneAreaUpInHierarchy = AssociatedAreaModelView.ParentAreaModelView;
            while (!oneAreaUpInHierarchy.IsRoot)
            {
                // Check if all children in the leaf have the same value.
                // If not set the parent to null
                if (!oneAreaUpInHierarchy.AreaModelViewCollection.Any(childArea => (childArea != AssociatedAreaModelView) &&
                     childArea.AreaOccupancySettings.GracePeriod != gracePeriodValue &&
                     (childArea.AreaOccupancySettings.AreaOccupancyControlType == Area.OccupancyControlType.Manual ||
                     childArea.AreaOccupancySettings.DoesAreaHaveMixedControlType)))
                {
                    // The backing field is written directly, so the GracePeriod setter's logic is
                    // not run for ancestors. The event is raised only when the value actually
                    // changes.
                    if (oneAreaUpInHierarchy.AreaOccupancySettings.gracePeriod != gracePeriodValue)
                    {
                        oneAreaUpInHierarchy.AreaOccupancySettings.gracePeriod = gracePeriodValue;
                        oneAreaUpInHierarchy.AreaOccupancySettings.RaisePropertyChangedEventAsync("GracePeriod");
                    }
                }
                else
                {
                    // A disagreeing child makes the ancestor mixed. Null is shown as blank, and
                    // the notification is raised even if the field was already null.
                    oneAreaUpInHierarchy.AreaOccupancySettings.gracePeriod = null;
                    oneAreaUpInHierarchy.AreaOccupancySettings.RaisePropertyChangedEventAsync("GracePeriod");
                }
                oneAreaUpInHierarchy = oneAreaUpInHierarchy.ParentAreaModelView;
            }
        }

        private void UpdateParentGracePeriodForNonLeaf(bool? gracePeriodValue)
        {
            // Pushes the value down to the direct children through their property setter, skipping
            // children that already hold it.
            foreach (AreaModelView childArea in AssociatedAreaModelView.AreaModelViewCollection)
            {
                if (childArea.AreaOccupancySettings.GracePeriod != gracePeriodValue)
                {
                    childArea.AreaOccupancySettings.GracePeriod = gracePeriodValue;
                    childArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("GracePeriod");
                }
            }
        }

        private void UpdateParentPreConditionForLeaf(bool? preConditionValue)
        {
            AreaModelView oneAreaUpInHierarchy = AssociatedAreaModelView.ParentAreaModelView;
            while (!oneAreaUpInHierarchy.IsRoot)
            {
                // Check if all children in the leaf have the same value.
                // If not set the parent to null
                if (!oneAreaUpInHierarchy.AreaModelViewCollection.Any(childArea => (childArea != AssociatedAreaModelView) &&
                    childArea.AreaOccupancySettings.PreCondition != preConditionValue &&
                    ((childArea.AreaOccupancySettings.AreaOccupancyControlType == Area.OccupancyControlType.Manual && childArea.AreaOccupancySettings.AreaHasOccupancySensor) ||
                    (!childArea.AreaOccupancySettings.AreaOccupancyControlType.HasValue && childArea.AreaOccupancySettings.AreaHasOccupancySensor))))
                {
                    oneAreaUpInHierarchy.AreaOccupancySettings.preCondition = preConditionValue;
                    oneAreaUpInHierarchy.AreaOccupancySettings.RaisePropertyChangedEventAsync("PreCondition");
                }
                else
                {
                    oneAreaUpInHierarchy.AreaOccupancySettings.preCondition = null;
                    oneAreaUpInHierarchy.AreaOccupancySettings.RaisePropertyChangedEventAsync("PreCondition");
                }
                oneAreaUpInHierarchy = oneAreaUpInHierarchy.ParentAreaModelView;
            }
        }

        private void UpdateParentPreConditionForNonLeaf(bool? preConditionValue)
        {
            // Sets the value on each direct child that differs, through the PreCondition property
            // setter, then raises PreCondition for it.
            foreach (AreaModelView childArea in AssociatedAreaModelView.AreaModelViewCollection)
            {
                if (childArea.AreaOccupancySettings.PreCondition != preConditionValue)
                {
                    childArea.AreaOccupancySettings.PreCondition = preConditionValue;
                    childArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("PreCondition");
                }
            }
        }

        private void UpdateParentOccupiedLevelForLeaf(int? occupiedLevelValue)
        {
            AreaModelView oneAreaUpInHierarchy = AssociatedAreaModelView.ParentAreaModelView;
            while (!oneAreaUpInHierarchy.IsRoot)
            {
                // Check if all children in the leaf have the same value.
                // If not set the parent to some unaffected value
                if (!oneAreaUpInHierarchy.AreaModelViewCollection.Any(childArea => (childArea != AssociatedAreaModelView) &&
                                                                                   childArea.AreaOccupancySettings.OccupiedLevel != occupiedLevelValue))
                {
                    oneAreaUpInHierarchy.AreaOccupancySettings.occupiedLevel = occupiedLevelValue;
                    // The field is written directly and the string is set through
                    // OccupiedLevelString. A null value turns into an empty string, because
                    // Nullable ToString returns an empty string when there is no value.
                    oneAreaUpInHierarchy.AreaOccupancySettings.OccupiedLevelString = occupiedLevelValue.ToString();
                }
                else
                {
                    oneAreaUpInHierarchy.AreaOccupancySettings.occupiedLevel = null;
                    oneAreaUpInHierarchy.AreaOccupancySettings.OccupiedLevelString = null;
                }
                oneAreaUpInHierarchy = oneAreaUpInHierarchy.ParentAreaModelView;
            }
        }

        private void UpdateParentOccupiedLevelForNonLeaf(int? occupiedLevelValue)
        {
            // Only OccupiedLevelString is set on each child that differs; the children's own
            // setter handles the rest. A null value becomes an empty string.
            foreach (AreaModelView childArea in AssociatedAreaModelView.AreaModelViewCollection)
            {
                if (childArea.AreaOccupancySettings.OccupiedLevel != occupiedLevelValue)
                {
                    childArea.AreaOccupancySettings.OccupiedLevelString = occupiedLevelValue.ToString();
                }
            }
        }

        private void UpdateParentWarningLevelForLeaf(int? warningLevel)
        {
            AreaModelView oneAreaUpInHierarchy = AssociatedAreaModelView.ParentAreaModelView;
            while (!oneAreaUpInHierarchy.IsRoot)
            {
                // Check if all children in the leaf have the same value.
                // If not set the parent to some unaffected value
                if (!oneAreaUpInHierarchy.AreaModelViewCollection.Any(childArea => (childArea != AssociatedAreaModelView) &&
                                                                                   childArea.AreaOccupancySettings.WarningLevel != warningLevel))
                {
                    oneAreaUpInHierarchy.AreaOccupancySettings.warningLevel = warningLevel;
                    oneAreaUpInHierarchy.AreaOccupancySettings.WarningLevelString = warningLevel.ToString();
                }
                else
                {
                    oneAreaUpInHierarchy.AreaOccupancySettings.warningLevel = null;
                    oneAreaUpInHierarchy.AreaOccupancySettings.WarningLevelString = null;
                }
                oneAreaUpInHierarchy = oneAreaUpInHierarchy.ParentAreaModelView;
            }
        }

        private void UpdateParentWarningLevelForNonLeaf(int? warningLevelValue)
        {
            // Sets WarningLevelString on each direct child whose WarningLevel differs. A null
            // value becomes an empty string.
            foreach (AreaModelView childArea in AssociatedAreaModelView.AreaModelViewCollection)
            {
                if (childArea.AreaOccupancySettings.WarningLevel != warningLevelValue)
                {
                    childArea.AreaOccupancySettings.WarningLevelString = warningLevelValue.ToString();
                }
            }
        }

        private void UpdateParentUnoccupiedLevelForLeaf(int? unoccupiedLevelValue)
        {
            AreaModelView oneAreaUpInHierarchy = AssociatedAreaModelView.ParentAreaModelView;
            while (!oneAreaUpInHierarchy.IsRoot)
            {
                // Check if all children in the leaf have the same value.
                // If not set the parent to some unaffected value
                if (oneAreaUpInHierarchy.AreaModelViewCollection.Count > 0)
                {
                    if (!oneAreaUpInHierarchy.AreaModelViewCollection.Any(childArea =>
                        (childArea != AssociatedAreaModelView) &&
                        childArea.AreaOccupancySettings.UnoccupiedLevel != unoccupiedLevelValue))
                    {
                        oneAreaUpInHierarchy.AreaOccupancySettings.unoccupiedLevel = unoccupiedLevelValue;
                        oneAreaUpInHierarchy.AreaOccupancySettings.UnoccupiedLevelString = unoccupiedLevelValue.ToString();
                    }
                    else
                    {
                        oneAreaUpInHierarchy.AreaOccupancySettings.unoccupiedLevel = null;
                        oneAreaUpInHierarchy.AreaOccupancySettings.UnoccupiedLevelString = null;
                    }
                }
                oneAreaUpInHierarchy = oneAreaUpInHierarchy.ParentAreaModelView;
            }
        }

        private void UpdateParentUnoccupiedLevelForNonLeaf(int? unoccupiedLevelValue)
        {
            foreach (AreaModelView childArea in AssociatedAreaModelView.AreaModelViewCollection)
            {
                // Unlike the occupied and warning versions, both the UnoccupiedLevel property and
                // its string are set on each differing child.
                if (childArea.AreaOccupancySettings.UnoccupiedLevel != unoccupiedLevelValue)
                {
                    childArea.AreaOccupancySettings.UnoccupiedLevel = unoccupiedLevelValue;
                    childArea.AreaOccupancySettings.UnoccupiedLevelString = unoccupiedLevelValue.ToString();
                }
            }
        }

        public void UpdateAreaScenesCollections()
        {
            // Starts at this area and goes up, so each parent's union reads child collections that
            // were already recomputed on this path. The root is never recomputed.
            AreaModelView currentArea = AssociatedAreaModelView;

            while (!currentArea.IsRoot)
            {
                // The results are stored in the backing fields, not through properties; the
                // Calculate methods raise their own notifications.
                currentArea.AreaOccupancySettings.occupiedLevelCollection = currentArea.AreaOccupancySettings.CalculateOccupiedLevelCollection();
                currentArea.AreaOccupancySettings.unoccupiedLevelCollection = currentArea.AreaOccupancySettings.CalculateUnoccupiedLevelCollection();

                if (currentArea.IsLeaf)
                {
                    // The current level is boxed as int?; Convert.ToInt32 returns 0 for a missing
                    // value, so an unset level is reselected as 0.
                    int occupiedLevelValue = Convert.ToInt32(currentArea.AreaOccupancySettings.OccupiedLevel, I18NManager.CurrentCulture);
                    UpdateOccupiedLevelOnAreaSceneUpdation(currentArea, occupiedLevelValue);

                    int unoccupiedLevelValue = Convert.ToInt32(currentArea.AreaOccupancySettings.UnoccupiedLevel, I18NManager.CurrentCulture);
                    UpdateUnoccupiedLevelOnAreaSceneUpdation(currentArea, unoccupiedLevelValue);
                }
                currentArea = currentArea.ParentAreaModelView;
            }
        }

        /// <summary>
        /// Reselects the occupied level against the freshly computed collection. If an entry with
        /// the value exists, its display string and value are stored in the fields and
        /// OccupiedLevelString is raised.
        /// </summary>
        private static void UpdateOccupiedLevelOnAreaSceneUpdation(AreaModelView area, int occupiedLevelValue)
        {
            var occupiedLevel = area.AreaOccupancySettings.OccupiedLevelCollection.FirstOrDefault(level => level.DisplayValue == occupiedLevelValue);
            if (occupiedLevel != null)
            {
                area.AreaOccupancySettings.occupiedLevelString = occupiedLevel.DisplayString;
                area.AreaOccupancySettings.occupiedLevel = occupiedLevel.DisplayValue;
                area.AreaOccupancySettings.RaisePropertyChangedEventAsync("OccupiedLevelString");
            }
            else
            {
                // When the value is not in the collection but is one of the occupancy group's
                // default values, the lookup is retried with 0xff00 instead.
                if (IsValueContainedInDefaultValuesOfOccupancyGroup(occupiedLevelValue.ToString(CultureInfo.InvariantCulture)))
                {
                    UpdateOccupiedLevelOnAreaSceneUpdation(area, 0xff00);
                }
                else
                {
                    // Otherwise the raw number is kept, with an invariant-culture string as its
                    // display text.
                    area.AreaOccupancySettings.occupiedLevelString = occupiedLevelValue.ToString(CultureInfo.InvariantCulture);
                    area.AreaOccupancySettings.occupiedLevel = occupiedLevelValue;
                    area.AreaOccupancySettings.RaisePropertyChangedEventAsync("OccupiedLevelString");
                }
            }
        }
        #endregion
    }

}

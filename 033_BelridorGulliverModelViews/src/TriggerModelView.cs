/*
 * Wraps a Trigger domain object for the UI. It exposes the trigger's action list as model views,
 * adds, moves and clears actions, and builds the text shown for the trigger in the
 * where-programmed tree. Every add method changes the domain Trigger first and then fetches the
 * matching wrapper from ActionModelViewCollection, which is created on first use. The display text
 * is found by walking up to the advanced conditional programming ancestor. Special parent cases
 * are checked there before falling back to the static TriggerNameList table, keyed by trigger type
 * and that ancestor's parent object type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// View Model wrapper for Trigger.
    /// </summary>
    /// <category>ModelViewClasses</category>
    public class TriggerModelView : DomainObjectModelViewBase,
                                            IParentModelViewType<AdvancedConditionalProgrammingModelView, AdvancedConditionalProgrammingModel>,
                                            IParentModelViewType<ConditionalActionModelView, ConditionalAction>
    {
        #region members

        /// <summary>
        /// Built lazily by the ActionModelViewCollection getter over Trigger.ObservableActions, and
        /// null until that getter is first read.
        /// </summary>
        private ActionModelViewCollection actionModelViewCollection;
        #endregion members

        /// <summary>
        /// Maps a trigger type plus the object type of the advanced conditional programming model
        /// view's parent to localized display text. The strings are fetched once, when the class is
        /// first used. Several pairs share a string: OnPress under
        /// ContactClosureInputSensorConnection and OnRelease under
        /// ClickSystemOccupancyGroupAssociation both show the sensor-closure text. A pair missing
        /// from this table makes the final lookup in GetDisplayStringForTriggerObject throw
        /// KeyNotFoundException.
        /// </summary>
        internal static Dictionary<KeyValuePair<TriggerType, ObjectType>, string> TriggerNameList = new Dictionary<KeyValuePair<TriggerType, ObjectType>, string>
        {
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Press, ObjectType.ButtonDevice), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnButtonDownEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Press, ObjectType.ContactClosureInputSensorConnection), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnSensorClosureEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Press, ObjectType.LcdKeypad), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnKeypadButtonGroupDownEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Press, ObjectType.SliderControlDevice), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnSliderPressedEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Press, ObjectType.ClickSystemOccupancyGroupAssociation), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnSensorOpenEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Release, ObjectType.ButtonDevice), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnButtonUpEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Release, ObjectType.ContactClosureInputSensorConnection), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnSensorOpenEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Release, ObjectType.LcdKeypad), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnKeypadButtonGroupUpEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Release, ObjectType.ClickSystemOccupancyGroupAssociation), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnSensorClosureEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.DoubleTap, ObjectType.ButtonDevice), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnButtonDoubleTapEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Hold, ObjectType.ButtonDevice), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnButtonHoldEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.OnReadyEvent, ObjectType.TimeClockEvent), VisualIdManager.GetManager().GetString(I18NStringKey.EcosystemLocalTime) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Press, ObjectType.OccupancySensor), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnOccupancyEvent_Description) },
            { new KeyValuePair<TriggerType, ObjectType>(TriggerType.Press, ObjectType.WirelessOccupancySensor), VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnOccupancyEvent_Description) },
        };

        #region properties

        internal Trigger Trigger { get { return (Trigger)DomainObject; } }

        public TriggerType TriggerType { get { return Trigger.TriggerType; } }

        /// <summary>
        /// Creates the collection on first read, with this model view as owner, so every later read
        /// and every AddNew method share one instance.
        /// </summary>
        public ActionModelViewCollection ActionModelViewCollection
        {
            get
            {
                if (actionModelViewCollection == null)
                {
                    actionModelViewCollection = new ActionModelViewCollection(Trigger.ObservableActions, this);
                }
                return actionModelViewCollection;
            }
        }

        /// <summary>
        /// Computed on every read, so it reflects the parent sensor state at the moment it is read.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return GetDisplayStringForTriggerObject(this);
            }
        }

        #endregion properties

        #region methods

        #region CW15
        /// <summary>
        /// Each AddNew method adds the action to the domain Trigger and then asks
        /// ActionModelViewCollection for that action's wrapper. The cast throws
        /// InvalidCastException if the returned wrapper is of another type.
        /// </summary>
        public ConditionalActionModelView AddNewConditionalAction()
        {
            ActionBase actionBase = Trigger.AddNewConditionalAction();
            return (ConditionalActionModelView)ActionModelViewCollection.GetModelView(actionBase);
        }
        /// <summary>
        /// assignedPreset must not be null, because its Preset is read before the domain call.
        /// </summary>
        public ExecutionActionModelView AddNewExecutionAction(ExecutionType executionType, PresetModelView assignedPreset)
        {
            ActionBase actionBase = Trigger.AddNewExecutionAction(executionType, assignedPreset.Preset);
            return (ExecutionActionModelView)ActionModelViewCollection.GetModelView(actionBase);
        }
        public DelayActionModelView AddNewDelayAction(uint delayTime)
        {
            ActionBase actionBase = Trigger.AddNewDelayAction(delayTime);
            return (DelayActionModelView)ActionModelViewCollection.GetModelView(actionBase);
        }
        #endregion CW15

        #region CW15 - Copy-paste and Cut-paste
        /// <summary>
        /// These overloads pass an insert position through to the domain Trigger; otherwise they
        /// follow the same two steps as the overloads above.
        /// </summary>
        public ConditionalActionModelView AddNewConditionalAction(int index)
        {
            ActionBase actionBase = Trigger.AddNewConditionalAction(index);
            return (ConditionalActionModelView)ActionModelViewCollection.GetModelView(actionBase);
        }
        public ExecutionActionModelView AddNewExecutionAction(ExecutionType executionType, PresetModelView assignedPreset, int index)
        {
            ActionBase actionBase = Trigger.AddNewExecutionAction(executionType, assignedPreset.Preset, index);
            return (ExecutionActionModelView)ActionModelViewCollection.GetModelView(actionBase);
        }
        public DelayActionModelView AddNewDelayAction(uint delayTime, int index)
        {
            ActionBase actionBase = Trigger.AddNewDelayAction(delayTime, index);
            return (DelayActionModelView)ActionModelViewCollection.GetModelView(actionBase);
        }
        #endregion CW15

        #region CW15 CR 10784 - Copy Paste to the different Trigger in different location/Adv C.P.
        /// <summary>
        /// Delegates the reorder to the domain Trigger using the underlying actions. moveBefore
        /// selects whether childToMove lands before or after sibling.
        /// </summary>
        public void MoveActionModelView(ActionBaseModelView childToMove, ActionBaseModelView sibling, bool moveBefore)
        {
            Trigger.MoveAction(childToMove.ActionBase, sibling.ActionBase, moveBefore);
        }
        #endregion

        /// <summary>
        /// Clears actions on the domain Trigger only; no wrapper is touched directly here.
        /// </summary>
        public void ClearAllActionModelViews()
        {
            Trigger.ClearChildActions();
        }

        /// <summary>
        /// Chooses the text in a fixed order: first a contact closure sensor parent in
        /// OpenMomentary state, then a slider control station parent, then the table. Example: an
        /// OnRelease trigger under a contact closure sensor in OpenMomentary state returns the
        /// closure text, the reverse of the table entry for that pair.
        /// </summary>
        private static string GetDisplayStringForTriggerObject(TriggerModelView triggerModelView)
        {
            AdvancedConditionalProgrammingModelView advancedConditionalProgrammingModelView = (AdvancedConditionalProgrammingModelView)triggerModelView.GetAncestorObject(ObjectType.AdvancedConditionalProgrammingModel);

            // when parent CCI sensor's State is "Normally Open Momentary", we are displaying "On - Sensor opens" instead of the "On - Sensor Closes" - CW20
            ContactClosureInputSensorConnectionModelView parentCci = (ContactClosureInputSensorConnectionModelView)advancedConditionalProgrammingModelView.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection);

            if (parentCci != null && parentCci.ContactClosureInputNormalState == ContactNormalState.OpenMomentary)
            {
                if (triggerModelView.TriggerType == TriggerType.Press)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnSensorOpenEvent_Description);
                }

                return VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnSensorClosureEvent_Description);
            }

            // Based on TCAccessCode, for SCD's Slider Heads we have to display the where used as "Where Programmed - On - Slider Head Released/Pressed - Slider Head 1/2/3/4"
            SliderControlStationDeviceModelView parentScd = (SliderControlStationDeviceModelView)advancedConditionalProgrammingModelView.GetAncestorObject(ObjectType.SliderControlStationDevice);

            // Under a slider control station, only OnPress and OnRelease get slider-head text;
            // other trigger types fall through to the table lookup.
            if (parentScd != null)
            {
                if (triggerModelView.TriggerType == TriggerType.Press)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnSliderHeadPressedEvent_Description);
                }

                if (triggerModelView.TriggerType == TriggerType.Release)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.WhereProgrammed_OnSliderHeadReleasedEvent_Description);
                }
            }

            // The key uses the object type of the programming model view's parent, not an object
            // type of the trigger itself.
            return TriggerNameList[new KeyValuePair<TriggerType, ObjectType>(triggerModelView.TriggerType, advancedConditionalProgrammingModelView.ParentModelView.ObjectType)];
        }

        /// <summary>
        /// Adds one node for this trigger and labels it with DisplayName. It then recurses into the
        /// children so they attach under that node, and applies the "- {0}" format only after all
        /// children are in place.
        /// </summary>
        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode,
            WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Once we find where a trigger is being used in the where programmmed then we need to add list of all the triggers as child nodes.
            treeNode = treeNode.AddChildNode();
            treeNode.DisplayText = WhereProgrammedDisplayString();

            // IsShared is read through a PresetModelView cast. LINQ's OrderBy is stable, so the
            // result is ordered by Index, and equal Index values keep the IsShared order (false
            // before true).
            ChildItemsForWhereProgrammed.OrderBy(i => ((PresetModelView)i).IsShared).OrderBy(i => i.Index).ToList().ForEach(delegate (DomainObjectModelViewBase childItem)
            {
                childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
            });

            treeNode.UpdateDisplayStringAndAdjustChildNodes("- {0}");
        }

        /// <summary>
        /// Used as the node label; always the same text as DisplayName.
        /// </summary>
        public override string WhereProgrammedDisplayString()
        {
            return DisplayName;
        }

        #endregion methods
    }
}

/*
 * Handles the hospitality room states of a rentable space: automation, guest initial entry,
 * turn-down scene pending, do-not-disturb and make-up room. The general level list comes from the
 * space's own display values. Each state offers a fixed three-entry list: an on value of 1, an off
 * value of 0, and a Vary entry. All entries use the SetGroupProperty command and carry their own
 * parameter type. The getter and the setter each map the five parameter types to matching
 * properties on RentableSpaceModelView. The list builder, the getter and the setter must cover the
 * same types; otherwise a state can be offered that is never stored or shown. Selecting a preset
 * only links each space to its assignment.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class RentableSpaceRoomPropertiesAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        public RentableSpaceRoomPropertiesAssignableObjectHandler()
          : base(AssignObjectType.RentableRoomPropertiesCommand)
        {
        }

        /// <summary>
        /// Any object other than a RentableSpaceModelView gets null, not an empty list. The values
        /// are copied into a new List, so callers can change it without touching the object's own
        /// sequence.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ICollection<ParameterValueDisplayObject> parameterValueDisplayObjects = null;

            if (assignableObjectModelView is RentableSpaceModelView)
            {
                parameterValueDisplayObjects = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
            }

            return parameterValueDisplayObjects;
        }

        /// <summary>
        /// Unlike the receptacle handler, this keeps no counts and copies no levels; it only
        /// records the assignment. If a space appears in two assignments, the later one is kept.
        /// </summary>
        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (PresetAssignmentModelView presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                if (presetAssignment.AssignableObjectModelView is RentableSpaceModelView rentableSpaceModelView)
                {
                    rentableSpaceModelView.AssociatedPresetAssignmentModelView = presetAssignment;
                }
            }
        }

        /// <summary>
        /// A parameter type not covered by the switch returns null, which reads as no selection.
        /// </summary>
        protected override ParameterValueDisplayObject GetRoomPropertyParameterSelectedLevelValueInternal(RentableSpaceModelView rentableSpaceModelView, AssignmentCommandParameterType parameterType)
        {
            ParameterValueDisplayObject value = null;

            switch (parameterType)
            {
                case AssignmentCommandParameterType.AutomationEnabled:
                    value = rentableSpaceModelView.AutomationEnabledLevelValue;
                    break;

                case AssignmentCommandParameterType.InitialEntryPending:
                    value = rentableSpaceModelView.InitialEntryPendingLevelValue;
                    break;

                case AssignmentCommandParameterType.TurnDownSceneActivationPending:
                    value = rentableSpaceModelView.TurnDownSceneActivationPendingLevelValue;
                    break;

                case AssignmentCommandParameterType.DoNotDisturbState:
                    value = rentableSpaceModelView.DoNotDisturbStateLevelValue;
                    break;

                case AssignmentCommandParameterType.MakeUpRoomState:
                    value = rentableSpaceModelView.MakeUpRoomStateLevelValue;
                    break;

            }

            return value;
        }

        /// <summary>
        /// A new list of new entries is built on every call. Any parameter type not listed here
        /// returns null.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetRoomPropertyParameterLevelValuesInternal(AssignmentCommandParameterType parameterType)
        {
            List<ParameterValueDisplayObject> collection = null;

            switch (parameterType)
            {
                case AssignmentCommandParameterType.AutomationEnabled:
                case AssignmentCommandParameterType.TurnDownSceneActivationPending:
                case AssignmentCommandParameterType.DoNotDisturbState:
                case AssignmentCommandParameterType.MakeUpRoomState:
                    // The four on/off states share the RoomPropertyState wording: Active is 1,
                    // Inactive is 0, and Vary takes its number from the enum value itself rather
                    // than a fixed literal.
                    collection = new List<ParameterValueDisplayObject>()
              {
                new ParameterValueDisplayObject(BelridorEnum.GetValueString(RoomPropertyState.Active), 1, AssignmentCommandType.SetGroupProperty, parameterType),
                new ParameterValueDisplayObject(BelridorEnum.GetValueString(RoomPropertyState.Inactive), 0, AssignmentCommandType.SetGroupProperty, parameterType),
                new ParameterValueDisplayObject(BelridorEnum.GetValueString(RoomPropertyState.Vary), (int)RoomPropertyState.Vary, AssignmentCommandType.SetGroupProperty, parameterType)
              };
                    break;

                case AssignmentCommandParameterType.InitialEntryPending:
                    // Initial entry uses the GuestInitialEntryState wording instead, with the same
                    // scheme: pending is 1, not pending is 0, and Vary uses its enum value.
                    collection = new List<ParameterValueDisplayObject>()
              {
                new ParameterValueDisplayObject(BelridorEnum.GetValueString(GuestInitialEntryState.InitialEntryPending), 1, AssignmentCommandType.SetGroupProperty, parameterType),
                new ParameterValueDisplayObject(BelridorEnum.GetValueString(GuestInitialEntryState.InitialEntryNotPending), 0, AssignmentCommandType.SetGroupProperty, parameterType),
                new ParameterValueDisplayObject(BelridorEnum.GetValueString(GuestInitialEntryState.Vary), (int)GuestInitialEntryState.Vary, AssignmentCommandType.SetGroupProperty, parameterType)
              };
                    break;
            }

            return collection;
        }

        /// <summary>
        /// The target is found from valueToSet.ParameterType, not from a separate argument. For
        /// example, an entry built above for DoNotDisturbState is always stored in
        /// DoNotDisturbStateLevelValue. The object must be a RentableSpaceModelView and valueToSet
        /// must not be null, because both are dereferenced.
        /// </summary>
        protected override void SetRoomPropertyParameterSelectedLevelInternal(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
            RentableSpaceModelView rentableSpaceModelView = assignableObject as RentableSpaceModelView;

            // Any parameter type outside these five leaves the space unchanged.
            switch (valueToSet.ParameterType)
            {
                case AssignmentCommandParameterType.AutomationEnabled:
                    rentableSpaceModelView.AutomationEnabledLevelValue = valueToSet;
                    break;
                case AssignmentCommandParameterType.DoNotDisturbState:
                    rentableSpaceModelView.DoNotDisturbStateLevelValue = valueToSet;
                    break;
                case AssignmentCommandParameterType.MakeUpRoomState:
                    rentableSpaceModelView.MakeUpRoomStateLevelValue = valueToSet;
                    break;
                case AssignmentCommandParameterType.TurnDownSceneActivationPending:
                    rentableSpaceModelView.TurnDownSceneActivationPendingLevelValue = valueToSet;
                    break;
                case AssignmentCommandParameterType.InitialEntryPending:
                    rentableSpaceModelView.InitialEntryPendingLevelValue = valueToSet;
                    break;
            }
        }
    }
}

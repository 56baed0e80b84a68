/*
 * Presents a rentable space so its room property states can be edited: automation enabled, initial
 * entry pending, turn down scene activation pending, do not disturb and make up room. Each state
 * is read from the command parameters of the associated preset assignment and written back to
 * them. Each one is cached as a display object until a change of
 * AssociatedPresetAssignmentModelView is raised, which clears all five caches and notifies their
 * properties. A static helper turns the same parameters into one comma-separated summary, with
 * localized fallback text when none is set.
 */
using System;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.ModelViews
{
    public class RentableSpaceModelView : AssignableObjectModelViewBase, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>
    {
        #region memebers

        /// <summary>
        /// Each of these five fields caches the display object built from the preset assignment for
        /// one parameter type. Null means it has not been built yet or there was nothing to build,
        /// and the getter then tries again.
        /// </summary>
        private ParameterValueDisplayObject automationEnabledLevelValue;

        private ParameterValueDisplayObject initialEntryPendingLevelValue;

        private ParameterValueDisplayObject turnDownSceneActivationPendingLevelValue;

        private ParameterValueDisplayObject doNotDisturbStateLevelValue;

        private ParameterValueDisplayObject makeUpRoomStateLevelValue;

        /// <summary>
        /// Built on first read over the domain object's observable criteria, with this space as the
        /// parent.
        /// </summary>
        private RentableSpaceProgrammingCriteriaModelViewCollection rentableSpaceProgrammingCriteriaModelViewCollection;

        #endregion

        #region properties

        internal RentableSpace RentableSpace
        {
            get
            {
                return ( RentableSpace )DomainObject;
            }
        }

        public ParameterValueDisplayObject AutomationEnabledLevelValue
        {
            get
            {
                // With no associated preset assignment or no such parameter, the helper returns
                // null, so the lookup is repeated on every read until a value exists.
                if( automationEnabledLevelValue == null )
                {
                    automationEnabledLevelValue = GetParameterValueDisplayObject( AssignmentCommandParameterType.AutomationEnabled );
                }

                return automationEnabledLevelValue;
            }
            set
            {
                // The comparison is by reference, so assigning the same object does nothing, not
                // even a notification.
                if (automationEnabledLevelValue != value)
                {
                    automationEnabledLevelValue = value;
                    // The new value is written into the preset assignment as its DisplayValue.
                    // With no assignment, or when null is assigned, only the field and the
                    // notification change, and the next read after a null rebuilds from the
                    // assignment.
                    if (automationEnabledLevelValue != null && AssociatedPresetAssignmentModelView != null)
                    {
                        AssociatedPresetAssignmentModelView.PresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.AutomationEnabled, automationEnabledLevelValue.DisplayValue);
                    }
                    OnPropertyChanged("AutomationEnabledLevelValue");
                }
            }
        }

        public ParameterValueDisplayObject InitialEntryPendingLevelValue
        {
            get
            {
                // InitialEntryPending is the only one of the five states read as a guest initial
                // entry state rather than a room property state.
                if( initialEntryPendingLevelValue == null )
                {
                    initialEntryPendingLevelValue = GetParameterValueDisplayObject( AssignmentCommandParameterType.InitialEntryPending );
                }

                return initialEntryPendingLevelValue;
            }
            set
            {
                // Same write-through rule as the other four states, keyed by InitialEntryPending.
                if (initialEntryPendingLevelValue != value)
                {
                    initialEntryPendingLevelValue = value;
                    if (initialEntryPendingLevelValue != null && AssociatedPresetAssignmentModelView != null)
                    {
                        AssociatedPresetAssignmentModelView.PresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.InitialEntryPending, initialEntryPendingLevelValue.DisplayValue);
                    }
                    OnPropertyChanged("InitialEntryPendingLevelValue");
                }
            }
        }

        public ParameterValueDisplayObject TurnDownSceneActivationPendingLevelValue
        {
            get
            {
                if( turnDownSceneActivationPendingLevelValue == null )
                {
                    turnDownSceneActivationPendingLevelValue = GetParameterValueDisplayObject( AssignmentCommandParameterType.TurnDownSceneActivationPending );
                }

                return turnDownSceneActivationPendingLevelValue;
            }
            set
            {
                // Same write-through rule, keyed by TurnDownSceneActivationPending.
                if (turnDownSceneActivationPendingLevelValue != value) 
                {
                    turnDownSceneActivationPendingLevelValue = value;
                    if (turnDownSceneActivationPendingLevelValue != null && AssociatedPresetAssignmentModelView != null)
                    {
                        AssociatedPresetAssignmentModelView.PresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.TurnDownSceneActivationPending, turnDownSceneActivationPendingLevelValue.DisplayValue);
                    }
                    OnPropertyChanged("TurnDownSceneActivationPendingLevelValue");
                }
            }
        }

        public ParameterValueDisplayObject DoNotDisturbStateLevelValue
        {
            get
            {
                if( doNotDisturbStateLevelValue == null )
                {
                    doNotDisturbStateLevelValue = GetParameterValueDisplayObject( AssignmentCommandParameterType.DoNotDisturbState );
                }

                return doNotDisturbStateLevelValue;
            }
            set
            {
                // Same write-through rule, keyed by DoNotDisturbState.
                if (doNotDisturbStateLevelValue != value)
                {
                    doNotDisturbStateLevelValue = value;
                    if (doNotDisturbStateLevelValue != null && AssociatedPresetAssignmentModelView != null)
                    {
                        AssociatedPresetAssignmentModelView.PresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.DoNotDisturbState, doNotDisturbStateLevelValue.DisplayValue);
                    }
                    OnPropertyChanged("DoNotDisturbStateLevelValue");
                }
            }
        }

        public ParameterValueDisplayObject MakeUpRoomStateLevelValue
        {
            get
            {
                if( makeUpRoomStateLevelValue == null )
                {
                    makeUpRoomStateLevelValue = GetParameterValueDisplayObject( AssignmentCommandParameterType.MakeUpRoomState );
                }

                return makeUpRoomStateLevelValue;
            }
            set
            {
                // Same write-through rule, keyed by MakeUpRoomState.
                if (makeUpRoomStateLevelValue != value) 
                {
                    makeUpRoomStateLevelValue = value;
                    if (makeUpRoomStateLevelValue != null && AssociatedPresetAssignmentModelView != null)
                    {
                        AssociatedPresetAssignmentModelView.PresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.MakeUpRoomState, makeUpRoomStateLevelValue.DisplayValue);
                    }
                    OnPropertyChanged("MakeUpRoomStateLevelValue");
                }
            }
        }

        public RentableSpaceProgrammingCriteriaModelViewCollection RentableSpaceProgrammingCriteriaModelViewCollection
        {
            get
            {
                if( rentableSpaceProgrammingCriteriaModelViewCollection == null )
                {
                    // Created once over the domain object's observable collection, with this space
                    // as the parent of each item.
                    rentableSpaceProgrammingCriteriaModelViewCollection = new RentableSpaceProgrammingCriteriaModelViewCollection( RentableSpace.ObservableRentableSpaceProgrammingCriterias, this );
                }

                return rentableSpaceProgrammingCriteriaModelViewCollection;
            }
        }

        public string GetUserVisiblePropertyValuesString
        {
            get
            {
                // Without a preset assignment the result is an empty string, not the localized
                // not-defined text that the static helper falls back to.
                if( AssociatedPresetAssignmentModelView == null )
                {
                    return string.Empty;
                }
                else
                {
                    return CreateUserVisiblePropertyValuesString( AssociatedPresetAssignmentModelView );
                }
            }
        }

        #endregion
        #region methods

        /// <summary>
        /// Adds nothing to the base initialization.
        /// </summary>
        protected override void InitializeMyself()
        {
            base.InitializeMyself();
        }

        /// <summary>
        /// Hooks every notification so that a change of the associated preset assignment
        /// invalidates the cached states.
        /// </summary>
        public override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            switch (propertyName)
            {
                case "AssociatedPresetAssignmentModelView":
                    {                        
                        // Clearing the fields first makes the five getters rebuild from the new
                        // assignment when the notifications below make bindings re-read them.
                        automationEnabledLevelValue = null;
                        initialEntryPendingLevelValue = null;
                        turnDownSceneActivationPendingLevelValue = null;
                        doNotDisturbStateLevelValue = null;
                        makeUpRoomStateLevelValue = null;

                        // These calls re-enter this override, but their names do not match the
                        // case, so the nesting stops after one level.
                        OnPropertyChanged("AutomationEnabledLevelValue");
                        OnPropertyChanged("InitialEntryPendingLevelValue");
                        OnPropertyChanged("TurnDownSceneActivationPendingLevelValue");
                        OnPropertyChanged("DoNotDisturbStateLevelValue");
                        OnPropertyChanged("MakeUpRoomStateLevelValue");
                    }
                    break;
            }
        }

        /// <summary>
        /// This method is used to create user visible string for Rentable Space Room Property values.
        /// </summary>
        /// <returns></returns>
        public static string CreateUserVisiblePropertyValuesString(PresetAssignmentModelView presetAssignmentMV)
        {
            // The order of the calls below fixes the order of the parts in the summary, from lock
            // out first to automation enabled last.
            string stringToDisplay = "";

            // Lock out is read as a rented space state and, unlike the others, gets no parameter
            // name in front of its value.
            FillStringToDisplay<RentedSpaceState>(AssignmentCommandParameterType.LockOut, presetAssignmentMV, ref stringToDisplay);
            FillStringToDisplay<RoomPropertyState>(AssignmentCommandParameterType.DoNotDisturbState, presetAssignmentMV, ref stringToDisplay);
            FillStringToDisplay<RoomPropertyState>(AssignmentCommandParameterType.MakeUpRoomState, presetAssignmentMV, ref stringToDisplay);
            FillStringToDisplay<GuestInitialEntryState>(AssignmentCommandParameterType.InitialEntryPending, presetAssignmentMV, ref stringToDisplay);
            FillStringToDisplay<RoomPropertyState>(AssignmentCommandParameterType.TurnDownSceneActivationPending, presetAssignmentMV, ref stringToDisplay);
            FillStringToDisplay<RoomPropertyState>(AssignmentCommandParameterType.AutomationEnabled, presetAssignmentMV, ref stringToDisplay);

            // The string is empty when every parameter was missing or equal to 0xFF00. For
            // example, with only do not disturb and make up room set, the result is the do not
            // disturb name and state text, a comma, then the make up room name and state text.
            if (stringToDisplay == "")
            {
                stringToDisplay = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RentableSpaceRoomPropertyVariableNotDefined);
            }
            return stringToDisplay;
        }

        /// <summary>
        /// Appends the display text of the given command parameter value to the string to display.
        /// </summary>
        private static void FillStringToDisplay<EnumType>(AssignmentCommandParameterType commandType, PresetAssignmentModelView presetAssignmentMV, ref string stringToDisplay) where EnumType : Enum
        {
            // presetAssignmentMV must not be null. A missing parameter yields null through the
            // null-conditional access.
            int? parameterValue = presetAssignmentMV.PresetAssignment.GetAssignmentCommandParameter(commandType)?.ParameterValue;

            // Both a missing parameter and the value 0xFF00 leave the string unchanged.
            if (parameterValue == null || parameterValue == 0xFF00)
            {
                return;
            }

            // The separator is added only between parts, so the result never starts with a comma.
            string separator = stringToDisplay.Length > 0 ? ", " : "";
            string parameterName = commandType != AssignmentCommandParameterType.LockOut ? BelridorEnum.GetValueString(commandType) + " " : "";
            // The int is first converted to the enum's underlying type, because unboxing into an
            // enum succeeds only from a boxed value of exactly that type. A byte-backed enum would
            // otherwise throw.
            EnumType enumValue = (EnumType)Convert.ChangeType(parameterValue.Value, Enum.GetUnderlyingType(typeof(EnumType)));

            stringToDisplay = stringToDisplay + separator + parameterName + BelridorEnum.GetValueString(enumValue);
        }

        /// <summary>
        /// This function gets the parameter value display object
        /// </summary>
        /// <param name="assignmentCommandParameterType"></param>
        /// <returns></returns>
        private ParameterValueDisplayObject GetParameterValueDisplayObject(AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // Returns null when there is no associated preset assignment or the parameter is
            // absent. The property getters treat null as not built.
            ParameterValueDisplayObject parameterValueDisplayObject = null;

            int? parameterValue = AssociatedPresetAssignmentModelView?.PresetAssignment.GetAssignmentCommandParameter(assignmentCommandParameterType)?.ParameterValue;

            if(parameterValue != null)
            {
                Enum enumValue;

                // InitialEntryPending maps to GuestInitialEntryState and every other type to
                // RoomPropertyState. The cast does not check that the number is a defined member.
                if (assignmentCommandParameterType == AssignmentCommandParameterType.InitialEntryPending)
                {
                    enumValue = (GuestInitialEntryState)parameterValue;
                }
                else
                {
                    enumValue = (RoomPropertyState)parameterValue;
                }

                // Keeps both the localized text and the raw number, marked as a structured command
                // with parameters for the given parameter type.
                parameterValueDisplayObject = new ParameterValueDisplayObject(BelridorEnum.GetValueString(enumValue), parameterValue.Value, AssignmentCommandType.StructuredCommandWithParameters, assignmentCommandParameterType);
            }
            return parameterValueDisplayObject;
        }
        #endregion
    }
}

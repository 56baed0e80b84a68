/*
 * Holds one lazily built set of lookup tables that map each device control type and each
 * assignable object type to the command groups, commands, parameter types and display values it
 * supports. The Instance property creates the object on first use. The constructor reads two
 * localized strings, loads the tables and then subscribes to the product-type change event. When
 * that event fires, the cached instance is dropped and unsubscribed, so the next Instance call
 * rebuilds everything against the current product type. GetDisplayParameterStringByDisplayValue
 * reads the display-value table to turn a stored number into its display string, and rejects a
 * command type that the control type lacks.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Diagnostics;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    [BelridorLogging]
    public partial class ControlTypeCommandTypeParameterTypeReference
    {
        /// <summary>
        /// Cached singleton. It is null before first use and again after every product-type change,
        /// and that null is what makes Instance build a new object.
        /// </summary>
        private static ControlTypeCommandTypeParameterTypeReference instance;
        /// <summary>
        /// Taken once per instance by the field initializer, which runs before the constructor
        /// body, so the reader is ready when the constructor reads the display strings.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Starts empty and is replaced in the constructor with the localized text for
        /// LTXT_DAYLIGHTING before any table is loaded.
        /// </summary>
        private string daylightingDisplayValue = string.Empty;
        /// <summary>
        /// Set the same way from LTXT_UNAFFECTEDLEVEL, so every rebuilt instance reads both strings
        /// again.
        /// </summary>
        private string unaffectedLevelDisplayValue = string.Empty;

        /// <summary>
        /// To give tier1, tier2, tier3 information for the dimmers for each commands.
        /// </summary>
        private Dictionary<ControlType, Dictionary<AssignmentCommandType, List<AssignmentCommandParameterType>>> controlCommandParameterReferenceMap;

        /// <summary>
        /// To give the assignment command group based on control type.
        /// </summary>      
        private Dictionary<ControlType, List<CommandGroupInfo>> assignmentCommanGroupInfoReferenceMap;

        /// <summary>
        /// To give the assignment command group based on assign object type.       
        /// </summary>      
        private Dictionary<AssignObjectType, List<AssignmentCommandGroup>> assignObjectTypeCommandGroupReferenceMap;

        /// <summary>
        /// To get the Display values for each control type command and parameter  
        /// </summary>
        private Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ParameterValueDisplayObject>>> controlCommandDisplayParameterValues;

        /// <summary>
        /// These four properties hand out the live dictionaries, not copies. A caller that edits
        /// one changes the shared table, and a caller that keeps a reference across a product-type
        /// change still holds the dropped instance's tables rather than the rebuilt ones.
        /// </summary>
        public Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ParameterValueDisplayObject>>> ControlCommandDisplayParameterValues
        {
            get { return controlCommandDisplayParameterValues; }
        }

        /// <summary>
        /// Keyed by control type, then command type. The Unaffected entry added for each control
        /// type holds an empty parameter list.
        /// </summary>
        public Dictionary<ControlType, Dictionary<AssignmentCommandType, List<AssignmentCommandParameterType>>> ControlCommandParameterReferenceMap
        {
            get { return controlCommandParameterReferenceMap; }
        }

        public Dictionary<ControlType, List<CommandGroupInfo>> AssignmentCommanGroupInfoReferenceMap
        {
            get { return assignmentCommanGroupInfoReferenceMap; }
        }

        /// <summary>
        /// Has a key for every AssignObjectType except Unknown. Types that the loader's switch does
        /// not name map to an empty list rather than being absent.
        /// </summary>
        public Dictionary<AssignObjectType, List<AssignmentCommandGroup>> AssignObjectTypeCommandGroupReferenceMap
        {
            get { return assignObjectTypeCommandGroupReferenceMap; }
        }

        /// <summary>
        /// Static and shared by every instance, so it survives Reset and rebuilds.
        /// </summary>
        private static ILogger<ControlTypeCommandTypeParameterTypeReference> Log { get; } = BelridorLoggerFactory.CreateLogger<ControlTypeCommandTypeParameterTypeReference>();
        /// <summary>
        /// Private, so instances come only from Instance. The display strings are read before the
        /// tables load, and the subscription comes last. If loading throws, no handler is left
        /// attached and Instance leaves the cached field null, so the next access tries again.
        /// </summary>
        private ControlTypeCommandTypeParameterTypeReference()
        {
            daylightingDisplayValue = stringManager.GetString(I18NStringKey.LTXT_DAYLIGHTING);
            unaffectedLevelDisplayValue = stringManager.GetString(I18NStringKey.LTXT_UNAFFECTEDLEVEL);
            LoadMappingInformation();
            // Each new instance subscribes once. The handler is static, so the single removal in
            // Reset detaches it no matter which instance added it.
            GulliverConfiguration.Instance.ProductTypeChanged += GulliverConfiguration_ProductTypeChanged;
        }

        /// <summary>
        /// Static so that Reset can remove it without an instance reference. It only clears the
        /// cache and does not rebuild; the rebuild waits for the next Instance access.
        /// </summary>
        private static void GulliverConfiguration_ProductTypeChanged()
        {
            Reset();
        }

        /// <summary>
        /// Clearing the field and unsubscribing together stop the event from reaching a dropped
        /// instance. The replacement subscribes for itself when Instance next constructs it, and if
        /// Instance is never read again, nothing stays subscribed.
        /// </summary>
        private static void Reset()
        {
            instance = null;
            GulliverConfiguration.Instance.ProductTypeChanged -= GulliverConfiguration_ProductTypeChanged;
        }

        /// <summary>
        /// Builds on first access and after each Reset, then returns the same object until the next
        /// product-type change. The field is assigned only after the constructor returns, so a
        /// constructor that throws leaves it null.
        /// </summary>
        public static ControlTypeCommandTypeParameterTypeReference Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ControlTypeCommandTypeParameterTypeReference();
                }
                return instance;
            }
        }

        /// <summary>
        /// This and the three initializers below replace their table with a new empty dictionary,
        /// dropping any earlier contents. They must run before the loaders that call Add on these
        /// tables, which would otherwise fail with a NullReferenceException.
        /// </summary>
        private void InitializeControlCommandParameterReferenceMap()
        {
            controlCommandParameterReferenceMap = new Dictionary<ControlType, Dictionary<AssignmentCommandType, List<AssignmentCommandParameterType>>>();
        }

        private void InitializeAssignmentCommanGroupInfoReferenceMap()
        {
            assignmentCommanGroupInfoReferenceMap = new Dictionary<ControlType, List<CommandGroupInfo>>();
        }

        private void InitializeAssignObjectTypeControlTypeCommanGroupReferenceMap()
        {
            assignObjectTypeCommandGroupReferenceMap = new Dictionary<AssignObjectType, List<AssignmentCommandGroup>>();
        }

        private void InitializeControlCommandDisplayParameterValuesReferenceMap()
        {
            controlCommandDisplayParameterValues = new Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ParameterValueDisplayObject>>>();
        }

        /// <summary>
        /// Gives every control type an Unaffected command with no parameters, plus its display
        /// values. Both outer tables are filled with Add, so this must run while they hold no entry
        /// for these control types. A key already added, for example by
        /// AddCommandParametersToCommandType, makes Add throw ArgumentException. Later commands for
        /// a control type go into the inner dictionary created here.
        /// </summary>
        private void AddUnaffectedCommandToAllControlTypes()
        {
            // Enumerates every declared ControlType value, so a value added to the enum gets an
            // Unaffected entry at the next build.
            foreach (ControlType entity in System.Enum.GetValues(typeof(ControlType)))
            {
                // The continue needs entity to equal ControlType.Unknown, so every other control
                // type gets an entry. The product-type clause is reached only for
                // OccupancyGroup and cannot cause a skip by itself.
                if (!(entity.Equals(ControlType.OccupancyGroup)
                            && GulliverConfiguration.Instance.ProductType.UnaffectedSceneSupportedForOccupancy()) &&
                        entity.Equals(ControlType.Unknown))
                {
                    continue;
                }

                // A fresh list and fresh inner dictionaries for each control type, so no two
                // control types share a collection and an Add for one never shows up under
                // another.
                List<AssignmentCommandParameterType> parameterList = new List<AssignmentCommandParameterType>();
                Dictionary<AssignmentCommandType, List<AssignmentCommandParameterType>> commandParameterMappingList = new Dictionary<AssignmentCommandType, List<AssignmentCommandParameterType>>();
                Dictionary<AssignmentCommandType, List<ParameterValueDisplayObject>> commandDisplayParameterMappingList = new Dictionary<AssignmentCommandType, List<ParameterValueDisplayObject>>();

                commandParameterMappingList.Add(AssignmentCommandType.Unaffected, parameterList);
                // The helper's result for this control type and Unaffected is stored as returned,
                // as the display list for that command.
                List<ParameterValueDisplayObject> unaffectedDisplayList = AddPossibleDisplayParametersToControlTypeCommandType(entity, AssignmentCommandType.Unaffected);
                commandDisplayParameterMappingList.Add(AssignmentCommandType.Unaffected, unaffectedDisplayList);

                controlCommandParameterReferenceMap.Add(entity, commandParameterMappingList);
                controlCommandDisplayParameterValues.Add(entity, commandDisplayParameterMappingList);
            }
        }

        /// <summary>
        /// Pairs control types with command groups, one group per call. A control type can be named
        /// in several calls, such as AreaState with seven groups, or TimeClockState with
        /// TimeClockState here and TimeClockMode much further down. One group can also serve many
        /// control types: KeyPadLockState is passed for eight of them.
        /// </summary>
        private void LoadControlTypeCommandGroupDictionary()
        {
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Dimmed, AssignmentCommandGroup.DimmedLevel);

            //Green trim Base dim commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Dimmed, AssignmentCommandGroup.GreenTrimGroup);
            // GreenTrimGroup is shared by Dimmed, WhiteTuneSmartLamp and
            // Oblania here, and by ColorSmartLamp and
            // DALICCTOnly further down.
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.WhiteTuneSmartLamp, AssignmentCommandGroup.GreenTrimGroup);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Oblania, AssignmentCommandGroup.GreenTrimGroup);


            //SwitchPack Commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Switched, AssignmentCommandGroup.SwitchedLevel);

            AddListOfCommandGroupsToControlTypeDictionary(ControlType.ReceptacleSwitch, AssignmentCommandGroup.ReceptacleSwitch);

            //Area Commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AreaState, AssignmentCommandGroup.AreaScene);
            // AreaState carries the area groups plus both Hyperion groups. The Area
            // assign object type below gets the area groups without the Hyperion ones, which sit
            // under the Hyperion and HyperionMode object types instead.
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AreaState, AssignmentCommandGroup.HyperionState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AreaState, AssignmentCommandGroup.HyperionMode);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AreaState, AssignmentCommandGroup.OccupancyState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AreaState, AssignmentCommandGroup.OccupiedLevel);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AreaState, AssignmentCommandGroup.UnoccupiedLevel);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AreaState, AssignmentCommandGroup.AreaLockState);


            //Shade Group Commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.ShadeGroupState, AssignmentCommandGroup.ShadeGroupPreset);

            //QSShade Commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.QSShade, AssignmentCommandGroup.QSShadeLevel);

            // Qed and SawDust share QSShadeLevel with QSShade. The ShadeGroup object
            // type pairs the same group with ShadeGroupPreset.
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Qed, AssignmentCommandGroup.QSShadeLevel);

            AddListOfCommandGroupsToControlTypeDictionary(ControlType.SawDust, AssignmentCommandGroup.QSShadeLevel);

            //MotorCommands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.OpenCloseStop, AssignmentCommandGroup.MotorLimit);

            //Fan Speed commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.FanSpeed, AssignmentCommandGroup.FanSpeed);
            // FanSpeed and FanExhaust each get one fan group, while the FanSpeed object type below
            // carries both FanSpeed and FanExhaust.
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.FanExhaust, AssignmentCommandGroup.FanExhaust);

            //General Contact Closure Commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.ContactClosureMaintained, AssignmentCommandGroup.ContactClosureMaintainedLevel);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.ContactClosurePulsed, AssignmentCommandGroup.ContactClosurePulsedLevel);

            //Wall Commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.PartitionWall, AssignmentCommandGroup.WallState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.TimeClockState, AssignmentCommandGroup.TimeClockState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.TemperatureSensors, AssignmentCommandGroup.TemperatureSensors);

            //QSGrafik eye: occupany state, occupied level and unoccupied level
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.QSGrafikEye, AssignmentCommandGroup.QSGrafikEyeLockState);

            // OccupancyGroup gets the same three occupancy groups as
            // AreaState, but not AreaScene or AreaLockState.
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.OccupancyGroup, AssignmentCommandGroup.OccupancyState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.OccupancyGroup, AssignmentCommandGroup.OccupiedLevel);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.OccupancyGroup, AssignmentCommandGroup.UnoccupiedLevel);

            // ControlType.Area gets only the two Hyperion groups here; the area scene and lock
            // groups are not passed for it.
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Hyperion, AssignmentCommandGroup.HyperionState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Hyperion, AssignmentCommandGroup.HyperionMode);

            //Sequence commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AutomaticSequence, AssignmentCommandGroup.AutomaticSequence);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.ManualSequence, AssignmentCommandGroup.ManualSequence);

            //Keypad Commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.KeyPad, AssignmentCommandGroup.KeyPadLockState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AlisseKeypad, AssignmentCommandGroup.KeyPadLockState);

            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Dimmer, AssignmentCommandGroup.KeyPadLockState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Switch, AssignmentCommandGroup.KeyPadLockState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.VCRX, AssignmentCommandGroup.KeyPadLockState);

            // ContactClosureInterface, and HWIContactClosureInput below, use ContactClosureInterfaceLockState rather
            // than KeyPadLockState. Both groups feed the LockedState object type.
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.ContactClosureInterface, AssignmentCommandGroup.ContactClosureInterfaceLockState);

            AddListOfCommandGroupsToControlTypeDictionary(ControlType.DKP, AssignmentCommandGroup.KeyPadLockState);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.QSSlider, AssignmentCommandGroup.KeyPadLockState);

            //Daylightingtsp
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.DaylightingGroup, AssignmentCommandGroup.DaylightingTSP);

            // TimeClock Mode
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.TimeClockState, AssignmentCommandGroup.TimeClockMode);

            // DAliEmergencyTest
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.DaliEmergencyTestGroup, AssignmentCommandGroup.DaliEmergencyTestGroup);

            // Variable
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Variable, AssignmentCommandGroup.Variable);

            // DMX 3 Channel
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.DMX3ChannelLighting, AssignmentCommandGroup.DMX3ChannelLighting);

            // DMX 1 Channel Integration
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.DMX1ChannelIntegration, AssignmentCommandGroup.DMX1ChannelIntegration);

            // HVAC and Variable Air Volume Device
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.HeatingVentilationAirConditioning, AssignmentCommandGroup.HVACData);

            // VenetianBlind States
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.VenetianBlind, AssignmentCommandGroup.VenetianBlind);

            // Venetian ShadeGroup Commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.VenetianShadeGroupState, AssignmentCommandGroup.VenetianShadeGroupPreset);

            // 3P device control
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.ThirdPartyDevice, AssignmentCommandGroup.ControlThirdParty);

            // Venetian ShadeGroup Apl Commands
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.SoftSheerShadeGroupState, AssignmentCommandGroup.VenetianShadeGroupPreset);

            // Venetian EE contact closure
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.HWIContactClosureInput, AssignmentCommandGroup.ContactClosureInterfaceLockState);

            // 4 Button Entire house keypad (EE)
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.GrafikTSlider, AssignmentCommandGroup.KeyPadLockState);

            //Back light and Status Intensity
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.KeyPad, AssignmentCommandGroup.BacklightIntensity);
            // Across three separate calls, KeyPad ends up with KeyPadLockState,
            // BacklightIntensity and StatusIntensity; AlisseKeypad is given the same three.
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.KeyPad, AssignmentCommandGroup.StatusIntensity);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Door, AssignmentCommandGroup.Door);

            AddListOfCommandGroupsToControlTypeDictionary(ControlType.WhiteTune, AssignmentCommandGroup.DimmedLevel);

            //To handle Hot load command
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.Oblania, AssignmentCommandGroup.LoadState);

            // Green Trim CCT Only applied to full RF Dimmer and CCT Only Relay
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.WhiteTuneSmartLamp, AssignmentCommandGroup.CCTOnly);
            // CCTOnly is passed for WhiteTuneSmartLamp, ColorSmartLamp and
            // DALICCTOnly, and each of them is also passed
            // GreenTrimGroup.
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.ColorSmartLamp, AssignmentCommandGroup.CCTOnly);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.ColorSmartLamp, AssignmentCommandGroup.GreenTrimGroup);

            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AlisseKeypad, AssignmentCommandGroup.BacklightIntensity);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.AlisseKeypad, AssignmentCommandGroup.StatusIntensity);

            AddListOfCommandGroupsToControlTypeDictionary(ControlType.RentableSpace, AssignmentCommandGroup.UpdateRentableSpaceProperties);

            // Natural Light Optimizer
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.NaturalLightOptimizer, AssignmentCommandGroup.NaturalLightOptimizer);

            // FWP Tridonic CCT Only
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.DALICCTOnly, AssignmentCommandGroup.CCTOnly);
            AddListOfCommandGroupsToControlTypeDictionary(ControlType.DALICCTOnly, AssignmentCommandGroup.GreenTrimGroup);
        }

        /// <summary>
        /// Gives every AssignObjectType except Unknown a list of command groups, kept in the order
        /// they are added. The switch has no default, so a type it does not name still gets a key,
        /// mapped to an empty list. The table is filled with Add, so this runs once per freshly
        /// initialized table; a second run throws ArgumentException on the first key.
        /// </summary>
        private void LoadAssignObjectTypeControlTypeCommandGroupDictionary()
        {
            foreach (AssignObjectType type in System.Enum.GetValues(typeof(AssignObjectType)))
            {
                if (!type.Equals(AssignObjectType.Unknown))
                {
                    List<AssignmentCommandGroup> tempAssignObjectTypeCommandGroupList = new List<AssignmentCommandGroup>();
                    switch (type)
                    {
                        case AssignObjectType.Area:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.AreaScene);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.OccupancyState);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.OccupiedLevel);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.UnoccupiedLevel);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.AreaLockState);
                                break;
                            }
                        case AssignObjectType.Hyperion:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.HyperionState);
                                break;
                            }
                        case AssignObjectType.HyperionMode:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.HyperionMode);
                                break;
                            }
                        case AssignObjectType.Zone:
                            {
                                // A Zone takes five groups. On the control-type side these are
                                // spread over several types, such as Dimmed for
                                // DimmedLevel and Switched for SwitchedLevel.
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.DimmedLevel);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.SwitchedLevel);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.GreenTrimGroup);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.LoadState);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.CCTOnly);
                                break;
                            }
                        case AssignObjectType.PulsedOutputZone:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.ContactClosurePulsedLevel);
                                break;
                            }
                        case AssignObjectType.MaintainedOutputZone:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.ContactClosureMaintainedLevel);
                                break;
                            }
                        case AssignObjectType.ShadeGroup:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.ShadeGroupPreset);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.QSShadeLevel);
                                break;
                            }
                        case AssignObjectType.Wall:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.WallState);
                                break;
                            }
                        case AssignObjectType.TimeClocks:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.TimeClockState);
                                break;
                            }
                        case AssignObjectType.TemperatureSensors:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.TemperatureSensors);
                                break;
                            }

                        case AssignObjectType.AutomaticSequence:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.AutomaticSequence);
                                break;
                            }
                        case AssignObjectType.ManualSequence:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.ManualSequence);
                                break;
                            }
                        case AssignObjectType.LockedState:
                            {
                                // LockedState joins three lock-style groups, so one object type
                                // covers the keypad, DALI emergency test and contact closure
                                // interface lock groups that are passed per control type above.
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.KeyPadLockState);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.DaliEmergencyTestGroup);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.ContactClosureInterfaceLockState);
                                break;
                            }
                        case AssignObjectType.OccupancyGroups:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.OccupancyState);
                                break;
                            }
                        case AssignObjectType.OccupiedLevel:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.OccupiedLevel);
                                break;
                            }
                        case AssignObjectType.UnoccupiedLevel:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.UnoccupiedLevel);
                                break;
                            }
                        case AssignObjectType.DaylightingTSP:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.DaylightingTSP);
                                break;
                            }
                        case AssignObjectType.Variable:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.Variable);
                                break;
                            }
                        case AssignObjectType.DMX3ChannelLighting:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.DMX3ChannelLighting);
                                break;
                            }
                        case AssignObjectType.DMX1ChannelIntegration:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.DMX1ChannelIntegration);
                                break;
                            }
                        case AssignObjectType.FanSpeed:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.FanSpeed);
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.FanExhaust);
                                break;
                            }
                        case AssignObjectType.Motor3Wire:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.MotorLimit);
                                break;
                            }
                        case AssignObjectType.ControlThirdPartyDevices:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.ControlThirdParty);
                                break;
                            }
                        case AssignObjectType.Receptacle:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.ReceptacleSwitch);
                                break;
                            }
                        case AssignObjectType.RentableSpaceRoomProperties:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.UpdateRentableSpaceProperties);
                                break;
                            }
                        case AssignObjectType.NaturalLightOptimizer:
                            {
                                tempAssignObjectTypeCommandGroupList.Add(AssignmentCommandGroup.NaturalLightOptimizer);
                                break;
                            }
                    }
                    // Reached for every non-Unknown type after the switch, so empty lists are
                    // stored too.
                    assignObjectTypeCommandGroupReferenceMap.Add(type, tempAssignObjectTypeCommandGroupList);
                }
            }
        }

        /// <summary>
        /// Adds one command with its parameter list under a control type, creating the inner
        /// dictionary on first use. The list is stored by reference, so later edits by the caller
        /// show in the table. The inner Add throws ArgumentException when the command is already
        /// present for that control type, such as Unaffected once
        /// AddUnaffectedCommandToAllControlTypes has run. Only the parameter table is touched,
        /// never the display-value table.
        /// </summary>
        private void AddCommandParametersToCommandType(ControlType controlType, AssignmentCommandType commandType, List<AssignmentCommandParameterType> parameterList)
        {
            Dictionary<AssignmentCommandType, List<AssignmentCommandParameterType>> commandMappingList;
            // The first command for a control type creates its inner dictionary; later calls add
            // to the existing one.
            if (!controlCommandParameterReferenceMap.ContainsKey(controlType))
            {
                commandMappingList = new Dictionary<AssignmentCommandType, List<AssignmentCommandParameterType>>();
                commandMappingList.Add(commandType, parameterList);
                controlCommandParameterReferenceMap.Add(controlType, commandMappingList);
            }
            else
            {
                commandMappingList = controlCommandParameterReferenceMap[controlType];
                commandMappingList.Add(commandType, parameterList);
            }
        }

        /// <summary>
        /// Looks up the display string for a stored value. If the list for the control type and
        /// command holds an object with DisplayValue 1, passing 1 returns that object's
        /// DisplayString. Passing 57 with no match returns "57", and an empty list also falls back
        /// to the number.
        /// </summary>
        public string GetDisplayParameterStringByDisplayValue(ControlType controlType, AssignmentCommandType commandType, int displayValue)
        {
            // The indexer throws KeyNotFoundException for a control type with no entry, so only a
            // missing command type reaches the BelridorException below.
            Dictionary<AssignmentCommandType, List<ParameterValueDisplayObject>> commandMappingList = controlCommandDisplayParameterValues[controlType];
            if (commandMappingList.ContainsKey(commandType))
            {
                // Linear scan in list order; when two objects share a DisplayValue, the first one
                // wins.
                foreach (ParameterValueDisplayObject valueObj in commandMappingList[commandType])
                {
                    if (displayValue == valueObj.DisplayValue)
                    {
                        return valueObj.DisplayString;
                    }
                }
                // The number itself as text, formatted with the current culture's int formatting.
                return displayValue.ToString();
            }
            else
            {
                // The inputs are logged at Information level before the throw, so the failing
                // combination is recorded even if the caller handles the exception.
                Log.LogInformation("Key does not exist in dictionary for ControlType : {ControlType}, CommandType : {CommandType} and DisplayValue : {DisplayValue}", controlType, commandType, displayValue);
                throw new BelridorException(I18NStringKey.MSG_INVALIDCOMMANDTYPE);
            }
        }
    }
}

/*
 * Mirrors one project-wide variable at runtime: it records which of the variable's states is
 * active and, for each connected processor, which state that processor reports. At construction it
 * snapshots the processor list into a map from system number to subsystem object ID.
 * PrepareCompositeMonitorIdentifier uses that map to request one ActiveVariableState leaf per
 * processor under a VariableStates composite, and Update stores what the server sends back. The
 * VariableStates getter re-keys the stored values through the same map, so the map and the server
 * data must describe the same processors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class VariableRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
    {
        /// <summary>
        /// Holds only the ID of the active state; ActiveVariableState resolves it to a
        /// VariableState object on every read.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<uint?> activeStateID;
        /// <summary>
        /// Raw server value for the composite property, keyed by system number; null until Update
        /// receives one.
        /// </summary>
        private MonitorableRuntimeProperty<Dictionary<UInt16, uint>> variableStates;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Dictionary to store processor systemnumber(key) and subsystem Object id for the processors in the project(value)
        /// SystemNumber is unique in the entire project across multiprocessor
        /// </summary>
        private Dictionary<UInt16, uint> systemNumbersAndObjectID = new Dictionary<ushort, uint>();

        internal VariableRuntimeDomainObject(Variable domainObject) : base(domainObject)
        {
            Trace.Assert(domainObject != null, "DomainObject should be of Type Variable");
            activeStateID = new ControllableMonitorableRuntimeProperty<UInt32?>(true, "ActiveVariableState", RuntimePropertyNumberEnum.ActiveVariableState, this, ActivityType.Unknown, true);
            variableStates = new MonitorableRuntimeProperty<Dictionary<UInt16, uint>>(false, "VariableStates", RuntimePropertyNumberEnum.VariableStates, this);
            // The processor map is read only here, so processors added to ProcessorToSystemMap
            // later get no leaf monitor and no entry in VariableStates.
            systemNumbersAndObjectID = GetProcessorSystemNumbers();
        }

        [MonitorableRuntimeProperty("ActiveVariableState", true, true, RuntimePropertyNumberEnum.ActiveVariableState)]
        public VariableState ActiveVariableState
        {
            get
            {
                uint? variableStateID = activeStateID.PropertyValue;
                VariableState activeVariableState = null;
                // A null ID, or one matching no child state, yields null; SingleOrDefault throws
                // if two child states share the ID.
                if (variableStateID != null)
                {
                    activeVariableState = ((Variable)DomainObject).GetChildVariableStates().SingleOrDefault(p => p.Id == variableStateID);
                }
                return activeVariableState;
            }
            set
            {
                // value must not be null, because its Id is read on the next line even when the
                // assertion fails; the conversion throws if the Id does not fit a uint.
                Trace.Assert(((Variable)DomainObject).GetChildVariableStates().Contains(value),"Variable state being set does not belong to this Variable.");
                activeStateID.PropertyValue = Convert.ToUInt32(value.Id);
            }
        }

        /// <summary>
        /// Key: SystemNumber(unique across all processors)
        /// Value: VariableState ID (Unique in the entire project)
        /// </summary>
        [MonitorableRuntimeProperty("VariableStates", true, RuntimePropertyNumberEnum.VariableStates, new string[] { "Variable.*.ActiveVariableState" })]
        public Dictionary<UInt32, uint> VariableStates
        {
            get
            {
                // Always returns a new dictionary, empty when no server value has arrived, so
                // callers never get null or the stored instance.
                Dictionary<uint, uint> systemNumberToVariableStateIDs = new Dictionary<uint, uint>();
                Dictionary<UInt16, uint> systemNumberToVariableStates = variableStates.PropertyValue;
                if(systemNumberToVariableStates!=null)
                {
                    foreach(KeyValuePair<UInt16, uint> entry in systemNumberToVariableStates)
                    {
                        // Each system number is replaced by its subsystem object ID from the map
                        // built at construction; for example, a server entry {3: 42} with system
                        // number 3 mapped to object 1001 becomes {1001: 42}. A system number
                        // missing from the map throws KeyNotFoundException.
                        systemNumberToVariableStateIDs[systemNumbersAndObjectID[entry.Key]] = entry.Value;
                    }
                }
                return systemNumberToVariableStateIDs;
            }
        }

        public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
        {
            if(propertyName == "VariableStates")
                return PrepareCompositeMonitorIdentifier(propertyName);
            else
                throw new BelridorException(BelridorI18NStrings.VALIDATION_UNSUPPORTED_RUNTIMEPROPERY);
        }

        public CompositeMonitorIdentifier PrepareCompositeMonitorIdentifier(string propertyName)
        {
            CompositeMonitorIdentifier cMI = null;
            if(propertyName == "VariableStates")
            {
                //This propertyName is the requested composite property name
                cMI = new CompositeMonitorIdentifier(ObjectId, ObjectType.Variable, (UInt16)RuntimePropertyNumberEnum.VariableStates, true, MonitorValueCalculatorType.VariableStatesCalculator);

                //These propertyname/propertynumber are child leaf monitor identifiers
                foreach(UInt16 systemNumber in systemNumbersAndObjectID.Keys)
                {
                    LeafMonitorIdentifierWithSubsystemData lMI = new LeafMonitorIdentifierWithSubsystemData(systemNumber, ObjectId, ObjectType.Variable, (UInt16)RuntimePropertyNumberEnum.ActiveVariableState, true);
                    cMI.AddChild(lMI);
                }
            }
            else
                throw new BelridorException(BelridorI18NStrings.VALIDATION_UNSUPPORTED_RUNTIMEPROPERY);

            return cMI;
        }

        private Dictionary<UInt16, uint> GetProcessorSystemNumbers()
        {
            Dictionary<UInt16, uint> systemNumberToSubsystemObjectIDs = new Dictionary<ushort, uint>();
            //In the current runtime project view, there will be only one variable all across the project. This will be
            //translated to variables on each subsystem in the compiled project.
             
            foreach(uint subsytemIdOfVariable in ProcessorToSystemMap.Instance.GetAllSystems())
            {
                // .Value throws InvalidOperationException if a system has no address in the
                // domain, and Add throws ArgumentException if two systems share an address, so
                // system numbers must be unique.
                systemNumberToSubsystemObjectIDs.Add(ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(subsytemIdOfVariable).Value, subsytemIdOfVariable);
            }

            return systemNumberToSubsystemObjectIDs;
        }

        public void SetVariableState(VariableState variableState)
        {
            // Unlike the ActiveVariableState setter, this does not check that the state belongs to
            // this variable.
            activeStateID.PropertyValue = Convert.ToUInt32(variableState.Id);
        }

        public override void Update(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.MonitorValue value)
        {
            switch ((RuntimePropertyNumberEnum)value.MonitorIdentifier.PropertyNumber)
            {
                case RuntimePropertyNumberEnum.ActiveVariableState:
                    // A null server value clears the active state; passing it to Convert.ToUInt32
                    // would instead give 0.
                    if(value.ParameterValue != null)
                    {
                        activeStateID.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                    }
                    else
                    {
                        activeStateID.UpdateValueByServer(null);
                    }
                    break;
                case RuntimePropertyNumberEnum.VariableStates:
                    // The payload must be a Dictionary<UInt16, uint> keyed by system number, or
                    // null; any other type throws InvalidCastException.
                    variableStates.UpdateValueByServer((Dictionary<UInt16,uint>)value.ParameterValue);
                    break;
                default:
                    throw new Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(Gulliver.Infrastructure.I18N.BelridorI18NStrings.VALIDATION_UNSUPPORTED_RUNTIMEPROPERY);
            }
        }

        protected override string GetPropertyName(UInt16 propertyNumber, bool isRuntimeProperty)
        {
            // Only ActiveVariableState and VariableStates resolve to a name; every other number throws.
            switch ((RuntimePropertyNumberEnum)propertyNumber)
            {
                case RuntimePropertyNumberEnum.ActiveVariableState:
                    return activeStateID.PropertyName;
                case RuntimePropertyNumberEnum.VariableStates:
                    return variableStates.PropertyName;
                default:
                    throw new BelridorException(BelridorI18NStrings.UNSUPPORTED_PROPERTYNUMBER, propertyNumber.ToString());
            }
        }
    }
}

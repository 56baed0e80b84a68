/*
 * Carries the live status of one variable: which variable it is, the state currently active, and
 * the active state of each subsystem. The three values sit in the property store under their
 * PropertyType keys. Each has a Specified flag that decides whether it is written; XmlSerializer
 * uses the flag for the XML elements, and the ForJsonSerializer wrappers use it to return null so
 * the data contract serializer skips the member. HasData joins these flags, and Clone copies every
 * part deeply. Two static helpers pass this type to the base status-name lookup, once plain and
 * once for subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.VariableStateResourceRepresentation;
using System.Collections.ObjectModel;

namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class VariableStatus
        :
        PropertyValueObjectBase
    {
        #region Constructors

        public VariableStatus()
        {
        }

        public VariableStatus(PropertyValueDictionary values)
            :
            base(values)
        {
        }

        /// <summary>
        /// Creates a status with only the variable set; the active state and the subsystem list are
        /// left null.
        /// </summary>
        public VariableStatus(VariableHyperReference variable)
            :
            this(variable, null, null)
        {
        }

        public VariableStatus(VariableHyperReference variable, VariableStateHyperReference activeState, List<SubsystemActiveState> subsystemActiveStates)
        {
            Variable = variable;
            ActiveState = activeState;
            SubsystemActiveStates = subsystemActiveStates;
        }
        #endregion

        #region Public Properties

        #region Non-Serializable Properties

        [XmlElement]
        public VariableHyperReference Variable
        {
            get { return GetValue<VariableHyperReference>(PropertyType.VariableHyperReference); }
            set { UpdateValue(PropertyType.VariableHyperReference, value); }
        }

        [XmlElement]
        public VariableStateHyperReference ActiveState
        {
            get { return GetValue<VariableStateHyperReference>(PropertyType.VariableStateHyperReference); }
            set { UpdateValue(PropertyType.VariableStateHyperReference, value); }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "SubsystemActiveState")]
        public List<SubsystemActiveState> SubsystemActiveStates
        {
            get { return GetValue<List<SubsystemActiveState>>(PropertyType.SubsystemActiveStates); }
            set { UpdateValue(PropertyType.SubsystemActiveStates, value); }
        }

        #endregion

        #region Serializable Properties

        [XmlIgnore]
        public bool VariableSpecified
        {
            // A variable reference that holds no data counts as absent, so an empty Variable
            // element is never written.
            get { return Variable != null && Variable.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Variable", EmitDefaultValue = false)]
        public VariableHyperReference VariableForJsonSerializer { get { return VariableSpecified ? Variable : null; } set { Variable = value; } }

        [XmlIgnore]
        public bool ActiveStateSpecified
        {
            // An active state without data is treated the same way as a null one.
            get { return ActiveState != null && ActiveState.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "ActiveState", EmitDefaultValue = false)]
        public VariableStateHyperReference ActiveStateForJsonSerializer { get { return ActiveStateSpecified ? ActiveState : null; } set { ActiveState = value; } }

        [XmlIgnore]
        public bool SubsystemActiveStatesSpecified
        {
            // A null list and an empty list are treated alike.
            get { return SubsystemActiveStates != null && SubsystemActiveStates.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "SubsystemActiveStates", EmitDefaultValue = false)]
        public List<SubsystemActiveState> SubsystemActiveStatesForJsonSerializer { get { return SubsystemActiveStatesSpecified ? SubsystemActiveStates : null; } set { SubsystemActiveStates = value; } }

        #endregion

        #endregion

        #region Public Virtual Methods

        public override bool HasData
        {
            get
            {
                // This is true as soon as any one part would be written, so an object whose parts
                // are all empty or null reports no data.
                return base.HasData || 
                       VariableSpecified ||
                       ActiveStateSpecified ||
                       SubsystemActiveStatesSpecified;
            }
        }
        #endregion

        #region IDeepCopy

        public override Object Clone()
        {
            // The copy always gets a list, so a null SubsystemActiveStates becomes an empty list
            // in the clone.
            var subsystemActiveStates = new List<SubsystemActiveState>();
            if (SubsystemActiveStates != null)
            {
                SubsystemActiveStates.ForEach(subsystemActiveState => subsystemActiveStates.Add((SubsystemActiveState)subsystemActiveState.Clone()));
            }
            return new VariableStatus(Variable == null ? null : (VariableHyperReference)Variable.Clone(),
                                        ActiveState == null ? null : (VariableStateHyperReference)ActiveState.Clone(),
                                        subsystemActiveStates);
        }
        #endregion
        #region PropertyValueObjectBase Overrrides

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This returns the complete set of keys without adding the base's list, so only these
            // three values can be stored.
            return new[]
            {
                PropertyType.VariableHyperReference,
                PropertyType.VariableStateHyperReference,
                PropertyType.SubsystemActiveStates
            };
        }

        #endregion

        #region Public Static Methods

        public static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            // The false flag asks the base for the plain status names; the subscription variant
            // below passes true with the same type.
            return GetStatusPropertyNames(typeof(VariableStatus), false);
        }

        public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            return GetStatusPropertyNames(typeof(VariableStatus), true);
        }

        #endregion
    }
}

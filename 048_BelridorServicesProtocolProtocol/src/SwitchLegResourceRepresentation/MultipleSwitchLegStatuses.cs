/*
 * Carries a list of switch leg statuses as a message body under a single dictionary key. The list
 * is created empty by the constructors when none is supplied and again by Initialize, which lets the Specified check and
 * Clone use it directly. An empty list reports no data and is omitted from XML (via
 * SwitchLegStatusesSpecified) and from JSON (via a null JSON member). Cloning copies each status
 * one by one into a new list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    /// Value Object for use with ICommuniqueBody
    /// </summary>
    [XmlType(TypeName = "MultipleSwitchLegStatuses"), DataContract(Name = "MultipleSwitchLegStatuses")]
    public class MultipleSwitchLegStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public MultipleSwitchLegStatuses() : this(null) {  }

        public MultipleSwitchLegStatuses(PropertyValueDictionary values)
            : base(values) 
        {
            // Called after base(values) so the status list exists before any accessor touches it.
            if (SwitchLegStatuses == null)
                CreateCollections();
        }
        #endregion Constructors

        #region Properties

        [XmlArray, XmlArrayItem(ElementName = "SwitchLegStatus")]
        public List<SwitchLegStatus> SwitchLegStatuses
        {
            get { return GetValue<List<SwitchLegStatus>>(PropertyType.SwitchLegStatuses); }
            set { UpdateValue(PropertyType.SwitchLegStatuses, value); }
        }

        [XmlIgnore]
        public bool SwitchLegStatusesSpecified
        {
            // Assumes the list is non-null, which the constructors and Initialize guarantee by
            // creating it.
            get { return SwitchLegStatuses.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "SwitchLegStatuses", EmitDefaultValue = false)]
        public List<SwitchLegStatus> SwitchLegStatusesForJsonSerialization
        {
            // An empty list maps to null here so JSON with EmitDefaultValue=false writes no
            // SwitchLegStatuses member; on read, the setter stores whatever list arrives.
            get { return SwitchLegStatusesSpecified ? SwitchLegStatuses : null; }
            set { SwitchLegStatuses = value; }
        }

        #endregion Properties

        #region Methods
        public override bool HasData
        {
            get
            {
                // An empty list alone does not count as data; at least one status is needed unless
                // the base reports data.
                return
                    base.HasData ||
                    SwitchLegStatusesSpecified;
            }
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.SwitchLegStatuses };
        }

        public override object Clone()
        {
            MultipleSwitchLegStatuses clone = new MultipleSwitchLegStatuses();

            // Copies each status with its own Clone so the new body owns separate SwitchLegStatus
            // objects.
            SwitchLegStatuses.ForEach(delegate(SwitchLegStatus switchLegStatus)
                {
                    clone.SwitchLegStatuses.Add((SwitchLegStatus)switchLegStatus.Clone());
                });
            
            return clone;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The list is recreated after base initialisation so Count and Add stay safe from
            // null.
            CreateCollections();
        }

        private void CreateCollections()
        {
            SwitchLegStatuses = new List<SwitchLegStatus>();
        }

        #endregion Methods
    }
}

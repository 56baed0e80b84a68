/*
 * Wraps a list of switch leg definitions as a message body, stored in the base dictionary under
 * one key. Both constructors and Initialize create an empty list, so SwitchLegsSpecified and Clone
 * can use Count, ForEach and Add without a null check. An empty list counts as no data and is left
 * out of both XML and JSON output. Clone copies each definition rather than sharing it.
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
    [XmlType(TypeName = "MultipleSwitchLegs"), DataContract(Name = "MultipleSwitchLegs")]
    public class MultipleSwitchLegDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public MultipleSwitchLegDefinitions() : this(null) { }

        public MultipleSwitchLegDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor so SwitchLegs is non-null from the start, keeping
            // any list supplied in values.
            if (SwitchLegs == null)
            {
                CreateCollections();
            }
        }
        #endregion Constructors

        #region Properties

        [XmlArray, XmlArrayItem(ElementName = "SwitchLeg")]
        public List<SwitchLegDefinition> SwitchLegs
        {
            get { return GetValue<List<SwitchLegDefinition>>(PropertyType.SwitchLegDefinitions); }
            set { UpdateValue(PropertyType.SwitchLegDefinitions, value); }
        }

        [XmlIgnore]
        public bool SwitchLegsSpecified
        {
            // Count is read with no null check, relying on the list CreateCollections supplies.
            get { return SwitchLegs.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "SwitchLegs", EmitDefaultValue = false)]
        public List<SwitchLegDefinition> SwitchLegsForJsonSerialization
        {
            // Gives the JSON serialiser null for an empty list, so EmitDefaultValue=false drops
            // the SwitchLegs member entirely.
            get { return SwitchLegsSpecified ? SwitchLegs : null; }
            set { SwitchLegs = value; }
        }

        #endregion Properties

        #region Methods
        public override bool HasData
        {
            get
            {
                return
                    base.HasData ||
                    SwitchLegsSpecified;
            }
        }

        public override object Clone()
        {
            MultipleSwitchLegDefinitions clone = new MultipleSwitchLegDefinitions();

            // Each definition is cloned into the clone's own fresh list, so original and copy
            // share no SwitchLegDefinition instances and editing one list leaves the other alone.
            SwitchLegs.ForEach(delegate(SwitchLegDefinition SwitchLegDefinition)
                {
                    clone.SwitchLegs.Add((SwitchLegDefinition)SwitchLegDefinition.Clone());
                });

            return clone;
        }
       
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.SwitchLegDefinitions };
        }

        /// <summary>
        /// Whenever Initialize runs, the list is rebuilt after the base work so the non-null rule
        /// holds again.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            SwitchLegs = new List<SwitchLegDefinition>();
        }

        #endregion Methods
    }
}

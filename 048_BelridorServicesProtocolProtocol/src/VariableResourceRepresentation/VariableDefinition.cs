/*
 * Extends the variable reference with a list of state references, so a full variable carries its
 * states while the base reference carries only identity, name, link, sort order and type. Every
 * value lives in the property store through GetValue and UpdateValue under a PropertyType key, and
 * this type adds VariableStates to the keys the base allows. The state list is created empty by
 * each data constructor that was given none and by Initialize. It is written to XML and JSON only when it holds at
 * least one item.
 */
using Belridor.Services.Protocol.ProtocolDataContract.VariableStateResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation
{
    [XmlType(TypeName = "Variable")]
    [DataContract(Name = "Variable")]
    public class VariableDefinition : VariableHyperReference
    {
        #region Constructors

        public VariableDefinition()
        {
        }

        public VariableDefinition(PropertyValueDictionary values)
            :
            base(values)
        {
            // This runs after the base has loaded the dictionary, so a new empty list is created
            // only when values held no VariableStates entry.
            if (VariableStates == null)
                CreateCollections();
        }

        public VariableDefinition(int? id, string name, string href, int? sortOrder, VariableType? variableType)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
            VariableType = variableType;

            CreateCollections();
        }

        #endregion

        #region Public Properties

        #region Non-Serializable Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "VariableState")]
        public List<VariableStateHyperReference> VariableStates
        {
            get { return GetValue<List<VariableStateHyperReference>>(PropertyType.VariableStates); }
            set { UpdateValue(PropertyType.VariableStates, value); }
        }

        #endregion

        #region Serializable Properties

        /// <summary>
        /// This reads Count directly, so it relies on the list having been created. With an empty
        /// list, both the XML array and the JSON member are left out.
        /// </summary>
        [XmlIgnore]
        public bool VariableStatesSpecified { get { return VariableStates.Count > 0; } }

        /// <summary>
        /// This returns null for an empty list, so the data contract serializer, with
        /// EmitDefaultValue false, omits the VariableStates member.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name="VariableStates", EmitDefaultValue=false)]
        public List<VariableStateHyperReference> VariableStateForJsonSerialization { get { return VariableStatesSpecified ? VariableStates : null; } set { VariableStates = value; } }

        #endregion

        #endregion

        #region Public Virtual Methods

        public override bool HasData
        {
            get
            {
                return base.HasData || VariableStatesSpecified;
            }
        }

        #endregion

        #region IDeepCopy

        public override Object Clone()
        {
            // The copy is built through the field constructor, which also gives it its own empty
            // state list to fill below.
            var instance = new VariableDefinition(Id, Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone(), SortOrder, VariableType);

            // Each state reference is cloned one by one, so the copy shares no state objects with
            // the original.
            VariableStates.ForEach(variableStateHyperReference => instance.VariableStates.Add((VariableStateHyperReference)variableStateHyperReference.Clone()));

            return instance;
        }

        #endregion

        #region PropertyValueObjectBase Overrrides

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
				PropertyType.VariableStates,
            });
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }
        #endregion

        #region Private Methods

        private void CreateCollections()
        {
            this.VariableStates = new List<VariableStateHyperReference>();
        }

        #endregion
    }
}

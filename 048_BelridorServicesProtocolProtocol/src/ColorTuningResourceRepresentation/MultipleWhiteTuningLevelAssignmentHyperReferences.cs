/*
 * Keeps a list of white tuning level assignment references in the property store and serializes it
 * as a list. The constructor and Initialize both put an empty list in place, so Specified, HasData
 * and Clone can read Count and call ForEach without a null check. XML writes every item as a
 * WhiteTuningLevelAssignment element. JSON writes the list under WhiteTuningLevelAssignments only
 * when it holds at least one item.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation
{
    [XmlType(TypeName = "MultipleWhiteTuningLevelAssignmentHyperReferences")]
    [DataContract(Name = "MultipleWhiteTuningLevelAssignmentHyperReferences")]
    public class MultipleWhiteTuningLevelAssignmentHyperReferences : PropertyValueObjectBase, ICommuniqueBody
    {
        #region - Constructors -

        public MultipleWhiteTuningLevelAssignmentHyperReferences() : this(null)
        {

        }

        public MultipleWhiteTuningLevelAssignmentHyperReferences(PropertyValueDictionary values) : base(values)
        {
            // Runs after the base constructor has taken the values, and stores an empty list
            // rather than none.
            CreateCollections();
        }

        #endregion

        #region - Properties -

        [XmlArray]
        [XmlArrayItem(ElementName = "WhiteTuningLevelAssignment")]
        public List<WhiteTuningLevelAssignmentHyperReference> WhiteTuningLevelAssignmentHyperReferences { get { return GetValue<List<WhiteTuningLevelAssignmentHyperReference>>(PropertyType.WhiteTuningLevelAssignmentHrefs); } set { UpdateValue(PropertyType.WhiteTuningLevelAssignmentHrefs, value); } }
        [XmlIgnore]
        public bool WhiteTuningLevelAssignmentHyperReferencesSpecified { get { return WhiteTuningLevelAssignmentHyperReferences.Count >  0; } }
        [XmlIgnore]
        [DataMember(Name = "WhiteTuningLevelAssignments", EmitDefaultValue = false)]
        public List<WhiteTuningLevelAssignmentHyperReference> WhiteTuningLevelAssignmentHyperReferencesForJsonSerialization
        {
            get
            {
                // Returning null for an empty list lets EmitDefaultValue = false drop the member
                // from JSON.
                return WhiteTuningLevelAssignmentHyperReferencesSpecified ? WhiteTuningLevelAssignmentHyperReferences : null;
            }
            set { this.WhiteTuningLevelAssignmentHyperReferences = value; }
        }
        public override bool HasData => base.HasData || WhiteTuningLevelAssignmentHyperReferencesSpecified;

        #endregion

        public override object Clone()
        {
            MultipleWhiteTuningLevelAssignmentHyperReferences clone = new MultipleWhiteTuningLevelAssignmentHyperReferences();
            // Each element's Clone is virtual, so a derived item such as
            // WhiteTuningLevelAssignmentDefinition is copied with its extra fields, and the two
            // lists share no elements.
            this.WhiteTuningLevelAssignmentHyperReferences.ForEach(whiteTuningLevelAssignmentHyperReference => { clone.WhiteTuningLevelAssignmentHyperReferences.Add((WhiteTuningLevelAssignmentHyperReference)whiteTuningLevelAssignmentHyperReference.Clone()); });
            return clone;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => new PropertyType[1]
        { PropertyType.WhiteTuningLevelAssignmentHrefs };

        protected override void Initialize()
        {
            base.Initialize();
            // Puts the empty list back after base initialization, which the null-free reads of
            // Count and ForEach rely on.
            CreateCollections();
        }

        private void CreateCollections()
        {
            this.WhiteTuningLevelAssignmentHyperReferences = new List<WhiteTuningLevelAssignmentHyperReference>();
        }
    }
}

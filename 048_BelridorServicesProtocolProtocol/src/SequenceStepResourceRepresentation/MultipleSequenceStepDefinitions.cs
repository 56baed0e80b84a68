/*
 * Wraps a list of sequence step definitions as a message body under the SequenceStepDefinitions
 * key. Both constructors end with CreateCollections and Initialize repeats it after base
 * initialisation, so SequenceSteps starts as an empty list. An empty list is treated as absent:
 * the Specified flag is false, the JSON member is null, and HasData falls back to the base.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceStepResourceRepresentation
{
    [XmlType(TypeName = "MultipleSequenceSteps")]
    [DataContract(Name = "MultipleSequenceSteps")]
    public class MultipleSequenceStepDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        /// <summary>
        /// Calls the keyed constructor with null so the list is created in one place.
        /// </summary>
        public MultipleSequenceStepDefinitions()
            : this(null)
        {
        }

        public MultipleSequenceStepDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        #endregion

        #region Public Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "SequenceStep")]
        public List<SequenceStepDefinition> SequenceSteps
        {
            get { return GetValue<List<SequenceStepDefinition>>(PropertyType.SequenceStepDefinitions); }
            set { UpdateValue(PropertyType.SequenceStepDefinitions, value); }
        }

        [XmlIgnore]
        public bool SequenceStepsSpecified
        {
            // Reads Count with no null check and relies on the list stored by CreateCollections or
            // a setter.
            get { return SequenceSteps.Count > 0; }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SequenceSteps", EmitDefaultValue = false)]
        public List<SequenceStepDefinition> SequenceStepsForJsonSerialization
        {
            // Gives null for an empty list so DataContract serialization omits it, and otherwise
            // returns the stored list.
            get { return SequenceStepsSpecified ? SequenceSteps : null; }
            set { SequenceSteps = value; }
        }

        public override bool HasData
        {
            // True when the base has data or at least one step is present, so a body with three
            // steps returns true.
            get { return base.HasData || SequenceStepsSpecified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            var clone = new MultipleSequenceStepDefinitions();
            // Adds a clone of each step to the new body's own list, keeping the order. The copy
            // and the original share no step objects.
            this.SequenceSteps.ForEach(SequenceStepDefinition => clone.SequenceSteps.Add((SequenceStepDefinition)SequenceStepDefinition.Clone()));
            return clone;
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Allows only SequenceStepDefinitions and leaves out the base set.
            return new[] { PropertyType.SequenceStepDefinitions };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Creates the empty list again after base initialisation.
            CreateCollections();
        }

        #endregion

        #region Private Methods

        private void CreateCollections()
        {
            this.SequenceSteps = new List<SequenceStepDefinition>();
        }

        #endregion
    }
}

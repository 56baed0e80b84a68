/*
 * Wraps a single load-shedding goal as a message body, kept in the base property-value store under
 * PropertyType.LoadSheddingGoal. The goal is serialized only when it is present and its own
 * HasData is true. A goal object with nothing set is therefore dropped from both XML and JSON, and
 * this wrapper's HasData then falls back to the base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation
{
    [XmlType(TypeName = "OneLoadSheddingGoal")]
    [DataContract(Name = "OneLoadSheddingGoal")]
    public class OneLoadSheddingGoalDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneLoadSheddingGoalDefinition()
        {

        }

        public OneLoadSheddingGoalDefinition(PropertyValueDictionary values)
            : base(values)
        {

        }

        /// <summary>
        /// Bypasses the dictionary constructor and assigns the goal through its setter, accepting
        /// null.
        /// </summary>
        public OneLoadSheddingGoalDefinition(LoadSheddingGoalDefinition loadSheddingGoalDefinition)
        {
            LoadSheddingGoal = loadSheddingGoalDefinition;
        }

        [XmlElement]
        public LoadSheddingGoalDefinition LoadSheddingGoal
        {
            get
            {
                return GetValue<LoadSheddingGoalDefinition>(PropertyType.LoadSheddingGoal);
            }
            set
            {
                UpdateValue(PropertyType.LoadSheddingGoal, value);
            }
        }

        [XmlIgnore]
        public bool LoadSheddingGoalSpecified
        {
            get
            {
                // The null test must come first, because the && skips the HasData call when no
                // goal is set. XmlSerializer uses this flag to decide whether the element appears.
                return
                    LoadSheddingGoal == null == false &&
                    LoadSheddingGoal.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "LoadSheddingGoal", EmitDefaultValue = false)]
        public LoadSheddingGoalDefinition LoadSheddingGoalForJsonSerializer
        {
            get
            {
                return LoadSheddingGoalSpecified ? LoadSheddingGoal : null;
            }
            set
            {
                LoadSheddingGoal = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return
                    base.HasData ||
                    LoadSheddingGoalSpecified;
            }
        }

        /// <summary>
        /// The goal is deep-copied through its own Clone, so the copy shares no references with the
        /// source. A missing goal stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneLoadSheddingGoalDefinition(
                LoadSheddingGoal == null ? null : (LoadSheddingGoalDefinition)LoadSheddingGoal.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                        {
                            PropertyType.LoadSheddingGoal,
                        };
        }
    }
}

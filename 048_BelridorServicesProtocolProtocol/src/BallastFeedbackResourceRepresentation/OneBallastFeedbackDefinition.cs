/*
 * Wraps a single BallastFeedbackDefinition as a message body and stores it under one property
 * type. It is written to XML directly and to JSON through a twin that is null unless the wrapped
 * feedback has data. Clone deep-copies the wrapped object through its own Clone.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.BallastFeedbackResourceRepresentation
{
    [XmlType(TypeName = "OneBallastFeedback")]
    [DataContract(Name = "OneBallastFeedback")]
    public class OneBallastFeedbackDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors
        public OneBallastFeedbackDefinition()
        {
        }

        public OneBallastFeedbackDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneBallastFeedbackDefinition(BallastFeedbackDefinition ballastFeedback)
        {
            BallastFeedback = ballastFeedback;
        }

        #endregion

        #region Properties
        [XmlElement]
        public BallastFeedbackDefinition BallastFeedback
        {
            get
            {
                return GetValue<BallastFeedbackDefinition>(PropertyType.BallastFeedbackDefinition);
            }

            set
            {
                UpdateValue(PropertyType.BallastFeedbackDefinition, value);
            }
        }

        [XmlIgnore]
        public bool BallastFeedbackSpecified
        {
            get
            {
                // True only when the feedback is non-null and its HasData is true, so a feedback
                // with no values is left out of XML and JSON alike.
                return BallastFeedback?.HasData == true;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "BallastFeedback", EmitDefaultValue = false)]
        public BallastFeedbackDefinition BallastFeedbackForJsonSerializer
        {
            get
            {
                return BallastFeedbackSpecified ? BallastFeedback : null;
            }
            set
            {
                BallastFeedback = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || BallastFeedbackSpecified;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// A null BallastFeedback stays null in the copy; otherwise the copy holds a new
        /// BallastFeedbackDefinition.
        /// </summary>
        public override object Clone()
        {
            return new OneBallastFeedbackDefinition(
                BallastFeedback == null ? null : (BallastFeedbackDefinition)BallastFeedback.Clone());
        }

        /// <summary>
        /// Unlike BallastFeedbackDefinition, this does not add the base types; it returns just the
        /// one type this class stores.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.BallastFeedbackDefinition };
        }
        #endregion
    }
}

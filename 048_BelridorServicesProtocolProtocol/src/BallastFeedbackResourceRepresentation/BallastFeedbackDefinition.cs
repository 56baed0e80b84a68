/*
 * Holds ballast feedback for one area: the area context, the areas that affect ballast addressing,
 * a feedback type, the ballast devices and an exception response. All of these are kept in the
 * keyed property store reached through GetValue and UpdateValue from the base class. Each value
 * has a plain property for code and XML, an XxxSpecified flag, and a JSON twin that returns null
 * unless the flag is true, so XmlSerializer and DataContractSerializer both leave empty parts out.
 * HasData folds the flags together, and Clone rebuilds the object through the five-argument
 * constructor from deep copies of each part.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.BallastFeedbackResourceRepresentation
{
    [XmlType(TypeName = "BallastFeedback")]
    [DataContract(Name = "BallastFeedback")]
    public class BallastFeedbackDefinition : IdHyperReferenceBase       
    {
        #region Constructors
        public BallastFeedbackDefinition()
        {
        }

        public BallastFeedbackDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Each assignment goes through a property setter and so into the keyed store, and a null
        /// argument is passed on as null. Clone uses this constructor to build its copy.
        /// </summary>
        public BallastFeedbackDefinition(AreaHyperReference areaContext, List<AreaHyperReference> areasAffectingBallastAddressing, BallastFeedbackType? ballastFeedbackType, List<DeviceDefinition> ballasts, ExceptionResponse exceptionResponse)
        {
            AreaContext = areaContext;
            AreasAffectingBallastAddressing = areasAffectingBallastAddressing;
            BallastFeedbackType = ballastFeedbackType;
            Ballasts = ballasts;
            ExceptionResponse = exceptionResponse;
        }
        #endregion

        #region Properties
        [XmlElement]
        public AreaHyperReference AreaContext
        {
            get
            {
                return GetValue<AreaHyperReference>(PropertyType.AreaHyperReference);
            }

            set
            {
                UpdateValue(PropertyType.AreaHyperReference, value);
            }
        }

        /// <summary>
        /// XmlSerializer reads AreaContextSpecified to decide whether to write the AreaContext
        /// element. An AreaContext that exists but holds no data counts as absent, just like a null
        /// one.
        /// </summary>
        [XmlIgnore]
        public bool AreaContextSpecified
        {
            get
            {
                return AreaContext?.HasData == true;
            }
        }

        /// <summary>
        /// Hidden from XML and exposed to JSON under the name AreaContext. Returning null with
        /// EmitDefaultValue false makes DataContractSerializer omit the member, so JSON and XML
        /// drop the same cases. The setter stores whatever arrives, null included.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AreaContext", EmitDefaultValue = false)]
        public AreaHyperReference AreaContextForJsonSerialization
        {
            get
            {
                return AreaContextSpecified ? AreaContext : null;
            }
            set
            {
                AreaContext = value;
            }
        }

        [XmlArrayItem(ElementName = "Area")]
        public List<AreaHyperReference> AreasAffectingBallastAddressing
        {
            get
            {
                return GetValue<List<AreaHyperReference>>(PropertyType.Areas);
            }

            set
            {
                UpdateValue(PropertyType.Areas, value);
            }
        }

        /// <summary>
        /// Both null and an empty list give false, so a list with no items is never written to XML
        /// or JSON.
        /// </summary>
        [XmlIgnore]
        public bool AreasAffectingBallastAddressingSpecified
        {
            get
            {
                return AreasAffectingBallastAddressing?.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AreasAffectingBallastAddressing", EmitDefaultValue = false)]
        public List<AreaHyperReference> AreasAffectingBallastAddressingForJsonSerialization
        {
            get
            {
                return AreasAffectingBallastAddressingSpecified ? AreasAffectingBallastAddressing : null;
            }
            set
            {
                AreasAffectingBallastAddressing = value;
            }
        }

        /// <summary>
        /// The enum itself is hidden from XML and has no DataMember, so both formats carry it as
        /// the string from BallastFeedbackTypeForSerialization.
        /// </summary>
        [XmlIgnore]
        public BallastFeedbackType? BallastFeedbackType
        {
            get
            {
                return GetValue<BallastFeedbackType?>(PropertyType.BallastFeedbackType);
            }

            set
            {
                UpdateValue(PropertyType.BallastFeedbackType, value);
            }
        }

        [XmlAttribute(AttributeName = "BallastFeedbackType")]
        [DataMember(Name = "BallastFeedbackType", EmitDefaultValue = false)]
        public string BallastFeedbackTypeForSerialization
        {
            get
            {
                // A missing value returns null, which leaves the attribute out of XML and, with
                // EmitDefaultValue false, the member out of JSON.
                if (!this.BallastFeedbackType.HasValue)
                {
                    return null;
                }

                return this.BallastFeedbackType.Value.ToIntegrationString();
            }
            set
            {
                // Null and empty input both clear the type instead of being parsed, so an
                // attribute written as an empty string reads back as no value.
                if (string.IsNullOrEmpty(value))
                {
                    this.BallastFeedbackType = null;
                }
                else
                {
                    this.BallastFeedbackType = value.ParseIntegrationString<BallastFeedbackType>();
                }
            }
        }

        [XmlArrayItem(ElementName = "Device")]
        public List<DeviceDefinition> Ballasts
        {
            get
            {
                return GetValue<List<DeviceDefinition>>(PropertyType.DeviceDefinition);
            }

            set
            {
                UpdateValue(PropertyType.DeviceDefinition, value);
            }
        }

        [XmlIgnore]
        public bool BallastsSpecified
        {
            get
            {
                return Ballasts?.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Ballasts", EmitDefaultValue = false)]
        public List<DeviceDefinition> BallastsForJsonSerialization
        {
            get
            {
                return BallastsSpecified ? Ballasts : null;
            }
            set
            {
                Ballasts = value;
            }
        }

        [XmlElement]
        public ExceptionResponse ExceptionResponse
        {
            get
            {
                return GetValue<ExceptionResponse>(PropertyType.ExceptionResponse);
            }

            set
            {
                UpdateValue(PropertyType.ExceptionResponse, value);
            }
        }

        [XmlIgnore]
        public bool ExceptionResponseSpecified
        {
            get
            {
                return ExceptionResponse?.HasData == true;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "ExceptionResponse", EmitDefaultValue = false)]
        public ExceptionResponse ExceptionResponseForJsonSerializer
        {
            get
            {
                return ExceptionResponseSpecified ? ExceptionResponse : null;
            }
            set
            {
                ExceptionResponse = value;
            }
        }

        /// <summary>
        /// Any one part is enough. For example, an object with only BallastFeedbackType set has
        /// data, while one whose Ballasts list is empty and whose AreaContext holds no data does
        /// not.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    AreaContextSpecified ||
                    AreasAffectingBallastAddressingSpecified ||
                    BallastFeedbackType.HasValue ||
                    BallastsSpecified ||
                    ExceptionResponseSpecified;
            }
        }
        #endregion

        #region Methods
        public override object Clone()
        {
            // Lists are copied only when they have items, so an empty list in the source becomes
            // null in the copy. Each element is cloned, so the copy shares no list or item with
            // the source.
            List<AreaHyperReference> areasAffectingBallastAddressing = null;
            if (AreasAffectingBallastAddressingSpecified)
            {
                areasAffectingBallastAddressing = new List<AreaHyperReference>();

                foreach (AreaHyperReference areaHyperReference in AreasAffectingBallastAddressing)
                {
                    areasAffectingBallastAddressing.Add((AreaHyperReference)areaHyperReference.Clone());
                }
            }

            List<DeviceDefinition> ballasts = null;
            if (BallastsSpecified)
            {
                ballasts = new List<DeviceDefinition>();
                foreach (DeviceDefinition deviceDefinition in Ballasts)
                {
                    ballasts.Add((DeviceDefinition)deviceDefinition.Clone());
                }
            }

            // AreaContext and ExceptionResponse are cloned whenever they are non-null, even when
            // they hold no data. The nullable enum is a value and is copied as it is.
            return new BallastFeedbackDefinition(
                AreaContext == null ? null : (AreaHyperReference) AreaContext.Clone(),
                areasAffectingBallastAddressing,
                this.BallastFeedbackType,
                ballasts,
                this.ExceptionResponse == null ? null : (ExceptionResponse) this.ExceptionResponse.Clone()
                );
        }

        /// <summary>
        /// Adds the five property types used by the accessors above to those returned by the base
        /// class.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] {
                PropertyType.AreaHyperReference,
                PropertyType.Areas,
                PropertyType.BallastFeedbackType,
                PropertyType.DeviceDefinition,
                PropertyType.ExceptionResponse
            });
        }
        #endregion
    }
}

/*
 * Wraps one AreaReportParameters object so that it can be sent as a request body. The wrapper
 * stores it under its only allowable key. It serializes the object only when it exists and has
 * data. Clone makes a wrapper around a clone of the parameters, so the two never share it.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneAreaReportParameter : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneAreaReportParameter() { }

        public OneAreaReportParameter(PropertyValueDictionary values)
            : base(values) { }

        /// <summary>
        /// Sets the parameters through the property, so null is stored as null and leaves the
        /// Specified flag false.
        /// </summary>
        public OneAreaReportParameter(AreaReportParameters areaReportParameters)
        {
            AreaReportParameters = areaReportParameters;
        }

        #endregion Constructors

        #region AreaReportParameters

        [XmlElement]
        public AreaReportParameters AreaReportParameters
        {
            get { return GetValue<AreaReportParameters>(PropertyType.AreaReportParameters); }
            set { UpdateValue(PropertyType.AreaReportParameters, value); }
        }

        /// <summary>
        /// XmlSerializer omits the element when this is false, which covers both null parameters
        /// and parameters with no data.
        /// </summary>
        [XmlIgnore]
        public bool AreaReportParametersSpecified => (AreaReportParameters != null && AreaReportParameters.HasData);

        /// <summary>
        /// Null in the same cases, so EmitDefaultValue = false leaves it out of data-contract
        /// output; setting it replaces the stored parameters.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AreaReportParameters", EmitDefaultValue = false)]
        public AreaReportParameters AreaReportParametersForJsonSerializer
        {
            get { return (AreaReportParametersSpecified) ? AreaReportParameters : null; }
            set { AreaReportParameters = value; }
        }

        /// <summary>
        /// True if the base has data or the parameters exist and hold data.
        /// </summary>
        public override bool HasData => base.HasData || AreaReportParametersSpecified;

        #endregion


        #region Public Methods

        public override object Clone()
        {
            return new OneAreaReportParameter((AreaReportParameters != null) 
                ? (AreaReportParameters) AreaReportParameters.Clone() 
                : null);
        }

        #endregion Public Methods

        #region Protected Method

        /// <summary>
        /// The set holds only the area-parameter key; base keys are not added.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] 
            {
                PropertyType.AreaReportParameters
            };
        }

        #endregion Protected Method
    }

}

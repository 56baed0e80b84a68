/*
 * Wraps one ActiveAlertCounts object from the alert namespace so that it can travel as a report
 * body. The object is stored under one property key, and this type's allowable keys contain only
 * that key, not any from the base. The object is serialized only when it is non-null and reports
 * data of its own. Clone builds a new wrapper around a clone of the counts.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;


#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "OneActiveAlertCounts")]
    [DataContract(Name = "OneActiveAlertCounts")]
    public class OneActiveAlertCounts : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneActiveAlertCounts() { }

        public OneActiveAlertCounts(PropertyValueDictionary values)
            : base(values) { }

        /// <summary>
        /// Stores the given counts through the property setter; null stays null, and the Specified
        /// flag then turns false.
        /// </summary>
        public OneActiveAlertCounts(Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation.ActiveAlertCounts activeAlertCounts)
        {
            ActiveAlertCounts = activeAlertCounts;
        }

        #endregion Constructors

        #region ActiveAlertCounts
        [XmlElement]
        public Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation.ActiveAlertCounts ActiveAlertCounts
        {
            get { return GetValue<Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation.ActiveAlertCounts>(PropertyType.ActiveAlertCount); }
            set { UpdateValue(PropertyType.ActiveAlertCount, value); }
        }

        /// <summary>
        /// XmlSerializer writes the element only when this is true, so counts that exist but hold
        /// no data are left out just like null.
        /// </summary>
        [XmlIgnore]
        public bool ActiveAlertCountsSpecified => (ActiveAlertCounts != null && ActiveAlertCounts.HasData);
        
        #endregion ActiveAlertCounts

        /// <summary>
        /// EmitDefaultValue = false with a null result omits the member in data-contract output;
        /// the setter stores whatever arrives, including null.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ActiveAlertCounts", EmitDefaultValue = false)]
        public Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation.ActiveAlertCounts ActiveAlertCountsForJsonSerialization
        {
            get { return (ActiveAlertCountsSpecified) ? ActiveAlertCounts : null; }
            set { this.ActiveAlertCounts = value; }
        }

        #region Public Properties

        /// <summary>
        /// Depends on the counts only when they are present and report data.
        /// </summary>
        public override bool HasData => base.HasData || ActiveAlertCountsSpecified;

        #endregion Public Properties

        #region  Public methods

        public override object Clone()
        {
            // A null source gives a wrapper holding null; otherwise the copy holds its own clone
            // of the counts.
            return new OneActiveAlertCounts((ActiveAlertCounts == null) 
                ? null 
                : (Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation.ActiveAlertCounts) ActiveAlertCounts.Clone());
        }

        #endregion Public methods

        #region Protected Method

        /// <summary>
        /// Returns a fresh array with only the alert-count key rather than extending the base list,
        /// so inherited keys are not part of this set.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.ActiveAlertCount
            };
        }

        #endregion Protected Method
    }
}

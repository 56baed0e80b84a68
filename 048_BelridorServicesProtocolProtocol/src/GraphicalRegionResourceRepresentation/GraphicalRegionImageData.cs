/*
 * A region's background image, stored as raw bytes and carried in XML and JSON as a Base64 string.
 * Data is the stored value. Base64Data converts on every get and set, so the text form is never
 * kept separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    [XmlType(TypeName = "GraphicalRegionImageData")]
    [DataContract(Name = "GraphicalRegionImageData")]
    public class GraphicalRegionImageData : GraphicalRegionHyperReference
    {
        #region Constructors

        public GraphicalRegionImageData()
        {
        }

        public GraphicalRegionImageData(PropertyValueDictionary values)
            : base(values)
        {
        }

        public GraphicalRegionImageData(int? id, string name, string href, int? sortOrder, Byte[] data)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
            Data = data;
        }
        #endregion

        #region Properties

        [XmlElement]
        public string Base64Data
        {
            // For example, bytes {1, 2, 3} give "AQID"; a null array gives null, and an empty
            // array gives an empty string.
            get { return Data != null ? Convert.ToBase64String(Data) : null; }
            // Convert.FromBase64String throws FormatException for text that is not valid Base64,
            // so bad input fails before anything is assigned to Data.
            set { Data = (value != null ? Convert.FromBase64String(value) : null); }
        }
        [XmlIgnore]
        public bool Base64DataSpecified
        {
            // An empty array still counts as specified and is written as an empty element.
            get { return Data != null; }
        }
        [XmlIgnore]
        [DataMember(Name = "Base64Data", EmitDefaultValue = false)]
        public string Base64DataForJsonSerializer
        {
            get { return Base64DataSpecified ? Base64Data : null; }
            set { Base64Data = value; }
        }
        [XmlIgnore]
        public Byte[] Data
        {
            get { return GetValue<Byte[]>(PropertyType.Data); }
            set { UpdateValue(PropertyType.Data, value); }
        }
        #endregion

        #region Methods

        public override bool HasData
        {
            get { return base.HasData || Data != null; }
        }

        public override object Clone()
        {
            // The bytes are copied into a new buffer, so changing the clone's bytes leaves the
            // original's alone.
            Byte[] clonedData = null;
            if (Data != null)
            {
                clonedData = new byte[Data.Length];
                Array.Copy(Data, clonedData, Data.Length);
            }

            GraphicalRegionImageData graphicalRegionImageData =
                new GraphicalRegionImageData(
                        Id,
                        Name != null ? (string)Name.Clone() : null,
                        Href != null ? (string)Href.Clone() : null,
                       SortOrder,
                        clonedData);
            return graphicalRegionImageData;
        }

        #endregion

        #region Implementation of PropertyValueObjectBase

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the base key list with the Data key.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.Data });
        }

        #endregion

    }
}

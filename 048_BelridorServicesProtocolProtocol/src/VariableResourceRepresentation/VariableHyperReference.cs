/*
 * Describes a reference to a variable: the identity, name, link and sort order handled by
 * IdHyperReferenceBase, plus an optional VariableType. The enum is kept in the property store and
 * is never serialized directly. VariableTypeForSerialization converts it to and from its
 * integration string, and that string is what both XML (as an attribute) and JSON see.
 */
using Belridor.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation
{
    [XmlType]
    [DataContract(Name = "Variable")]
    public class VariableHyperReference : IdHyperReferenceBase
    {
        #region Constructors

        public VariableHyperReference()
        {
        }

        public VariableHyperReference(PropertyValueDictionary values)
            :
            base(values)
        {
        }

        public VariableHyperReference(int? id, string name, string href, int? sortOrder, VariableType? variableType)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
            VariableType = variableType;
        }

        #endregion

        #region Public Properties

        #region Non-Serializable Properties

        [XmlIgnore]
        public VariableType? VariableType
        {
            get { return GetValue<VariableType?>(PropertyType.VariableType); }
            set { UpdateValue(PropertyType.VariableType, value); }
        }

        #endregion

        #region Serializable Properties

        [XmlAttribute(AttributeName = "VariableType")]
        [DataMember(Name = "VariableType", EmitDefaultValue = false)]
        public string VariableTypeForSerialization
        {
            // A missing type yields null, which keeps the XML attribute out and, with
            // EmitDefaultValue false, the JSON member too.
            get { return VariableType.HasValue ? VariableType.Value.ToIntegrationString() : null; }
            set
            {
                // Null or empty input clears the type instead of being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    VariableType = null;
                }
                else
                {
                    VariableType = value.ParseIntegrationString<VariableType>();
                }
            }
        }

        #endregion

        #endregion

        #region IDeepCopy

        public override Object Clone()
        {
            // Strings are cloned and the nullable values copied, so the new reference holds the
            // same identity, name, link, order and type.
            return new VariableHyperReference(Id, Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone(), SortOrder, VariableType);
        }

        #endregion

        #region PropertyValueObjectBase Overrrides

        /// <summary>
        /// This adds VariableType to the keys the base already allows, so the property store
        /// accepts it.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
				PropertyType.VariableType,
            });
        }

        #endregion
    }
}

/*
 * Describes one subscription processor command: an optional command type and a list of href
 * strings, both held in the inherited property-value store. The command type travels as a string
 * element converted by the integration-string extensions. The hrefs travel as an XML array of href
 * elements or as a JSON array. The typed constructor creates the list empty, and Initialize
 * creates it empty again, so code that adds hrefs, Clone included, can expect a list to exist. An
 * empty list counts as no hrefs for serialization and for HasData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SubscriptionProcessorResourceRepresentation
{
    /// <summary>
    ///     Subscription processor command
    /// </summary>
    [XmlType( TypeName = "SubscriptionProcessorCommand" )]
    [DataContract( Name = "SubscriptionProcessorCommand" )]
    public class SubscriptionProcessorCommand : PropertyValueObjectBase
    {
        #region Constructors ( 4 )

        /// <summary>
        ///     Initializes a new instance of the <see cref="SubscriptionProcessorCommand" /> class.
        /// </summary>
        public SubscriptionProcessorCommand()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SubscriptionProcessorCommand" /> class.
        /// </summary>
        /// <param name="values">Property values.</param>
        public SubscriptionProcessorCommand( PropertyValueDictionary values ) : base( values )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SubscriptionProcessorCommand" /> class.
        /// </summary>
        /// <param name="commandType">Type of the command</param>
        public SubscriptionProcessorCommand( SubscriptionProcessorCommandType? commandType )
        {
            CommandType = commandType;
            // Gives this instance an empty hrefs list, which Clone relies on when it adds copied
            // entries to the new command.
            CreateCollections();
        }

        #endregion

        #region Public Properties ( 3 )

        /// <summary>
        ///     Gets or sets the command type.
        /// </summary>
        [XmlIgnore]
        public SubscriptionProcessorCommandType? CommandType
        {
            get
            {
                return GetValue<SubscriptionProcessorCommandType?>( PropertyType.CommandType );
            }

            set
            {
                UpdateValue( PropertyType.CommandType, value );
            }
        }

        /// <summary>
        ///     Gets or sets Command type for serialization and deserialization into XML.
        /// </summary>
        [XmlElement( ElementName = "CommandType" )]
        [DataMember( Name = "CommandType", EmitDefaultValue = false )]
        public string CommandTypeForSerialization
        {
            get
            {
                // Null when unset, so the element is left out of XML and, with EmitDefaultValue =
                // false, out of JSON.
                return CommandType == null ? null : CommandType.Value.ToIntegrationString();
            }

            set
            {
                // Null or empty text clears the command type rather than being parsed.
                if( string.IsNullOrEmpty( value ) )
                {
                    CommandType = null;
                }
                else
                {
                    CommandType = value.ParseIntegrationString<SubscriptionProcessorCommandType>();
                }
            }
        }

        /// <summary>
        /// Gets or sets the hrefs.
        /// </summary>
        [XmlArray]
        [XmlArrayItem( ElementName = "href" )]
        public List<string> hrefs
        {
            get
            {
                // Unlike the JSON setter, the setter below passes null straight through, so this
                // getter can return null after such an assignment.
                return GetValue<List<string>>( PropertyType.Hrefs );
            }

            set
            {
                UpdateValue( PropertyType.Hrefs, value );
            }
        }

        /// <summary>
        /// Gets a value indicating whether the hrefs were specified.
        /// </summary>
        [XmlIgnore]
        public bool hrefsSpecified => hrefs != null && hrefs.Count > 0;

        /// <summary>
        /// Gets or sets the hrefs for JSON Serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "hrefs", EmitDefaultValue = false )]
        public List<string> hrefsForJsonSerialization
        {
            get
            {
                // An empty list is treated like a missing one and emitted as null, so JSON carries
                // hrefs only when there is at least one.
                return hrefsSpecified ? hrefs : null;
            }

            set
            {
                // A null from JSON becomes an empty list, so this path never leaves hrefs null,
                // which keeps Clone's ForEach working.
                hrefs = value == null ? new List<string>() : value;
            }
        }

        #endregion

        #region Public Methods ( 2 )

        /// <summary>
        ///     Determines of the object has any data.
        /// </summary>
        public override bool HasData => base.HasData || CommandType != null || hrefsSpecified;

        private void CreateCollections()
        {
            // Replaces whatever list was stored with a fresh empty one, dropping any existing
            // hrefs.
            hrefs = new List<string>();
        }

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // The typed constructor gives the copy an empty hrefs list, which the next line fills.
            var command = new SubscriptionProcessorCommand( CommandType );
            // Null hrefs leave the copy's list empty. Entries are added in order, and string.Clone
            // returns the same immutable string, so the copy gets a new list holding the same
            // strings; for hrefs ["a", "b"] the copy has its own two-item list ["a", "b"].
            hrefs?.ForEach( href => command.hrefs.Add( (string)href.Clone() ) );
            return command;
        }

        /// <summary>
        ///     Gets collection of property types with value that may be included in this message.
        /// </summary>
        /// <returns>Collection of property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only CommandType and Hrefs are allowable; the base list is not included.
            return new[]
            {
                PropertyType.CommandType,
                PropertyType.Hrefs
            };
        }

        /// <summary>
        ///     Override to initialize state for a given instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Recreates the empty hrefs list as part of initialization, after the base has done
            // its own.
            CreateCollections();
        }


        #endregion
    }
}

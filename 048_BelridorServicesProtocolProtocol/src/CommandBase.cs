/*
 * Generic base for commands that pair a command type T with a list of parameter objects C, both
 * kept in the shared keyed store under CommandType and Parameter. Subclasses supply the mapping
 * between T and its wire text, which CommandTypeForSerialization uses for both XML and JSON.
 * Subclasses also decide, through AtLeastOneParameterHasValue, whether the parameters carry data.
 * The Parameter list is created in Initialize, which both the base constructor and deserialization
 * run, so every instance starts with an empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// A base class for various command objects
    /// 
    /// Members: CommandType, Parameter
    /// 
    /// </summary>
    [DataContract]
    public abstract class CommandBase<T, P, C> : PropertyValueObjectBase
        where T : struct
        where P : struct
        where C : ProtocolDataContractBase
    {
        public abstract C GetParameter(P parameterType);

        protected abstract bool AtLeastOneParameterHasValue();

        protected abstract string CommandTypeToIntegrationString(T commandType);

        protected abstract T ParseCommandTypeIntegrationstring(string integrationString);

        public CommandBase()
        {
        }

        /// <summary>
        /// base(values) already creates the list in Initialize and then applies values; the list is
        /// created again only if values left it unset, so parameters supplied in values are kept.
        /// </summary>
        public CommandBase(PropertyValueDictionary values)
            : base(values)
        {
            if (this.Parameter == null)
            {
                this.CreateCollections();
            }
        }

        public CommandBase(T? commandType)
            : this(commandType, null)
        {
        }

        /// <summary>
        /// Chains to the dictionary constructor with null, which only initialises the store, then
        /// sets the type and copies the given parameters into the new list; a null sequence leaves
        /// the list empty.
        /// </summary>
        public CommandBase(T? commandType, IEnumerable<C> parameters)
            : this((PropertyValueDictionary)null)
        {
            this.CommandType = commandType;

            if (parameters != null)
            {
                this.Parameter.AddRange(parameters);
            }
        }

        [XmlIgnore]
        public T? CommandType
        {
            get
            {
                return (T?)this.GetValue<T?>(PropertyType.CommandType);
            }

            set
            {
                this.UpdateValue(PropertyType.CommandType, value);
            }
        }

        [XmlElement(ElementName = "CommandType")]
        [DataMember(Name = "CommandType", EmitDefaultValue = false)]
        public string CommandTypeForSerialization
        {
            get
            {
                // An unset type gives null, which both XmlSerializer and the DataContract
                // serializer with EmitDefaultValue false leave out.
                return this.CommandType.HasValue ? this.CommandTypeToIntegrationString(this.CommandType.Value) : (string)null;
            }

            set
            {
                // Empty or missing text clears the type; any other text goes to the subclass
                // parser.
                if (string.IsNullOrEmpty(value))
                {
                    this.CommandType = (T?)null;
                }
                else
                {
                    this.CommandType = (T?)this.ParseCommandTypeIntegrationstring(value);
                }
            }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "Parameter")]
        public List<C> Parameter
        {
            get
            {
                return this.GetValue<List<C>>(PropertyType.Parameter);
            }

            set
            {
                this.UpdateValue(PropertyType.Parameter, value);
            }
        }

        [XmlIgnore]
        public bool ParameterSpecified
        {
            get
            {
                return this.Parameter.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Parameter", EmitDefaultValue = false)]
        public List<C> ParameterForJsonSerialization
        {
            get
            {
                // An empty list is reported as null so JSON omits it, matching ParameterSpecified
                // for XML.
                return this.ParameterSpecified ? this.Parameter : null;
            }
            set
            {
                this.Parameter = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // Whether the list counts depends on AtLeastOneParameterHasValue, not on how many
                // items it holds.
                return this.CommandType.HasValue
                    || (this.Parameter != null && this.AtLeastOneParameterHasValue())
                    || base.HasData;
            }
        }

        private void CreateCollections()
        {
            this.Parameter = new List<C>();
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.CommandType,
                PropertyType.Parameter
            };
        }

        protected override void Initialize()
        {
            // The base call must come first: it builds the store with the CommandType and
            // Parameter keys, and UpdateValue ignores keys that are not present, so the new list
            // would not be stored otherwise.
            base.Initialize();
            this.CreateCollections();
        }
    }
}

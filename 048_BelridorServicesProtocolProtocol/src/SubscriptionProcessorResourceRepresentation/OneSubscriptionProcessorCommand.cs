/*
 * Wraps a single subscription processor command as a message body, storing it in the inherited
 * property-value store under the Command property type. XML writes the command as an element when
 * SubscriptionProcessorCommandSpecified holds. JSON writes it under the name
 * SubscriptionProcessorCommand through CommandForJsonSerializer, which yields null for a command
 * without data. HasData and Clone both look through to the wrapped command, so a wrapper around an
 * empty command counts as empty, and a copy gets its own command instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SubscriptionProcessorResourceRepresentation
{
    /// <summary>
    ///     Wrapper for subscription processor commands
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneSubscriptionProcessorCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors ( 3 )

        /// <summary>
        ///     Initializes a new instance of the <see cref="OneSubscriptionProcessorCommand" /> class.
        /// </summary>
        public OneSubscriptionProcessorCommand()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OneSubscriptionProcessorCommand" /> class.
        /// </summary>
        /// <param name="values">Property values.</param>
        public OneSubscriptionProcessorCommand( PropertyValueDictionary values ) : base( values )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OneSubscriptionProcessorCommand" /> class.
        /// </summary>
        /// <param name="subscriptionProcessorCommand">Command</param>
        public OneSubscriptionProcessorCommand( SubscriptionProcessorCommand subscriptionProcessorCommand )
        {
            // A null command is accepted and leaves the wrapper without a command, so HasData then
            // reports only what the base holds.
            SubscriptionProcessorCommand = subscriptionProcessorCommand;
        }

        #endregion

        #region Public Properties ( 2 )

        /// <summary>
        ///     Gets or sets the subscription processor command.
        /// </summary>
        [XmlElement]
        public SubscriptionProcessorCommand SubscriptionProcessorCommand
        {
            get
            {
                // Keyed by the general Command property type, the only type
                // GetAllowablePropertyTypes permits here.
                return GetValue<SubscriptionProcessorCommand>( PropertyType.Command );
            }

            set
            {
                UpdateValue( PropertyType.Command, value );
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the subscription processor command was specified.
        /// </summary>
        [XmlIgnore]
        public bool SubscriptionProcessorCommandSpecified => SubscriptionProcessorCommand != null && SubscriptionProcessorCommand.HasData;

        /// <summary>
        ///     Gets or sets the subscription processor command for JSON Serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "SubscriptionProcessorCommand", EmitDefaultValue = false )]
        public SubscriptionProcessorCommand CommandForJsonSerializer
        {
            get
            {
                // A null or data-less command becomes null, so EmitDefaultValue = false drops it
                // from JSON.
                return SubscriptionProcessorCommandSpecified ? SubscriptionProcessorCommand : null;
            }

            set
            {
                SubscriptionProcessorCommand = value;
            }
        }

        #endregion

        #region Public Methods ( 2 )

        /// <summary>
        ///     Determines of the object has any data.
        /// </summary>
        public override bool HasData => base.HasData || SubscriptionProcessorCommandSpecified;

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Deep-copies the command through its own Clone, so the copy and the original do not
            // share a command object; a null command stays null.
            return new OneSubscriptionProcessorCommand( SubscriptionProcessorCommand == null ? null : (SubscriptionProcessorCommand)SubscriptionProcessorCommand.Clone() );
        }

        /// <summary>
        ///     Gets collection of property types with value that may be included in this message.
        /// </summary>
        /// <returns>Collection of property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Replaces the base list, so Command is the only property type this wrapper allows.
            return new[]
            {
                PropertyType.Command
            };
        }


        #endregion
    }
}

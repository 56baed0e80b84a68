/*
 * Holds a free-form third-party line item whose model number, description and color are plain
 * strings entered by the user. Each setter stores the value and raises a change that marks the
 * owning LineItem dirty, but only when the value differs. The three strings are saved and loaded
 * under the same column names the catalogue variant uses, stored here as text rather than as ids.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Diagnostics.CodeAnalysis;

    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Class representing Non-Belridor model related properties in line item domain object
    /// </summary>
    internal class NonBelridorModelLineItemProperties : LineItemPropertiesBase
    {
        #region Member Variables

        /// <summary>
        /// ModelNumber of the Non Belridor Model
        /// </summary>
        private string modelNumber = "Model Number";

        /// <summary>
        /// Description of the Non Belridor Model
        /// </summary>
        private string description = string.Empty;

        /// <summary>
        /// Color of the Non Belridor Model
        /// </summary>
        private string colorCode = string.Empty;

        #endregion Member Variables

        #region Properties
        /// <summary>
        /// Gets or sets model number of the Non Belridor model.
        /// </summary>
        public override string ModelNumber
        {
            [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Verified.")]
            get
            {
                return modelNumber;
            }

            set
            {
                // Strings compare by value, so assigning the same text raises nothing and leaves
                // the item clean.
                if (this.modelNumber != value)
                {
                    this.modelNumber = value;
                    Owner.RaisePropertyChangeAndMarkDirty("ModelNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets Description of the Non-Belridor Model
        /// </summary>
        public override string Description
        {
            [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Verified.")]
            get
            {
                return this.description;
            }

            set
            {
                if (this.description != value)
                {
                    this.description = value;
                    Owner.RaisePropertyChangeAndMarkDirty("Description");
                }
            }
        }

        /// <summary>
        /// Gets or sets color of the Non Belridor Model
        /// </summary>
        public override string Color
        {
            [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Verified.")]
            get
            {
                return colorCode;
            }

            set
            {
                // Compares through the Color getter, which returns colorCode, so this behaves like
                // the other setters.
                if (this.Color != value)
                {
                    this.colorCode = value;
                    Owner.RaisePropertyChangeAndMarkDirty("Color");
                }
            }
        }

        /// <summary>
        /// Gets LineItemPropertiesType - NonBelridorModel
        /// </summary>
        public override LineItemPropertiesType LineItemPropertiesType
        {
            get
            {
                return LineItemPropertiesType.NonBelridorModel;
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NonBelridorModelLineItemProperties"/> class.
        /// </summary>
        /// <param name="owner">owner of the property i.e., lineitem object</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public NonBelridorModelLineItemProperties(LineItem owner)
            : base()
        {
            // Fields keep their initializer defaults; nothing here raises a change or marks the
            // owner dirty.
            this.owner = owner;            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NonBelridorModelLineItemProperties"/> class.
        /// </summary>
        /// <param name="modelNumber">model number</param>
        /// <param name="owner">owner of the property i.e., lineitem object</param>
        public NonBelridorModelLineItemProperties(string modelNumber, LineItem owner)
            : base()
        {
            // Written to the field directly, so no ModelNumber change is raised during
            // construction, even though owner is assigned only afterwards.
            this.modelNumber = modelNumber;
            this.owner = owner;
        }

        #endregion Constructor     

        #region Internal Overridden
        /// <summary>
        /// Initializes Description, Color, Model Number of Non Belridor Model
        /// </summary>
        /// <param name="reader">Database reader object</param>
        internal override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are overwritten directly, without change notifications, so a freshly loaded
            // item is not marked dirty; no parsing happens, and the text is kept as stored.
            this.modelNumber = reader.GetString("ModelNumber");            
            this.colorCode = reader.GetString("Color");
            this.description = reader.GetString("Description");
        }

        /// <summary>
        /// Writes current state of properties in to writer. 
        /// </summary>
        /// <param name="writer">IWriter object that will store the properties in it.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Reads through the getters, so the current strings are written unchanged;
            // InitializeFromDatabase reads the same three columns back.
            writer.Write("ModelNumber", this.ModelNumber);
            writer.Write("Color", this.Color);
            writer.Write("Description", this.Description);
        }
        #endregion                    
    }
}

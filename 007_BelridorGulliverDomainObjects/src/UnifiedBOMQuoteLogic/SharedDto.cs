using Belridor.Gulliver.InfoObjects.ModelInfo;

#pragma warning disable CS0067  

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic {
    namespace Common
    {
   
        /// <summary>
        /// This class encapsulates all the common details required for Bom/Qtt Line
        /// Stores the details shared by BOM line items, Qtt line items, faceplate type and faceplate color
        /// </summary>
        public record SharedDto
        {
           
            /// <summary>
            /// ModelNumber of the Choice option
            /// </summary>
            public required string ModelNumber { get; init; }

            /// <summary>
            /// Report control category of the given Model Number
            /// </summary>
            public required ReportControlCategoryTypeOptions Category { get; init; }

            /// <summary>
            /// DescriptionForModelNumber of a given Model Number
            /// </summary>
            public string Description { get; init; }

            /// <summary>
            /// ModelInfo for the given modelnumber
            /// </summary>
            public ModelInfo ModelInfo { get; init; }

            /// <summary>
            /// Quantity
            /// </summary>
            public int Quantity { get; init; }

            /// <summary>
            /// A Line Item Identifier for the Model
            /// </summary>
            public string LineItemIdentifier { get; init; } = "";


            /// <summary>
            /// ColorInfo 
            /// </summary>
            public ColorInfo ColorInfo { get; init; }


            /// <summary>
            /// Qtt attributes
            /// </summary>
            public QttDto Qtt { get; init; }

            /// <summary>
            /// FaceplateDetails
            /// </summary>
            public FaceplateDetailsDto FaceplateProperties { get; init; }

            /// <summary>
            /// Price 
            /// </summary>
            public PricingDetailsDto Price { get; init; }
        }

        /// <summary>
        /// Qtt attributes
        /// </summary>
        public record QttDto
        {
            /// <summary>
            /// Is Qtt Specific
            /// </summary>
            public required bool IsQttSpecific { get; init; }

            /// <summary>
            /// Qtt DependentProduct
            /// </summary>
            public required bool IsDependentProduct { get; init; }
        }


        /// <summary>
        /// FaceplateDetailsDto
        /// </summary>
        public record FaceplateDetailsDto
        {
            /// <summary>
            /// IsFaceplateEngraved
            /// </summary>
            public required bool IsFaceplateEngraved { get; init; }

            /// <summary>
            /// IsCustomFaceplate
            /// </summary>
            public required bool IsCustomFaceplate { get; init; }

            /// <summary>
            /// UsePicoPedestal
            /// </summary>
            public required bool UsePicoPedestal { get; init; }

            /// <summary>
            /// IsPicoInternationalWallPlates
            /// </summary>
            public required bool IsPicoInternationalWallPlates { get; init; }
        }


        /// <summary>
        /// PricingDetailsDto
        /// </summary>
        public record PricingDetailsDto
        {
            /// <summary>
            /// ListPrice
            /// </summary>
            public required double ListPrice { get; init; }

            /// <summary>
            /// PriceGroupType
            /// </summary>
            public required PriceGroupType PriceGroupType { get; init; }
        }


        /// <summary>
        /// Represents the overall description override for a locale or region
        /// This class is used to store the overall description override for a locale or region in the SharedDto object.
        /// </summary>
        public record SharedDtoFlowDependantOverride
        {
            /// <summary>
            /// Gets or sets the overall description override
            /// </summary>
            public SharedDtoDescriptionOverride DescriptionOverride { get; set; }
        }


        /// <summary>
        /// Represents the description override for a locale or region
        /// This class is used to store the description override for a locale or region in the SharedDto object.
        /// </summary>
        public record SharedDtoDescriptionOverride
        {
            /// <summary>
            /// Gets the BOM Description override
            /// </summary>
            public required string BomDescription { get; init; }

            /// <summary>
            /// Gets the Quote Description override
            /// </summary>
            public required string QuoteDescription { get; init; }
        }
    }
}

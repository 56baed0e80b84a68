/*
 * Device record from the web service. Besides the base fields it carries an area UID (ParentUid,
 * read from the JSON field AreaUid), a model number, product, source and configuration. It also
 * carries a Tags list that ListItemToStringListJsonConverter converts from JSON. Validation
 * requires an area, valid product info, a valid source, and a model number unless the family is
 * Shades. Grouping queries look only at the first tag: a non-empty GroupId marks the device as
 * grouped, and IsDependentProduct separates members from owners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    public class UnitItemInstanceDto : MyProjectsImportBaseDto
    {
        /// <summary>
        /// Starts empty, and the setter never stores null.
        /// </summary>
        private string modelNumber = string.Empty;
        /// <summary>
        /// Compared to ProductInfoDto.ProductFamily with case-sensitive equality, so only exactly
        /// "Shades" relaxes the model number rule.
        /// </summary>
        public static readonly string ShadeProductFamilyType = "Shades";
        public static readonly string LightingProductFamilyType = "Lighting";

        /* Note: AreaUid is what myProjects interim schema literally has, so we rename it as ParentUid here and serialize via JsonPropertyAttribute  */
        [JsonProperty("AreaUid")]
        override public string ParentUid { get; set; }

        /* Model number is not a part of the myProjects API interim schema, everything defined under Product field is listed as mandatory (within the defined Product schema) 
         * However some shades fail this so model number is an empty string for shades are passed as it is mandatory (required by gulliver) */
        public string ModelNumber
        { 
            get { return modelNumber; }
            set 
            {
                // Null or empty input stores an empty string. For example, a JSON null for a shade
                // leaves ModelNumber empty rather than null.
                if (String.IsNullOrEmpty(value))
                {
                    modelNumber = string.Empty;
                }
                else if (value != modelNumber)
                {
                    modelNumber = value;
                }
            }
       }
       
        public ProductInfoDto Product { get; set; }
        public SourceDto Source { get; set; }
        public UnitItemInstanceConfiguration Configuration { get; set; }

        // version of MyProjectMetaData that contains reduced info intended to be used to pass from myProject to Gulliver, contains byte representation of grouping info in Tags list.
        [JsonConverter(typeof(ListItemToStringListJsonConverter<MyProjectMetaData>))]
        public List<MyProjectMetaData> Tags { get; set; }

        protected override bool ValidateInternal()
        {
            if (   !string.IsNullOrEmpty(ParentUid)
                && Product != null
                && Product.ValidateInternal())
            {
                // Example: family Shades with an empty model number passes this step, while family
                // Lighting with an empty model number fails and returns false.
                if (!String.IsNullOrEmpty(ModelNumber) || Product.ProductFamily == ShadeProductFamilyType)
                {
                    // A missing Source makes the record invalid even when everything else holds.
                    if(Source != null)
                    {
                        return Source.ValidateInternal();
                    }
                }
            }

            return false;
        }

        public bool HasGroupingInfo()
        {
            // Only the first tag is checked, so a list whose first entry is null counts as
            // ungrouped even if later entries have group IDs.
            return Tags != null                          
                && Tags.Any() 
                && Tags.First() != null 
                && Tags.First().GroupId != Guid.Empty;    
        }

        public bool IsGroupOwner()
        {
            // Owner and member are mutually exclusive, and both are false for an ungrouped device.
            return HasGroupingInfo()                   
                && !Tags.First().IsDependentProduct;        
        }

        public bool IsGroupMember()
        {
            return HasGroupingInfo()                    
                && Tags.First().IsDependentProduct;     
        }

        /// <summary>
        /// Returns Guid.Empty for an ungrouped device, the same value HasGroupingInfo treats as no
        /// group.
        /// </summary>
        public Guid GetGroupId()
        {
            if (!HasGroupingInfo())
            {
                return Guid.Empty;
            }
            else
            {
                return Tags.First().GroupId;                    
            }          
        }
    }
}

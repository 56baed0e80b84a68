/*
 * Drops product line items whose model number and category the user unticked in the
 * design-to-quote filter; the exclusions are built once into a set of pairs, and each DTO's
 * FilterData is checked against that set.
 */
namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common
{
    using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
    using Belridor.Gulliver.TelsaTra;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class that provides helper functions for filtering the BomProductInstances based on Design to Quote filtered options.
    /// </summary>
    public class ProductInstanceFilterHelper : IProductInstanceFilterHelper
    {
        public IEnumerable<PhysicalProductInstanceDto> GetFilteredProductInstanceDtos(IEnumerable<PhysicalProductInstanceDto> physicalProductInstanceDtos, IEnumerable<DesignOptionQuoteFilterDto> filterDtos)
        {
            // With no filters the input is returned unchanged, including DTOs with null
            // FilterData, which the filtered path below drops.
            if (filterDtos == null || !filterDtos.Any())
            {
                return physicalProductInstanceDtos;
            }

            var excludedModelNumbers = GetExcludedModelNumbers(filterDtos);

            return physicalProductInstanceDtos
                .Where(dto => dto.FilterData is not null && !excludedModelNumbers.Contains((dto.FilterData.ModelNumber, dto.FilterData.ProductCategory)));
        }

        private HashSet<(string, string)> GetExcludedModelNumbers(IEnumerable<DesignOptionQuoteFilterDto> filterDtos)
        {
            // Children are the models under each category, and only an explicit IsIncluded of
            // false excludes a model, while null counts as included. The key is (model name,
            // parent category name), so a model unticked under one category stays in under
            // another.
            return filterDtos
                .SelectMany(category => category.Children)
                .Where(material => material.IsIncluded.HasValue && !material.IsIncluded.Value)
                .Select(material => (material.Name, material.Parent.Name))
                .ToHashSet();
        }
    }
}

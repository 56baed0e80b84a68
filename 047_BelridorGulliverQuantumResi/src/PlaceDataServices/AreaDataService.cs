/*
 * Converts a project's area tree into cloud quote DTOs. CreateAreaDtos recurses depth-first and
 * keeps an included area only if it, or something beneath it, carries physical products. The root
 * is wrapped in an extra dependent node that also receives license, service and package records.
 * CreateAreaComponent decides which areas become Sections under the chosen grouping and numbers
 * them from a counter shared across calls, so section order follows traversal order.
 * UpdateDomainObjectAndDtoMapping later walks the returned tree and writes cloud IDs back to the
 * matching areas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using AreaType = Belridor.Gulliver.TelsaTra.AreaType;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class AreaDataService : IAreaDataService
    {
        private readonly ICloudAreaDataFilter cloudAreaDataFilter;        
        private readonly IBelridorI18NReaderInstance languageManager = VisualIdManager.GetManager().GetI18NManager();
        /// <summary>
        /// Incremented once per Section created and never reset, so a second CreateAreaDtos call on
        /// the same instance continues the numbering.
        /// </summary>
        private int sectionSortOrder;

        private AreaDataService(ICloudAreaDataFilter cloudAreaDataFilter)
        {
            this.cloudAreaDataFilter = cloudAreaDataFilter;            
            this.sectionSortOrder = 0;           
        }

        public List<DesignAreaDto> CreateAreaDtos(Area area, DesignOptionQuoteFilters filterDtos)
        {
            var areaDtos = new List<DesignAreaDto>();
            DesignAreaDto flattenedAreaDto = null;

            // An excluded area drops its whole subtree, because its children are never visited.
            if (cloudAreaDataFilter.IsIncluded(area, filterDtos?.AreaFilters))
            {
                // When no filters are given, grouping defaults to GroupBySheet.
                flattenedAreaDto = this.CreateAreaComponent(area, false, filterDtos?.GroupBy ?? ReportGroupBy.Sheet);

                bool isLeafAreaWithoutProducts = false;

                // Example: a parent with one excluded child and one leaf child holding three
                // products ends up with one entry in DesignAreas, so it is kept.
                if (!area.IsLeaf)
                {
                    flattenedAreaDto.DesignAreas = new List<DesignAreaDto>();

                    area.GetAreas().ForEach(childArea =>
                    {
                        var childAreas = this.CreateAreaDtos(childArea, filterDtos);
                        if (childAreas.Any())
                        {
                            flattenedAreaDto.DesignAreas.AddRange(childAreas);
                        }
                    });

                    // A non-leaf area survives only if at least one child survived.
                    isLeafAreaWithoutProducts = !flattenedAreaDto.DesignAreas.Any();
                }
                else
                {
                    flattenedAreaDto.MultiplierCount = area.MultiplierCount;
                    this.CreatePhysicalProductInstances(area, flattenedAreaDto, filterDtos?.MaterialFilters);
                    // A leaf survives only if the material filters leave it at least one product.
                    isLeafAreaWithoutProducts = !flattenedAreaDto.PhysicalProductInstances.Any();
                }

                // An included root is always returned, even without products, but only inside a
                // wrapper node.
                if (area.IsRoot)
                {
                    // The wrapper has a null Id and IsDependentProduct set, so the mapping update
                    // skips it; if the root is a sheet it also consumes a section number.
                    var sectionRootAreaDto = this.CreateAreaComponent(area, true, ReportGroupBy.Sheet);
                    sectionRootAreaDto.DesignAreas = new List<DesignAreaDto> { flattenedAreaDto };
                    areaDtos.Add(sectionRootAreaDto);

                    var licenseAndServicesDataService = PlaceDataServicesContainer.GetLicensesAndServicesDataService();
                    sectionRootAreaDto.NonPhysicalProductInstances = licenseAndServicesDataService
                        .CreateNonPhysicalProductDtos(area, filterDtos).ToList();

                    // The root's product list is rebuilt here with the material filters, replacing any
                    // list assigned earlier.
                    this.CreatePhysicalProductInstances(area, flattenedAreaDto, filterDtos?.MaterialFilters);
                    // Packages are appended to the list assigned two statements above, after the
                    // license and service records.
                    this.CalculateAndAddPackages(area, sectionRootAreaDto, filterDtos);
                }
                else if (!isLeafAreaWithoutProducts)
                {
                    areaDtos.Add(flattenedAreaDto);
                }
            }

            return areaDtos;
        }

        public void UpdateDomainObjectAndDtoMapping(DesignAreaDto designAreaDto) 
        {
            // Mapping the cloud object id and the real object
            var area = Area.Fetch(designAreaDto.MetaData.ObjectId);
            // Only DTOs with a cloud Id that are not dependent wrappers update their area; a
            // missing area is skipped, but its children are still visited.
            if (area != null&&designAreaDto.Id.HasValue && !designAreaDto.MetaData.IsDependentProduct)
            {
                area.GetCloudSyncableObjectDetails().UpdateCloudObjectDetails(designAreaDto.Id.Value);
            }

            if (designAreaDto.DesignAreas != null)
            {
                foreach (var designArea  in designAreaDto.DesignAreas)
                {
                    UpdateDomainObjectAndDtoMapping(designArea);
                }
            }
        }

        private void CreatePhysicalProductInstances(Area area, DesignAreaDto designAreaDto, IEnumerable<DesignOptionQuoteFilterDto> filterDtos)
        {
            designAreaDto.PhysicalProductInstances = new List<PhysicalProductInstanceDto>();
            // The products from each converter for the area are concatenated in list order.
            foreach (var cloudConverter in BelridorCloudSyncableToPhysicalProductInstanceDtoConverterList.GetList(area))
            {
                designAreaDto.PhysicalProductInstances.AddRange(cloudConverter.GetPhysicalProductInstanceDtos(filterDtos));
            }
        }

        private DesignAreaDto CreateAreaComponent(Area area, bool isDependantProduct, ReportGroupBy groupBy)
        {
            var areaDto = new DesignAreaDto
            {
                Name = area.Name,
                Id = isDependantProduct ? null : area.GetCloudSyncableObjectDetails().CloudObjectId,
                AreaType = AreaType.Room,
                SortOrder = area.SortOrder,
                MetaData = new SyncableDtoMetaData
                {
                    ObjectId = area.Id,
                    IsDependentProduct = isDependantProduct
                }
            };

            // Only areas matching the grouping level become Sections with the next sort number;
            // all others keep AreaType.Area and their own SortOrder.
            switch (groupBy)
            {
                case ReportGroupBy.Project:
                    if (area.IsRoot)
                    {
                        areaDto.AreaType = AreaType.Floor;
                        areaDto.SortOrder = this.sectionSortOrder++;
                    }
                    break;

                case ReportGroupBy.Floor:
                    if (area.IsFloor())
                    {
                        areaDto.AreaType = AreaType.Floor;
                        areaDto.SortOrder = this.sectionSortOrder++;
                    }
                    break;

                case ReportGroupBy.Area:
                    if (area.IsLeaf)
                    {
                        // Example: a leaf whose path below the root is A, separator, B is named
                        // "A\B"; template areas also get the localized unit-count suffix.
                        areaDto.Name = area.Path.FullPathWithoutRootArea.Replace(PathProvider.Separator, "\\") +
                                       (area.IsTemplateArea ? " " + this.languageManager.GetString(I18NStringKey.TemplateAreaWithUniteCount, area.MultiplierCount) : string.Empty);
                        areaDto.AreaType = AreaType.Floor;
                        areaDto.SortOrder = this.sectionSortOrder++;
                    }
                    break;

                case ReportGroupBy.Sheet:
                    if (area.IsSheet())
                    {
                        // Sheet sections are named after their parent and the sheet, joined by a
                        // backslash.
                        areaDto.Name = area.BelridorParent.Name + "\\" + area.Name;
                        areaDto.AreaType = AreaType.Floor;
                        areaDto.SortOrder = this.sectionSortOrder++;
                    }
                    break;
            }

            return areaDto;
        }

        private void CalculateAndAddPackages(Area area, DesignAreaDto rootDesignAreaDto, DesignOptionQuoteFilters filterDtos)
        {
            var packageDataService = PlaceDataServicesContainer.GetNonPhysicalDataService<BelridorCloudPackageDataService>();
            var nonPhysicalProductDtos = packageDataService.CreateNonPhysicalProductDtos(area, filterDtos);
            // A null result from the package service is treated as an empty list.
            rootDesignAreaDto.NonPhysicalProductInstances.AddRange(nonPhysicalProductDtos ?? Array.Empty<NonPhysicalProductDto>());
        }
    }
}

/*
 * Builds a difference request from a saved design option and a target quote revision, submits it
 * to the change order cloud service, and polls its status through AsyncRequestPoller. A completed
 * result has differences from excluded sheets removed and then updates the shared
 * ModelToCategoryMap. If any added item's model is unmapped, the whole target design option is
 * fetched and all its categories are recorded. Every difference that carries a line item name is
 * then registered. A Failed status throws ServiceRequestFailureException, and any exception is
 * logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Quotes.QTT;

[BelridorLogging]
public class DesignOptionDifferenceCalculator : Singleton<DesignOptionDifferenceCalculator>
{
    /// <summary>
    /// Private so other code cannot construct the class directly; callers go through the Singleton
    /// instance.
    /// </summary>
    private DesignOptionDifferenceCalculator(){}

    private static ILogger<DesignOptionDifferenceCalculator> Log => BelridorLogging<DesignOptionDifferenceCalculator>.Log;

    public async Task<DifferenceRequestStatusDto> GetDifferencesWithLatestDesignOption(
        DifferenceRequestDataParameters diffParameters, CancellationToken cancellationToken)
    {
        try
        {
            var changeOrderApiService = TelsaTraContainer.GetChangeOrderApiService();

            var request = CreateDifferenceRequestDto(diffParameters.RevisionRID, diffParameters.RevisionType, diffParameters.ChangeOrderRevisionIds, diffParameters.DesignOptionDto);
            // The Id returned here identifies the request for every later status poll.
            var responseResult = await changeOrderApiService.CreateDifferenceRequestAsync(
                request, cancellationToken);
            
            // Each poll makes a fresh status call with the request Id; the status the poller
            // finally returns is handed on for processing.
            var requestResult = await new AsyncRequestPoller(1000)
                .PollRequestAsync(() => FetchDifferenceRequestStatusAsync(responseResult.Id, cancellationToken), cancellationToken);

            return await ProcessPollingResponse(requestResult, diffParameters.TargetDesignOptionId, cancellationToken, diffParameters.FilterDtos);
        }
        catch (Exception exception)
        {
            Log.LogError(exception, "Change order: Exception occurred.");
            // A bare throw keeps the original stack trace for callers after logging.
            throw;
        }
    }
    
    /// <summary>
    /// Only a Completed status gets filtering and category work; Failed throws, and any other
    /// status is logged and returned unchanged.
    /// </summary>
    private async Task<DifferenceRequestStatusDto> ProcessPollingResponse(DifferenceRequestStatusDto response, Guid targetDesignOptionId, CancellationToken cancellationToken, DesignOptionQuoteFilters filterDtos)
    {
        if (response.RequestStatus == BelridorCloudPushRequestStatus.Completed)
        {
            Log.LogInformation("Change Order: Polling of {ResponseId} is completed now.", response.Id);
            if (response.BOMDifferences != null)
            {
                // Filtering happens before the category checks, so models in excluded sheets never
                // trigger a design option fetch.
                response.BOMDifferences = FilterProducts(response.BOMDifferences, filterDtos);
                // Deferred query over every model key in every category map, re-enumerated on each
                // Contains call.
                var allMappedModels = Singleton<ModelToCategoryMap>.Instance.AllModelToCategoriesMap.Values.SelectMany(list => list.Keys);

                // A zero source quantity marks an item absent from the source design option; the
                // target is fetched only when such a model is unmapped, so no service call is made
                // otherwise.
                if (targetDesignOptionId != Guid.Empty && response.BOMDifferences.Any(diff => diff.SourceQuantity == 0 && !allMappedModels.Contains(diff.ModelNumber)))
                {
                     // A failed fetch yields null, which the fill method ignores.
                     DesignOptionDto targetDesignOptionDto = await GetTargetDesignOption(targetDesignOptionId, cancellationToken);
                     FillTargetDesignOptionProductCategories(targetDesignOptionDto);
                }

                // Deferred, so Any and ForEach each re-run this filter over the list.
                var missingCategoriesDiffs = response.BOMDifferences.Where(diff => !string.IsNullOrEmpty(diff.LineItemName));
            
                if (targetDesignOptionId != Guid.Empty && missingCategoriesDiffs.Any())
                {
                    missingCategoriesDiffs.ForEach(diff =>
                    {
                       // Registers the model under whatever category the map already reports for
                       // it, together with the line item name.
                       Singleton<ModelToCategoryMap>.Instance.AddModelNumberAndCategory(Singleton<ModelToCategoryMap>.Instance.GetModelCategory(diff.ModelNumber), diff.ModelNumber, additionalInfo: diff.LineItemName);
                    });
                }
            }
        }
        else
        {
            Log.LogError("Change Order: Difference creation w.r.t to RequestId {ResponseId} got failed. Message: {ErrorMessage}",
                response.Id, response.ErrorMessage);

            if (response.RequestStatus == BelridorCloudPushRequestStatus.Failed)
            {
                throw new ServiceRequestFailureException(response.ErrorMessage, failureType: ServiceRequestFailureType.BadRequest);
            }
        }
        
        return response;
    }
    
    /// <summary>
    /// Filtering runs only when some area filter is not explicitly included (null counts as not
    /// included); otherwise the same list instance is returned, not a copy.
    /// </summary>
    private  List<BOMDifferenceDto> FilterProducts(List<BOMDifferenceDto> bomDifferences, DesignOptionQuoteFilters filterDtos)
    {
        var filteredBoms = new List<BOMDifferenceDto>();
        if (filterDtos?.AreaFilters != null && filterDtos.AreaFilters.Any(filter => !filter.IsIncluded.HasValue || !filter.IsIncluded.Value))
        {
            // Only sheets explicitly set to false are excluded; sheets with a null flag are kept.
            var excludedSheets = filterDtos.AreaFilters
                .SelectMany(floor => floor.Children)
                .Where(sheet => sheet.IsIncluded.HasValue && !sheet.IsIncluded.Value);

            foreach (var diff in bomDifferences)
            {
                // A difference is dropped if its AreaId matches the sheet's cloud id, or its
                // AreaName matches parent name, backslash, sheet name ignoring case, e.g. "level
                // 1\kitchen" matches floor "Level 1" with sheet "Kitchen".
                if(!excludedSheets.Any(sheet =>
                        diff.AreaReference.AreaId == sheet.CloudObjectId ||
                        diff.AreaReference.AreaName.ToUpper() == (sheet.Parent.Name + @"\" + sheet.Name)
                            .ToUpper()))
                {
                    filteredBoms.Add(diff);    
                }
            }
        }
        else
        {
            filteredBoms = bomDifferences;
        }
        return filteredBoms;
    }
    
    /// <summary>
    /// Swallows and logs any fetch error, returning null so the caller carries on without the extra
    /// categories.
    /// </summary>
    private static async Task<DesignOptionDto> GetTargetDesignOption(Guid targetDesignOptionId, CancellationToken cancellationToken)
    {
        DesignOptionDto targetDesignOptionDto = null;
        try
        {
            var designOptionApiService = TelsaTraContainer.GetDesignOptionApiService();
            targetDesignOptionDto = await designOptionApiService.GetDesignOptionAsync(targetDesignOptionId, cancellationToken);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Design option could not be fetched for {TargetDesignOptionId}.", targetDesignOptionId);
        }
        return targetDesignOptionDto;
    }

    private void FillTargetDesignOptionProductCategories(DesignOptionDto targetDesignOptionDto)
    {
        if (targetDesignOptionDto != null)
        {
            // Starts from each tree's top-level areas; nested areas are reached by the recursion
            // in the area overload.
            foreach (var designAreaDto in targetDesignOptionDto.DesignAreaTrees.SelectMany(tree => tree.DesignAreas))
            {
                FillTargetDesignOptionProductCategories(designAreaDto);
            }
        }
    }

    private void FillTargetDesignOptionProductCategories(DesignAreaDto designAreaDto)
    {
        // Null instance lists are skipped; every physical and non-physical product records its
        // model number under its metadata category.
        designAreaDto.PhysicalProductInstances?.ForEach(dto =>
        {
            Singleton<ModelToCategoryMap>.Instance.AddModelNumberAndCategory(
                dto.MetaData.ProductCategory,
                dto.ProductDescription.ModelNumber
            );
        });

        designAreaDto.NonPhysicalProductInstances?.ForEach(dto =>
        {
            Singleton<ModelToCategoryMap>.Instance.AddModelNumberAndCategory(
                dto.MetaData.ProductCategory,
                dto.ProductDescription.ModelNumber
            );
        });

        // Recurses depth-first into child areas.
        designAreaDto.DesignAreas?.ForEach(area => { FillTargetDesignOptionProductCategories(area); });
    }
    
    private DifferenceRequestDto CreateDifferenceRequestDto(int revisionRID, RevisionType revisionType, List<int> changeOrderRevisionIds, DesignOptionDto designOptionDto)
    {
        // The opportunity comes from the current project's quotation details, not from the
        // parameters.
        return new DifferenceRequestDto()
        {
            OpportunityId = ProjectModelView.GetInstance.ProjectQuotationDetails.OpportunityId,
            SourceDesignOption = designOptionDto,
            TargetQuoteRevision = new TargetQuoteRevisionDto()
            {
              RevisionRID = revisionRID,
              RevisionType = revisionType,
              ChangeOrderRevisionIds = changeOrderRevisionIds  
            }
        };
    }

    private Task<DifferenceRequestStatusDto> FetchDifferenceRequestStatusAsync(Guid requestId, CancellationToken cancellationToken)
    {
        // The service is fetched from the container on every poll.
        return TelsaTraContainer.GetChangeOrderApiService()
            .GetDifferenceRequestStatusAsync(requestId, cancellationToken);
    }
}

/*
 * Turns one enclosure into quote line rows and records quote analytics about its panel id and
 * custom description. The base class calls the protected override, which keeps only enclosures
 * that pass the injected filter and hands them to the private builder. The builder takes one of
 * three paths: third-party HVAC, shown available options, or the enclosure's own row plus optional
 * extras. It then always appends associated line items and any ELCD driver. Last, when a panel id
 * is set, it tags the first non-dependent row and updates the shared QuoteAnalyticsManager
 * singleton, so the analytics flags build up across every enclosure processed.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Quotes;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class BelridorCloudEnclosureDataService : PhysicalProductDataServiceBase
    {
        /// <summary>
        /// Decides which enclosures produce rows at all; an excluded enclosure yields an empty
        /// list.
        /// </summary>
        private readonly IBelridorCloudDataFilter<Enclosure> enclosureDataFilter;

        private BelridorCloudEnclosureDataService(IBelridorCloudDataFilter<Enclosure> enclosureDataFilter, IProductInstanceFilterHelper filterHelper) : base(filterHelper)
        {
            this.enclosureDataFilter = enclosureDataFilter;
        }

        /// <summary>
        /// Anything that is not an Enclosure, or an enclosure the filter rejects, returns an empty
        /// list rather than null, so callers can always enumerate the result.
        /// </summary>
        protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable)
        {
            List<PhysicalProductInstanceDto> physicalProductInstanceDtos = new List<PhysicalProductInstanceDto>();

            if (belridorCloudSyncable is Enclosure enclosure && enclosureDataFilter.IsIncluded(enclosure))
            {
                physicalProductInstanceDtos.AddRange(CreatePhysicalProductInstanceDto(enclosure));
            }

            return physicalProductInstanceDtos;
        }

        private IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(Enclosure enclosure)
        {
            List<PhysicalProductInstanceDto> instanceDtos = new List<PhysicalProductInstanceDto>();
            // Category of the enclosure's own model. The third-party and plain paths use it as it
            // is, while the branches below overwrite the variable for each row they add.
            string productCategory = GetProductCategory(enclosure.ModelInfo);

            // Third-party HVAC enclosures are quoted by the device inside them, not by the
            // enclosure model. Only the first device is examined. If it is not a ThirdPartyDevice
            // or has no model info id, no row is added here, though the associated line item, ELCD
            // and panel id steps below still run.
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ThirdPartyHVACDevice)
            {
                if (enclosure.ObservableEnclosureDevices.FirstOrDefault() is ThirdPartyDevice thirdPartyDevice)
                {
                    var modelInfoId = ReportUtilities.GetThirdPartyHVACDeviceModelInfoId(thirdPartyDevice);

                    if (modelInfoId != null)
                    {
                        // The full model number of the third-party device stands in for the
                        // enclosure model number on this row.
                        var modelNumber = ReportUtilities.GetThirdPartyHVACFullModelNumber(thirdPartyDevice);
                        instanceDtos.Add(CreatePhysicalProductInstanceDto(enclosure,
                                                                          modelNumber,
                                                                          productCategory,
                                                                          false,
                                                                          string.Empty,
                                                                          string.Empty,
                                                                          false));

                        // Accessories are added after the main row, so they follow it in the list.
                        AddAccessoriesOfThirdPartyDevice(thirdPartyDevice, instanceDtos);
                    }
                }
            }
            else if (ReportUtilities.AvailableOptionsNeedToBeShown(enclosure.ModelInfo))
            {
                // Each available option becomes its own row with the option's category and base
                // model number, and the enclosure itself gets no separate row on this path. The
                // fourth argument is true for these rows, unlike the enclosure rows, which pass
                // false.
                enclosure.ModelInfo.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
                {
                    // The option entry carries only an id, so the full model info is looked up to
                    // get the category and model number.
                    ModelInfo optionalModelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);

                    productCategory = GetProductCategory(optionalModelInfo);

                    instanceDtos.Add(CreatePhysicalProductInstanceDto(enclosure,
                                                                      optionalModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                                                      productCategory,
                                                                      true,
                                                                      string.Empty,
                                                                      string.Empty,
                                                                      false));
                });
            }
            else
            {
                if (enclosure.IsAutoAddedWithLoad && ReportUtilities.IsFixtureControllerVisibleInReport(enclosure.ModelInfo))
                {
                    // Getting product category here because we need it to send to the ES service which is saved on the ES and used for reporting/customer service
                    productCategory = BelridorEnum.GetValueString(ReportUtilities.GetControlCategoryForAutoAddedDevice(enclosure.ModelInfo));
                }

                // For auto-added Wi-Fi controllers this may differ from the BOM model number; see
                // GetModelNumberOfEnclosure.
                string enclosureModelNumber = GetModelNumberOfEnclosure(enclosure);
                PhysicalProductInstanceDto enclosurePhysicalProductInstanceDto;

                // Power panels get a description and pass true as the last argument; every other
                // enclosure passes an empty description and false.
                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
                {
                    // Without a chosen power panel model solution, the generic model description
                    // is used. With one, the enclosure builds a description for its enclosure type
                    // in the report culture.
                    string? description = enclosure.PowerPanelModelSolution == null
                                              ? ReportUtilities.GetModelDescription(enclosure.ModelInfo)
                                              : enclosure.GetPowerPanelDescription(enclosure.ModelInfo.EnclosureInfo.EnclosureType, ReportUtilities.ReportCultureInfo);

                    enclosurePhysicalProductInstanceDto = CreatePhysicalProductInstanceDto(enclosure,
                                                                                           enclosureModelNumber,
                                                                                           productCategory,
                                                                                           false,
                                                                                           string.Empty,
                                                                                           description,
                                                                                           true);
                }
                else
                {
                    enclosurePhysicalProductInstanceDto = CreatePhysicalProductInstanceDto(enclosure,
                                                                                           enclosureModelNumber,
                                                                                           productCategory,
                                                                                           false,
                                                                                           string.Empty,
                                                                                           string.Empty,
                                                                                           false);
                }

                instanceDtos.Add(enclosurePhysicalProductInstanceDto);

                // When the processor is disconnected from Ethernet, every optional model of the
                // enclosure is quoted as an extra row after the enclosure row.
                if (enclosure.HasJanusProcDisconnectedFromEthernet)
                {
                    enclosure.ModelInfo.AllAvailableOptionalModelInfoList.ForEach
                    (
                        availableOption =>
                        {
                            var optionalModelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                            var modelNumber = optionalModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
                            // An option whose first family category is Control takes the
                            // enclosure's category so it groups with the enclosure. An option with
                            // another family, or with no family category at all, uses its own.
                            // Example: a Control-family option on an enclosure whose category is X
                            // is reported under X.
                            productCategory = optionalModelInfo.FamilyCategoryInfoList.Any() && optionalModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.Control
                                                ? GetProductCategory(enclosure.ModelInfo)
                                                : GetProductCategory(optionalModelInfo);

                            PhysicalProductInstanceDto instanceDto = CreatePhysicalProductInstanceDto(enclosure,
                                                                                                      modelNumber,
                                                                                                      productCategory,
                                                                                                      false,
                                                                                                      string.Empty,
                                                                                                      string.Empty,
                                                                                                      false);
                            instanceDtos.Add(instanceDto);
                        }
                    );
                }
            }

            // Runs after every path above, so associated line items are added even when the
            // third-party HVAC path added nothing.
            foreach (uint lineItemId in enclosure.ModelInfo.AssociatedLineItems)
            {
                var modelInfo = ModelInfo.Fetch(lineItemId);
                var modelNumber = modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
                // Auto-added enclosures report every associated item as UNVConnectWifi, whatever
                // its family.
                if (enclosure.IsAutoAddedWithLoad)
                {
                    productCategory = BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.UNVConnectWifi);
                }
                else
                {
                    // Applies the same Control-family rule as for the optional models above.
                    productCategory = modelInfo.FamilyCategoryInfoList.Any() && modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.Control
                                        ? GetProductCategory(enclosure.ModelInfo)
                                        : GetProductCategory(modelInfo);
                }

                instanceDtos.Add(CreatePhysicalProductInstanceDto(enclosure, modelNumber, productCategory, true, string.Empty, string.Empty, false));
            }

            // An ELCD model adds one LED driver row beside the enclosure rows.
            if (enclosure.ELCDModelInfo != null)
            {
                var modelNumber = enclosure.ELCDModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
                instanceDtos.Add(CreatePhysicalProductInstanceDto(enclosure, modelNumber, BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.LEDDriver), true, string.Empty, string.Empty, false));
            }

            if (!string.IsNullOrEmpty(enclosure.CommercialQuotePanelId))
            {
                // The panel id is attached to the first row not marked as dependent. If there is
                // none, the attribute is skipped, but the analytics below are still recorded.
                PhysicalProductInstanceDto? parentProduct = instanceDtos.Find(dto => dto.MetaData.IsDependentProduct == false);

                if (parentProduct is not null)
                {
                    ProductDetailsHelper.AddAdditionalAttribute(parentProduct.ProductDescription, LineItemNameString, enclosure.CommercialQuotePanelId);
                    // Re-sorting comes after the attribute is added, so the row's sort order
                    // within its category takes the new attribute into account.
                    ProductDetailsHelper.UpdateSortOrder(parentProduct.ProductDescription, LineItemNameString, parentProduct.MetaData.ProductCategory);
                }

                #region Update QuoteAnalyticsManager
                // The analytics flags below only ever go from false to true, so once any enclosure
                // sets one it stays set for every later enclosure sharing the singleton.
                if (!Singleton<QuoteAnalyticsManager>.Instance.IsPanelIdEntered)
                {
                    Singleton<QuoteAnalyticsManager>.Instance.IsPanelIdEntered = true;
                }

                // Flags panel ids that only repeat the enclosure name, using an exact,
                // case-sensitive string comparison.
                if (enclosure.CommercialQuotePanelId == enclosure.Name && !Singleton<QuoteAnalyticsManager>.Instance.PanelID_IsSameAsName)
                {
                    Singleton<QuoteAnalyticsManager>.Instance.PanelID_IsSameAsName = true;
                }

                // Duplicate detection works per area: PanelIDsInArea maps an area id to the panel
                // ids seen there. Example: two enclosures in one area both have panel id P1. The
                // first creates the list [P1], and the second finds P1 and sets the duplicate
                // flag. Enclosures whose parent is not an Area are never checked.
                if (enclosure.BelridorParent is Area area)
                {
                    // Once a duplicate has been found, no further ids are recorded, since the flag
                    // can no longer change.
                    if (!Singleton<QuoteAnalyticsManager>.Instance.PanelID_IsDuplicateInArea)
                    {
                        if (Singleton<QuoteAnalyticsManager>.Instance.PanelIDsInArea.ContainsKey(area.Id))
                        {
                            if (Singleton<QuoteAnalyticsManager>.Instance.PanelIDsInArea[area.Id].Contains(enclosure.CommercialQuotePanelId))
                            {
                                Singleton<QuoteAnalyticsManager>.Instance.PanelID_IsDuplicateInArea = true;
                            }
                            else
                            {
                                Singleton<QuoteAnalyticsManager>.Instance.PanelIDsInArea[area.Id].Add(enclosure.CommercialQuotePanelId);
                            }
                        }
                        else
                        {
                            Singleton<QuoteAnalyticsManager>.Instance.PanelIDsInArea.Add(area.Id, new List<string>() { enclosure.CommercialQuotePanelId });
                        }
                    }
                }

                // Records, once each and by enum name, every enclosure type that had a panel id.
                if (enclosure.ModelInfo?.EnclosureInfo is not null)
                {
                    if (!Singleton<QuoteAnalyticsManager>.Instance.PanelID_DeviceTypes.Contains(enclosure.ModelInfo.EnclosureInfo.EnclosureType.ToString()))
                    {
                        Singleton<QuoteAnalyticsManager>.Instance.PanelID_DeviceTypes.Add(enclosure.ModelInfo.EnclosureInfo.EnclosureType.ToString());
                    }
                }
                #endregion
            }

            return instanceDtos;
        }

        /// <summary>
        /// Accessory rows are built against the third-party device rather than the enclosure, each
        /// with the Accessory category and the fourth argument true. A device with no accessories
        /// adds nothing.
        /// </summary>
        private void AddAccessoriesOfThirdPartyDevice(Belridor.Gulliver.DomainObjects.ThirdPartyDevice thirdPartyDevice, List<PhysicalProductInstanceDto> instanceDtos)
        {
            var accessories = ReportUtilities.GetAccessoriesOfThirdPartyDevice(thirdPartyDevice);

            foreach (var accessory in accessories)
            {
                instanceDtos.Add(CreatePhysicalProductInstanceDto(thirdPartyDevice,
                                 accessory.BelridorModelNumberBase,
                                 BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.Accessories),
                                 true,
                                 string.Empty,
                                 string.Empty,
                                 false));
            }
        }

        /// <summary>
        /// Normally returns the BOM model number. It switches to the model's base number only for
        /// an auto-added enclosure with no power panel model solution, whose fixture controller is
        /// visible in reports and whose control category is UNVConnectWifi. All four conditions
        /// must hold, and because &amp;&amp; short-circuits, each later check runs only when the
        /// earlier ones pass.
        /// </summary>
        private static string GetModelNumberOfEnclosure(Enclosure enclosure)
        {
            string modelNumber = ReportUtilities.GetBOMModelNumberOfEnclosure(enclosure);
            if (enclosure.PowerPanelModelSolution == null
                && enclosure.IsAutoAddedWithLoad
                && ReportUtilities.IsFixtureControllerVisibleInReport(enclosure.ModelInfo)
                && ReportUtilities.GetControlCategoryForAutoAddedDevice(enclosure.ModelInfo) == ReportControlCategoryTypeOptions.UNVConnectWifi)
            {
                modelNumber = enclosure.ModelInfo.BelridorModelNumberBase;
            }
            return modelNumber;
        }

        /// <summary>
        /// The base analytics run first, then enclosure-specific flags are added to the shared
        /// QuoteAnalyticsManager; other objects get only the base handling.
        /// </summary>
        protected override void FillAnalyticsDataForCustomDevices(DomainObjectBase domainObjectBase)
        {
            base.FillAnalyticsDataForCustomDevices(domainObjectBase);

            if (domainObjectBase is Enclosure enclosure)
            {
                #region Update QuoteAnalyticsManager
                // A description counts as custom only when it is not blank and differs from the
                // localized default enclosure description; the flag is set once and then stays
                // set.
                if (!string.IsNullOrWhiteSpace(enclosure.Description) && enclosure.Description != BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIENCLOSUREDESCRIPTION) && !Singleton<QuoteAnalyticsManager>.Instance.CustomDevice_IsCustomDescriptionEntered)
                {
                    Singleton<QuoteAnalyticsManager>.Instance.CustomDevice_IsCustomDescriptionEntered = true;
                }

                // Each enclosure type seen on a custom device is stored once, by its enum name.
                if (enclosure.ModelInfo?.EnclosureInfo is not null)
                {
                    if (!Singleton<QuoteAnalyticsManager>.Instance.CustomDevice_DeviceTypes.Contains(enclosure.ModelInfo.EnclosureInfo.EnclosureType.ToString()))
                    {
                        Singleton<QuoteAnalyticsManager>.Instance.CustomDevice_DeviceTypes.Add(enclosure.ModelInfo.EnclosureInfo.EnclosureType.ToString());
                    }
                }
                #endregion
            }
        }
    }
}

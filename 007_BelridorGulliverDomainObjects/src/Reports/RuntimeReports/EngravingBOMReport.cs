/*
 * Builds the bill-of-materials table for an engraving order. Execute picks a root area, collects
 * the leaf areas below it into areaList, and creates the table. GetProjectInformation then adds
 * one contact and shipping row. After it, GetEngravableDevices appends one row per distinct button
 * kit model number and one per distinct faceplate model number, each with its count. All rows
 * share one schema, so the contact row leaves Quantity, ModelNumber and IsStandard empty, and the
 * item rows leave the contact columns empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;
using static Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    internal class EngravingBOMReport : DomainObjectReportBase
    {
        /// <summary>
        /// Holds the leaf areas found by PopulateChildLeafAreas; both item queries iterate it, so
        /// it must be filled before GetEngravableDevices runs.
        /// </summary>
        private readonly List<Area> areaList = new List<Area>();
        private DataTable returnDataTable;
        /// <summary>
        /// These column names are shared by InitializeReturnDataTable and the row writers; the
        /// DataRow indexer throws for a name the table lacks, so a name changed in only one place
        /// breaks the report.
        /// </summary>
        private const string company = "Company";
        private const string project = "Project";
        private const string belridorAccount = "BelridorAccount";
        private const string purchaseOrder = "PurchaseOrder";
        private const string shippingAddress = "ShippingAddress";
        private const string shippingMethod = "ShippingMethod";
        private const string contactName = "ContactName";
        private const string email = "Email";
        private const string phone = "Phone";
        private const string cell = "Cell";
        private const string date = "Date";
        private const string quantity = "Quantity";
        private const string modelNumber = "ModelNumber";
        private const string isStandard = "IsStandard";

        /// <summary>
        /// The root is taken from the first domain, or from that domain's first processor system
        /// when the product type uses a processor-system hierarchy; other domains and processor
        /// systems are never visited.
        /// </summary>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            Area rootArea;
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                rootArea = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].RootArea;
            else
                rootArea = Project.Fetch().GetDomains()[0].RootArea;

            // The list is an instance field, so without clearing, a second Execute on the same
            // object would count every area twice.
            areaList.Clear();

            PopulateChildLeafAreas(rootArea);
            // The table is stored in the field before GetEngravingBOMReport runs, because both of
            // its steps add rows to that field.
            returnDataTable = InitializeReturnDataTable();
            return GetEngravingBOMReport(returnDataTable);
        }

        private DataTable GetEngravingBOMReport(DataTable returnDataTable)
        {
            // The contact row is added first, so it is always the first row and the item rows
            // follow it.
            GetProjectInformation();
            GetEngravableDevices();
            return returnDataTable;
        }

        private void GetEngravableDevices()
        {
            // Every qualifying button kit in every leaf area becomes one entry, and grouping by
            // model number gives one row per model with the entry count as quantity; kit entries
            // X, X, Y give rows X=2 and Y=1.
            foreach (var grouping in areaList.SelectMany(a => GetButtonKitModelNumbersForArea(a)).GroupBy(d => d.ModelNumber))
            {
                int totalCount = grouping.Count();

                DataRow row = returnDataTable.NewRow();
                row[quantity] = totalCount;
                row[modelNumber] = grouping.Key;
                // A model is marked standard if any of its entries came from a device class that
                // supports standard personalization, so one such device among three with kit X
                // makes the whole X row standard.
                row[isStandard] = grouping.Any(rd => rd.IsStandard);
                returnDataTable.Rows.Add(row);
            }

            // Faceplate pairs are grouped and counted only by their model number key; the price in
            // each pair has no effect on the row.
            foreach (IGrouping<string, KeyValuePair<string, double>> grouping in areaList.SelectMany(area => GetFaceplateModelNumbersForArea(area)).GroupBy(modelNumber => modelNumber.Key))
            {
                DataRow row = returnDataTable.NewRow();

                int totalCount = grouping.Count();
                row[quantity] = totalCount;
                row[modelNumber] = grouping.Key.ToString();
                // Faceplate rows are never flagged standard.
                row[isStandard] = false;

                returnDataTable.Rows.Add(row);
            }
        }

        /// <summary>
        /// Looks up the list price of one device's model number in the project's currency, using
        /// that device's model info.
        /// </summary>
        private static double GetFaceplatePriceForNonGangedEuroKeypads(ControlStationDevice controlStationDevice)
        {
            return CatalogInfo.GetListPrice(controlStationDevice.BelridorModelNumber, DomainUtilityFunctions.GetCurrencyType(), controlStationDevice.ModelInfo);
        }

        /// <summary>
        /// Returns one entry per button kit to order for the area's devices that can be ordered for
        /// engraving; duplicates are kept on purpose, because the caller counts them.
        /// </summary>
        internal ReadOnlyCollection<ReportRowData> GetButtonKitModelNumbersForArea(Area area)
        {
            Collection<ReportRowData> collectionContainer = new Collection<ReportRowData>();

            foreach (var device in area.GetAllControlStationDevices().Where(p => p.CanDeviceOrderedForEngraving()))
            {
                // A device that supports multi-button kits adds one entry per child button group
                // in place of its own kit number; the continue skips the single-kit entry below.
                if (device.DoesSupportMultiButtonKit())
                {
                    foreach (var childButtonGroup in device.ChildButtonGroups)
                    {
                        // Operator precedence makes this (IsValid && IsOrdered) ||
                        // IsPalladiomKeypad, so on an IsPalladiomKeypad device every child group
                        // is listed, even when it is invalid or not ordered.
                        if (childButtonGroup.IsValid && childButtonGroup.IsOrdered || device.IsPalladiomKeypad)
                        {
                            collectionContainer.Add(new ReportRowData() { ModelNumber = childButtonGroup.ButtonKitModelNumber, IsStandard = device.DeviceClassType.IsStandardPersonalizationSupported() });
                        }
                    }
                    continue;
                }

                collectionContainer.Add(new ReportRowData() { ModelNumber = device.ButtonKitModelNumber, IsStandard = device.DeviceClassType.IsStandardPersonalizationSupported() });
            }
            return new ReadOnlyCollection<ReportRowData>(collectionContainer);
        }

        /// <summary>
        /// Returns one model number and price pair per faceplate unit to order for the area's
        /// engraving-orderable stations; the price is set to -1 where the faceplate is engraved.
        /// </summary>
        private static List<KeyValuePair<string, double>> GetFaceplateModelNumbersForArea(Area area)
        {
            List<KeyValuePair<string, double>> container = new List<KeyValuePair<string, double>>();

            foreach (ControlStation controlStation in area.GetControlStations().Where(cs => cs.IsEngravingOrderable()))
            {
                // Only FaceplateSystem.SmallEuroKeypad stations whose first device is not IsPico
                // get per-device entries; every other station falls through to the single entry at
                // the end.
                if (controlStation.FaceplateSystemInfo != null
                    && controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.SmallEuroKeypad
                    && !controlStation.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.IsPico)
                {
                    // A station with more than one device also lists its station model number
                    // once, ahead of the per-device entries.
                    if (controlStation.ObservableControlStationDevices.Count > 1)
                    {
                        container.Add(new KeyValuePair<string, double>(controlStation.FetchBelridorModelNumber(), controlStation.FaceplatePrice));
                    }

                    foreach (ControlStationDevice csDevice in controlStation.ObservableControlStationDevices)
                    {
                        double faceplatePrice = GetFaceplatePriceForNonGangedEuroKeypads(csDevice);

                        // With a custom colour finish, each device adds the station's model number
                        // and price instead of its own, so a two-device custom station yields
                        // three entries for the station model number.
                        if (controlStation.ColorFinish == ColorFinish.Custom)
                        {
                            container.Add(new KeyValuePair<string, double>(controlStation.FetchBelridorModelNumber(), controlStation.FaceplatePrice));
                            continue;
                        }

                        // Otherwise each device adds its own model number with its list price, or
                        // -1 when the faceplate is engraved; a two-device station therefore gives
                        // one station entry plus two device entries.
                        container.Add(new KeyValuePair<string, double>(csDevice.BelridorModelNumber, controlStation.IsFaceplateEngraved ? -1 : faceplatePrice));
                    }
                    continue;
                }

                // All other stations add exactly one entry with the station model number.
                container.Add(new KeyValuePair<string, double>(controlStation.FetchBelridorModelNumber(), controlStation.IsFaceplateEngraved ? -1 : controlStation.FaceplatePrice));
            }

            return container;
        }

        /// <summary>
        /// Adds the single header row. When the project has no engraving order contact information,
        /// the row is still added with every column null, so the item rows still follow it.
        /// </summary>
        private void GetProjectInformation()
        {
            ContactInformation contactInformation = Project.Fetch().EngravingOrderContactInfo;

            DataRow row = returnDataTable.NewRow();

            if (contactInformation != null)
            {
                BillingInformation billingInfo = contactInformation.BillingInformation;
                ShippingInformation shippingInfo = contactInformation.ShippingInfo;

                row[company] = contactInformation.Company;
                row[project] = Project.Fetch().Name;
                row[belridorAccount] = billingInfo.AccountNumber;
                row[purchaseOrder] = billingInfo.PurchaseOrder;
                // Missing address parts are replaced with empty strings before they fill the
                // localized format string, which is formatted with the report culture.
                row[shippingAddress] = GetManager().GetString(I18NStringKey.IDS_REPORT_SHIPPING_ADDRESS_FORMAT_STRING, ReportUtilities.ReportCultureInfo, shippingInfo.CompanyName ?? string.Empty,
                                                                                        shippingInfo.AddressLine1 ?? string.Empty,
                                                                                        shippingInfo.AddressLine2 ?? string.Empty,
                                                                                        shippingInfo.City ?? string.Empty, shippingInfo.State.Description,
                                                                                        shippingInfo.ZipPostalCode ?? string.Empty, shippingInfo.Country.Description);
                row[shippingMethod] = shippingInfo.ShippingMethod;
                row[contactName] = contactInformation.ContactName;
                row[email] = contactInformation.EmailAddress;
                row[phone] = contactInformation.PhoneNumber;
                row[cell] = contactInformation.CellNumber;
                // Records the local time at which the report was built.
                row[date] = DateTime.Now;
            }

            returnDataTable.Rows.Add(row);
        }
        
        /// <summary>
        /// Walks the area tree depth first and adds only leaf areas. The area passed in is never
        /// added itself, so a root with no child areas leaves the list empty.
        /// </summary>
        private void PopulateChildLeafAreas(Area rootArea)
        {
            foreach (Area area in rootArea.GetAreas())
            {
                if (area.IsLeaf)
                {
                    areaList.Add(area);
                }
                else
                {
                    PopulateChildLeafAreas(area);
                }
            }
        }

        /// <summary>
        /// This one schema serves both the header row and the item rows, and each row kind fills
        /// only its own subset of columns.
        /// </summary>
        private static DataTable InitializeReturnDataTable()
        {
            return new DataTable()
            {
                Columns = {
                    { company, typeof(string) },
                    { project, typeof(string) },
                    { belridorAccount, typeof(string) },
                    { purchaseOrder, typeof(string) },
                    { shippingAddress, typeof(string) },
                    { shippingMethod, typeof(string) },
                    { contactName, typeof(string) },
                    { email, typeof(string) },
                    { phone, typeof(string) },
                    { cell, typeof(string) },
                    { date, typeof(DateTime) },
                    { quantity, typeof(string) },
                    { modelNumber, typeof(string) },
                    { isStandard, typeof(bool) }
                }
            };
        }
    }
}

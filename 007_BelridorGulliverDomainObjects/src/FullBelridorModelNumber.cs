/*
 * Turns design objects such as fixtures, device templates, control-station devices, enclosures and
 * DIN-rail panels into orderable model-number strings and localized customer descriptions. The
 * public extension methods choose a branch from the model type, faceplate system, product
 * configuration and user options. Private builders then append colour codes, faceplate numbers and
 * accessory numbers, with accessories wrapped in localized brackets. For DIN-rail panels, module
 * counts are collected into dictionaries, either from placed components or by reading an existing
 * model number. One generator turns those counts into a sentence, and another builds the
 * hyphenated panel number whose layout the reader expects. Localized fragments come from the
 * VisualIdManager string table, so the wording follows the current UI culture.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Stateless apart from the read-only regex and one lookup cached at type initialization, so
    /// every method can be called in any order and from any caller.
    /// </summary>
    public static class FullBelridorModelNumber
    {
        /// <summary>
        /// Evaluated once when the type is initialized, from a fixed model id. If that lookup
        /// fails, the first use of any member of this class surfaces the failure as a
        /// TypeInitializationException. The value is appended in brackets to legacy Athena panel
        /// numbers in GetFullModelNumberForEnclosureTemplate.
        /// </summary>
        private static string AthenaLegacyPanelInterfaceBelridorModelNumberBase =
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo
                .Fetch(5259u)
                .BelridorModelNumberBase;

        /// <summary>
        /// Matches the first two hyphen-separated segments plus the hyphen after them, for example
        /// "AB-CD-" in "AB-CD-EF". Used to insert an M after the second segment of ganged Vierti
        /// numbers. It is compiled because it is reused for every ganged device.
        /// </summary>
        private static readonly Regex ViertiGangingSuffixPattern = new Regex("^([^-]+-[^-]+)-", RegexOptions.Compiled);

        /// <summary>
        /// Literal building blocks for model numbers. The hyphen separator is also the split
        /// character, so model-number segments are counted between hyphens throughout this file.
        /// </summary>
        internal const string EmptySpace = " ";
        internal const string ModelSeparator = "-";
        internal const string CommaSeparator = ", ";
        internal const string FullStop = ".";
        /// <summary>
        /// Replaces the whole second hyphen segment of a gangable Palladiom keypad number.
        /// </summary>
        internal const string PalladiomGangModelReplace = "X";
        /// <summary>
        /// Every F in the second segment of an architectural receptacle number is rewritten as
        /// "(F)", for example "AB-2F-CD" becomes "AB-2(F)-CD".
        /// </summary>
        internal const string ArchitecturalReceptacleToReplace = "F";
        internal const string ArchitecturalReceptacleReplace = "(F)";
        /// <summary>
        /// C marks a panel with at least one control module or a power supply, and S marks a panel
        /// with neither. See GetModelNumberForModelInfos.
        /// </summary>
        internal const string ControlPanelAbbreviation = "C";
        internal const string SatellitePanelAbbreviation = "S";
        internal const string BreakerPanelAbbreviation = "B";
        /// <summary>
        /// Serves two roles. It is the fixed second letter of every DIN-rail panel number, and it
        /// is the trailing "-L" segment that marks a power supply.
        /// </summary>
        internal const string PowerSupplyAbbreviation = "L";
        /// <summary>
        /// First letter of a DIN-rail panel number. A is used when the panel's enclosure type is
        /// AthenaDinRailPanel, and Q for every other type.
        /// </summary>
        internal const string AthenaDINRailPanelPrefix = "A";
        internal const string QsDINRailPanelPrefix = "Q";

        /// <summary>
        /// Chooses the fixture text by the product type id. Light bars and Lumaris downlights are
        /// assembled from their style, trim and form-factor enums. Linear fixtures and all others
        /// use the stored description, and Linear falls back to the lamp's model description when
        /// that text is empty.
        /// </summary>
        public static string GetFixtureDescription(Fixture fixture)
        {
            string fixtureDescription = string.Empty;
            switch (fixture.FixtureProductType.ID)
            {
                case (int)FixtureModelType.OblaniaLightBar:
                    // A FixtureSize of Int32.MaxValue selects the two-argument format string,
                    // which is passed only the lens style and trim. Any other size selects the
                    // three-argument format and passes the size as the third value.
                    if (fixture.FixtureSize == Int32.MaxValue)
                    {
                        fixtureDescription = VisualIdManager.GetManager().GetString(I18NStringKey.OblaniaLightBarAndLensTrimWithSize, new object[] { fixture.OblaniaLightBarLensStyle.GetDescriptionString(), fixture.OblaniaLightBarTrim.GetDescriptionString() });
                    }
                    else
                    {
                        fixtureDescription = VisualIdManager.GetManager().GetString(I18NStringKey.OblaniaLightBarWithSize, new object[] { fixture.OblaniaLightBarLensStyle.GetDescriptionString(), fixture.OblaniaLightBarTrim.GetDescriptionString(), fixture.FixtureSize });
                    }
                    break;

                case (int)FixtureModelType.LumarisDownlight:
                    // The segment is "RA" only when the configured product type is
                    // RadioRA3ProcessorsAndReleatedProductsUI. Every other configuration gets
                    // "HW".
                    String residentialType = GulliverConfiguration.Instance.ProductType == ProductType.RadioRA3ProcessorsAndReleatedProductsUI ? "RA" : "HW";
                    fixtureDescription = $"Lumaris Downlight {fixture.FormFactor.GetDescriptionString()} {residentialType} {fixture.OblaniaLightBarTrim.GetDescriptionString()}";
                    break;
                case (int)FixtureModelType.Linear:
                    // Null and empty descriptions both fall back to LinearLampInfo, so a Linear
                    // fixture without a description must have lamp info.
                    if (string.IsNullOrEmpty(fixture.FixtureDescription))
                    {
                        fixtureDescription = fixture.LinearLampInfo.ModelInfo.Description;
                    }
                    else
                    {
                        fixtureDescription = fixture.FixtureDescription;
                    }
                    break;
                // Unlisted product types return FixtureDescription unchanged, which can be null.
                default:
                    fixtureDescription = fixture.FixtureDescription;
                    break;
            }
            return fixtureDescription;
        }

        /// <summary>
        /// //Returns full Belridor Description for the passed in Device Template
        /// </summary>
        /// <param name="deviceTemplate">Device template for which full Belridor Description is required</param>
        /// <returns>returns full Belridor Description in string format</returns>
        public static string GetFullBelridorDescription(this DeviceTemplateReadOnly deviceTemplate)
        {
            // All three properties are read before any branch, because the precedence below
            // depends on which of them is set.
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo = deviceTemplate.ModelInfo;
            string modelNumber = string.Empty;

            HardwareModelSolution hardwareModelSolution = deviceTemplate.GetProperty<HardwareModelSolution>(Parameter.HardwareModelSolution);
            QSPanelSolution qspanelSolution = deviceTemplate.GetProperty<QSPanelSolution>(Parameter.QSPanelSolution);
            string description = deviceTemplate.GetProperty<string>(Parameter.Description);

            // Precedence runs from a hardware solution's description, to a QS panel solution
            // (domestic or other), to an explicit Description property, and finally to the model's
            // own description. The first non-null or non-empty source wins.
            if (hardwareModelSolution is not null)
            {
                modelNumber = hardwareModelSolution.Description;
            }
            else if (qspanelSolution is not null)
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo panelModelInfo = ModelInfoController.GetController().GetModelInfo(qspanelSolution.ModelInfoId);
                // Null-conditional access means that a missing model info or enclosure info sends
                // the panel to the generic QS DIN-rail reader rather than the domestic helper.
                if (panelModelInfo?.EnclosureInfo?.EnclosureType == EnclosureType.DomesticQSPanel)
                {
                    modelNumber = DomesticAthenaPanelHelper.GetFullBelridorDescriptionForDomesticQSDinRailPanel(deviceTemplate);
                }
                else
                {
                    modelNumber = GetFullBelridorDescriptionForQSDinRailPanel(deviceTemplate);
                }
            }
            else if (!string.IsNullOrEmpty(description))
            {
                modelNumber = description;
            }
            else if (modelInfo.TemplateType.IsCustomControlTemplate())
            {
                modelNumber = deviceTemplate.GetProperty<string>(Parameter.Description);
            }
            else
            {
                modelNumber = modelInfo.Description;
            }
            return modelNumber;
        }

        /// <summary>
        /// Domestic QS panels use the domestic helper. Every other enclosure is described by
        /// counting its placed devices, and a null EnclosureInfo also takes that path.
        /// </summary>
        public static string GetFullBelridorDescription(this Enclosure enclosure)
        {
            if (enclosure.ModelInfo.EnclosureInfo?.EnclosureType == EnclosureType.DomesticQSPanel)
            {
                return DomesticAthenaPanelHelper.GetFullBelridorDescriptionForDomesticPanel(enclosure);
            }
            return GetFullBelridorDescriptionForInternationalPanel(enclosure);
        }

        //Returns full Belridor Description for QS Din rail panels
        private static string GetFullBelridorDescriptionForQSDinRailPanel(DeviceTemplateReadOnly deviceTemplate)
        {
            // Rebuilds the module counts by reading the template's stored model number instead of
            // placed devices. It therefore expects the layout produced by
            // GetModelNumberForModelInfos: a prefix, a hyphen, the feed, a hyphen, and then the
            // module segments.
            var qsPanelSolution = deviceTemplate.GetProperty<QSPanelSolution>(Parameter.QSPanelSolution);
            var modelNumber = deviceTemplate.GetProperty<string>(Parameter.ModelNumber);

            // Module counts are searched only after the second hyphen. For "QLbPsC-f-2D-1K-L", the
            // first hyphen follows "QLbPsC" and the second follows "f", so the prefix and feed
            // letters cannot be mistaken for module abbreviations.
            var firstHyphenPos = modelNumber.IndexOf('-');
            var secondHyphenPos = modelNumber.IndexOf('-', firstHyphenPos + 1);

            //dpmComponents contains Dpm components of the panel with key as the Dpm type and value as its count
            //controlComponents contains Control modules of the panel with key as the Control working and value as its count
            Dictionary<string, int> dpmComponents = new Dictionary<string, int>();
            Dictionary<string, int> controlComponents = new Dictionary<string, int>();

            bool powerSupplyPresent = false;

            // Components are visited in descending SortOrderInGroup. Only the insertion order of
            // the dictionaries depends on this, and the description generator later lists their
            // keys in that order.
            foreach (var compatibleModelInfo in qsPanelSolution.PositionTypeAndCompatibleComponent.OrderByDescending(comp =>
            {
                return comp.SortOrderInGroup;
            }))
            {
                // Finds the first occurrence of the abbreviation after the second hyphen and steps
                // back one character to the count digit. In "QLbPsC-f-2D-1K-L", abbreviation D
                // gives the index of "2" and K gives "1". A missing abbreviation yields -1 - 1 =
                // -2 and is skipped.
                int index = modelNumber.IndexOf(compatibleModelInfo.Abbreviation, secondHyphenPos) - 1;

                if (index >= 0)
                {
                    // Components are classified as control modules, then ESN/DPM modules, and
                    // anything else found counts as the power supply. The same three-way split is
                    // used when counting placed devices.
                    if (compatibleModelInfo.ModelInfo.IsControlModuleForQSPanel())
                    {
                        // The count is read from all digits ending at that character. Each
                        // description may be added only once, because Dictionary.Add throws on a
                        // repeated key.
                        controlComponents.Add(compatibleModelInfo.Description, ReadModuleCountEndingAt(modelNumber, index));
                    }
                    else if (compatibleModelInfo.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel())
                    {
                        dpmComponents.Add(compatibleModelInfo.Description, ReadModuleCountEndingAt(modelNumber, index));
                    }
                    else
                    {
                        // A power supply only needs its abbreviation to be found. For the trailing
                        // "-L", the preceding character is the hyphen, so the index is at least 0
                        // and the flag is set without parsing a count.
                        powerSupplyPresent = true;
                    }
                }
            }
            // Both description paths, reading the model number and counting placed devices, meet
            // in the same sentence generator. This keeps the wording identical for templates and
            // placed enclosures.
            return GenerateQSDinRailPanelDescriptionFromCountOfModules(qsPanelSolution, dpmComponents, controlComponents, powerSupplyPresent);
        }

        private static int ReadModuleCountEndingAt(string modelNumber, int lastDigitIndex)
        {
            int start = lastDigitIndex;
            while (start > 0 && char.IsDigit(modelNumber[start - 1]))
            {
                start--;
            }
            return Int32.Parse(modelNumber.Substring(start, lastDigitIndex - start + 1));
        }

        /// <summary>
        /// Counts the enclosure's placed devices by component description. Each matching device
        /// adds one to its entry, so three identical dimming modules give that description a count
        /// of 3.
        /// </summary>
        private static string GetFullBelridorDescriptionForInternationalPanel(Enclosure enclosure)
        {
            // Devices are ordered by descending Position, and ToList takes a snapshot before
            // projecting to model infos. Later changes to the observable collection do not affect
            // this pass.
            IEnumerable<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> orderedDeviceModelInfos = enclosure.ObservableEnclosureDevices
                .OrderByDescending(device => { return device.Position; })
                .ToList().Select(device => { return device.ModelInfo; });

            //dpmComponents contains Dpm components of the panel with key as the Dpm type and value as its count
            //controlComponents contains Control modules of the panel with key as the Control working and value as its count
            Dictionary<string, int> dpmComponents = new Dictionary<string, int>();
            Dictionary<string, int> controlComponents = new Dictionary<string, int>();

            bool powerSupplyPresent = false;

            StringBuilder fullDescription = new StringBuilder(String.Empty);

            orderedDeviceModelInfos.ToList().ForEach((device =>
            {
                // Devices that are not part of the enclosure's QS panel solution return null here
                // and are ignored entirely. They add neither counts nor the power-supply flag.
                PanelPositionTypeCompatibleModelInfo qsPanelComponent = DomainObjectUtilities.GetQSPanelComponent(device, enclosure.QSPanelSolution);

                if (qsPanelComponent is not null)
                {
                    if (qsPanelComponent.ModelInfo.IsControlModuleForQSPanel())
                    {
                        // The check before Add lets repeated descriptions accumulate a count
                        // instead of throwing, unlike the model-number reader, which adds each
                        // description once.
                        if (controlComponents.ContainsKey(qsPanelComponent.Description))
                        {
                            controlComponents[qsPanelComponent.Description] += 1;
                        }
                        else
                        {
                            controlComponents.Add(qsPanelComponent.Description, 1);
                        }
                    }
                    else if (qsPanelComponent.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel())
                    {
                        if (dpmComponents.ContainsKey(qsPanelComponent.Description))
                        {
                            dpmComponents[qsPanelComponent.Description] += 1;
                        }
                        else
                        {
                            dpmComponents.Add(qsPanelComponent.Description, 1);
                        }
                    }
                    else
                    {
                        // Several power supplies still produce a single flag. The description only
                        // ever mentions one group power module.
                        powerSupplyPresent = true;
                    }
                }
            }));

            return GenerateQSDinRailPanelDescriptionFromCountOfModules(enclosure.QSPanelSolution, dpmComponents, controlComponents, powerSupplyPresent);
        }

        /// <summary>
        /// Builds one sentence: a header for the panel size and feed, a lead-in phrase, the DPM
        /// entries, the control entries in reverse key order, and an optional power module. The
        /// trailing comma is then trimmed, the final comma is turned into "and", and a full stop is
        /// added.
        /// </summary>
        private static string GenerateQSDinRailPanelDescriptionFromCountOfModules(QSPanelSolution qsPanelSolution, Dictionary<string, int> dpmComponents, Dictionary<string, int> controlComponents, bool powerSupplyPresent)
        {
            StringBuilder qsPanelDescription = new StringBuilder();

            // The feed type is rendered in its plural form for the header.
            string feedTypeString = BelridorEnum.GetValueString(qsPanelSolution.FeedType, TextFlavor.Plural);
            // Only Size24 selects the 24-module text. Every other PowerPanelSize is described with
            // the 12-module string.
            string panelSizeString = qsPanelSolution.PanelSize == PowerPanelSize.Size24 ? VisualIdManager.GetManager().GetString(I18NStringKey.Model24ModuleDinPanel) : VisualIdManager.GetManager().GetString(I18NStringKey.Model12ModuleDinPanel);

            PowerPanelFeedType feedType = qsPanelSolution.FeedType;
            // The panel's enclosure type is fetched from its model id, not taken from the caller.
            // This choice decides which header template is used.
            EnclosureType enclosureType = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(qsPanelSolution.ModelInfoId).EnclosureInfo.EnclosureType;
            // Only QSPanel and AthenaDinRailPanel get a header. Other enclosure types start
            // directly with the lead-in phrase.
            if (enclosureType == EnclosureType.QSPanel)
            {
                if (qsPanelSolution.FeedType == PowerPanelFeedType.FeedThrough)
                {
                    // Feedthrough panels use the pass-through template, which has no maximum-input
                    // value. Every other feed type also passes GetMaxInput for this enclosure
                    // type.
                    qsPanelDescription.Append(VisualIdManager.GetManager().GetString(I18NStringKey.QSPanelDescriptionPassThrough, I18NManager.CurrentUICulture, panelSizeString, feedTypeString));
                }
                else
                {
                    qsPanelDescription.Append(VisualIdManager.GetManager().GetString(I18NStringKey.QSPanelDescriptionWithInputFeed, I18NManager.CurrentUICulture, panelSizeString, feedType.GetMaxInput(enclosureType), feedTypeString));
                }
            }
            else if (enclosureType == EnclosureType.AthenaDinRailPanel)
            {
                if (qsPanelSolution.FeedType == PowerPanelFeedType.FeedThrough)
                {
                    qsPanelDescription.Append(VisualIdManager.GetManager().GetString(I18NStringKey.AthenaPanelDescriptionPassThrough, I18NManager.CurrentUICulture, panelSizeString, feedTypeString));
                }
                else
                {
                    qsPanelDescription.Append(VisualIdManager.GetManager().GetString(I18NStringKey.AthenaPanelDescription, I18NManager.CurrentUICulture, panelSizeString, feedType.GetMaxInput(enclosureType), feedTypeString));
                }
            }
            // The lead-in phrase is appended whatever the enclosure type, so the entries always
            // follow it.
            qsPanelDescription.Append(VisualIdManager.GetManager().GetString(I18NStringKey.WithTheFollowingComponents));

            foreach (string key in dpmComponents.Keys)
            {
                // Each DPM entry reads as "<count> <description> <module word>, ". For example, a
                // count of 2 gives "2 <description> modules, ".
                qsPanelDescription.Append(dpmComponents[key].ToString() + " " + key + " " + GetModuleString(dpmComponents[key]) + CommaSeparator);
            }

            // Control entries are listed in reverse key order and carry no module word, for
            // example "1 <description>, ".
            foreach (string key in controlComponents.Keys.Reverse())
            {
                qsPanelDescription.Append(controlComponents[key].ToString() + " " + key + CommaSeparator);
            }
            // The power module always comes last when present, so it becomes the item joined by
            // "and".
            if (powerSupplyPresent)
            {
                qsPanelDescription.Append(VisualIdManager.GetManager().GetString(I18NStringKey.DinRailGroupPowerModule) + CommaSeparator);
            }
            // Removes the final ", " (two characters, the length of CommaSeparator) that every
            // entry leaves behind. The last comma that remains is then found.
            int lastIndex = qsPanelDescription.ToString().LastIndexOf(CommaSeparator);
            if (lastIndex >= 0)
            {
                qsPanelDescription.Remove(lastIndex, 2);
            }
            lastIndex = qsPanelDescription.ToString().LastIndexOf(CommaSeparator);

            // The Replace call is limited to the two characters at lastIndex, so only the final
            // separator changes. For example, "2 A modules, 1 B, Power" becomes "2 A modules, 1 B
            // and Power".
            if (lastIndex > 0)
            {
                qsPanelDescription.Replace(CommaSeparator, " " + VisualIdManager.GetManager().GetString(I18NStringKey.CommonInterfaceAnd).ToLower() + " ", lastIndex, 2);
            }
            qsPanelDescription.Append(".");
            return qsPanelDescription.ToString();
        }

        /// <summary>
        /// Counts above 1 take the plural word. Both 0 and 1 take the singular. ToLower uses the
        /// current culture.
        /// </summary>
        internal static string GetModuleString(int moduleCount)
        {
            return moduleCount > 1 ? VisualIdManager.GetManager().GetString(I18NStringKey.CommonModules).ToLower() : VisualIdManager.GetManager().GetString(I18NStringKey.CommonModule).ToLower();
        }

        /// <summary>Gets the full belridor model number for device.</summary>
        /// <param name="device">The device.</param>
        /// <returns>Full Belridor Model number for a device. E.g. Illuminator wallplate has model number of H1-1.5BISQ-WH-FA</returns>
        public static string GetFullBelridorModelNumberForDevice(this DomainDeviceBase device)
        {
            // The device is cast with "as" and then used directly, so this method expects a
            // ControlStationDevice whose parent is a ControlStation.
            ControlStationDevice controlStationDevice = device as ControlStationDevice;
            ControlStation parent = controlStationDevice.BelridorParent as ControlStation;
            PicoFilterInfo picoFilter = PicoFilterInfo.Fetch(device.ModelInfo.Id);
            StringBuilder modelNumber = new StringBuilder();
            // Set by the GrafikEye and Doppio branches. It stops the engraving code from being
            // appended at the end, since GetGrafikEyeModelNumber already takes IsEngraved into
            // account.
            bool isGrafikEyeDone = false;

            // The branches are tested in order and the first match wins. GrafikEye, Doppio, custom
            // keypads and Pico are checked before any faceplate-system or colour-finish rule.
            if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.IsQSGrafikEye)
            {
                // GrafikEye numbers use the parent station's colour, shade-group count and cover,
                // not the device's own colour.
                modelNumber.Append(GetGrafikEyeModelNumber(controlStationDevice.ModelInfo, parent.ColorInfo, parent.ShadeGroupCount, parent.HasTranslucentCover, controlStationDevice.IsEngraved));
                isGrafikEyeDone = true;
            }
            else if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PalladiomThreeKeypadDoppio)
            {
                modelNumber.Append(controlStationDevice.ModelInfo.GetFullBelridorModelNumber(parent.ColorInfo));
                isGrafikEyeDone = true;
            }
            else if(controlStationDevice.IsCustomQSKeypad)
            {
                // Custom QS keypads use their stored button-kit number as is, with no colour
                // handling.
                modelNumber.Append(controlStationDevice.CustomButtonKitModelNumber);
            }
            else if (picoFilter is not null)
            {
                // Pico devices use their own faceplate system and device colour.
                // GetPicoModelNumber picks the number format from the faceplate system.
                modelNumber.Append(GetPicoModelNumber(controlStationDevice.ModelInfo, controlStationDevice.FaceplateSystemInfo, controlStationDevice.DeviceColor));
            }
            else if (controlStationDevice.ModelInfo.IsShadeTableTop && controlStationDevice.DeviceColor is not null)
            {
                modelNumber.Append(controlStationDevice.ModelInfo.GetFullBelridorModelNumber(controlStationDevice.ColorInfo));
            }
            else if ((controlStationDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_RA2 || (controlStationDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_Generic || controlStationDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_HQ) && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()) && !controlStationDevice.ModelInfo.ControlStationDeviceInfo.IsPico)
            {
                modelNumber.Append(controlStationDevice.ModelInfo.GetFullBelridorModelNumber(controlStationDevice.ColorInfo));
            }
            else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && (controlStationDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_RA2Select || controlStationDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_RFDART || controlStationDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_Generic))
            {
                modelNumber.Append(controlStationDevice.ModelInfo.GetFullBelridorModelNumber(controlStationDevice.ColorInfo));
            }
            else if (device.ModelInfo.IsArchitecturalReceptacle())
            {
                // A receptacle marked as having no faceplate, and which has associated line items,
                // is numbered by its first associated item with the device colour. Otherwise the
                // receptacle's own model is used.
                if (controlStationDevice.IsArchitecuralReceptacleWithoutFaceplate && device.ModelInfo.AssociatedLineItems.Any())
                {
                    Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo faceplate = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(device.ModelInfo.AssociatedLineItems.First());
                    modelNumber.Append(faceplate.GetFullBelridorModelNumber(controlStationDevice.DeviceColor, controlStationDevice.ModelInfo.CanAppendColorToModelNumber));
                }
                else
                {
                    // With associated line items the station's ColorInfo is used. Without them the
                    // device's own colour is used.
                    Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo color = device.ModelInfo.AssociatedLineItems.Any() ? controlStationDevice.ColorInfo : controlStationDevice.DeviceColor;
                    modelNumber.Append(device.ModelInfo.GetFullBelridorModelNumber(color, controlStationDevice.BelridorModelNumberBase));
                }
            }
            else if (controlStationDevice.ColorFinish == ColorFinish.Unspecified && !device.ModelInfo.IsPalladiomKeypad())
            {
                // An Unspecified finish uses the device's colour info directly. Palladiom keypads
                // are excluded so that they reach the ganging logic below.
                modelNumber.Append(device.ModelInfo.GetFullBelridorModelNumber(device.DeviceColorInfo));
            }
            else
            {
                // The first family of the model is checked against the two RA2 option families. An
                // empty family list skips this check.
                if (controlStationDevice.ModelInfo.FamilyCategoryInfoList.Count > 0 && (controlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.BelridorOptionForRA2SelectSeeTouchKeypad || controlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.BelridorOptionForRa2SeetouchMultiClickKeypad))
                {
                    modelNumber.Append(controlStationDevice.ModelInfo.GetFullBelridorModelNumber(controlStationDevice.ColorInfo));
                }
                else if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikT)
                {
                    // Whether a GRX faceplate is needed is decided from the parent station's
                    // colour id. GetGRXModelNumber uses this to choose between the colour
                    // abbreviation and "-WH".
                    bool isFacePlateRequiredForthisColorInCaseOfGRX = ControlStationDevice.IsFacePlateRequiredForthisColorInCaseOfGRX(parent.ColorInfo.Id);
                    modelNumber.Append(GetGRXModelNumber(controlStationDevice.ModelInfo, parent.HasTranslucentCover, parent.ColorInfo, isFacePlateRequiredForthisColorInCaseOfGRX));
                }
                else if (device.ModelInfo.IsPalladiomKeypad())
                {
                    // When the station holds more than one device, the number is taken from the
                    // model's AdvancedControlDPadTwo option instead of the keypad itself.
                    if (parent != null && parent.ObservableControlStationDevices.Count > 1)
                    {
                        var faceplateModelInfo = controlStationDevice.ModelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.AdvancedControlDPadTwo);
                        modelNumber.Append(faceplateModelInfo.GetFullBelridorModelNumber(controlStationDevice.ColorInfo, controlStationDevice.ModelInfo.CanAppendColorToModelNumber));
                    }
                    else
                    {
                        modelNumber.Append(device.ModelInfo.GetFullBelridorModelNumber(controlStationDevice.ColorInfo));
                    }
                }
                else if (controlStationDevice.IsCustomDevice)
                {
                    // Custom devices use the ModelNumber stored on their associated template, so
                    // that template must exist.
                    modelNumber.Append(controlStationDevice.AssociatedTemplate.GetProperty<string>(Parameter.ModelNumber));
                }
                else if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ViveReceptacle)
                {
                    modelNumber.Append(device.ModelInfo.GetViveReceptacleModelNumber(device.DeviceColorInfo));
                }
                else if (device.ModelInfo.IsRFDartKeypad() && GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                {
                    // RF DART keypads in Quantum Resi products use the base number without a
                    // colour.
                    modelNumber.Append(controlStationDevice.BelridorModelNumberBase);
                }
                else if (controlStationDevice.IsViertiKeypad)
                {
                    // The helper appends to the same builder and returns it, so the reassignment
                    // keeps modelNumber pointing at the same content.
                    modelNumber = GetFullBelridorModelNumberForGangedViertiDevices(controlStationDevice, device, parent, modelNumber);
                }
                else
                {
                    modelNumber.Append(device.ModelInfo.GetFullBelridorModelNumber(controlStationDevice.DeviceColor, controlStationDevice.BelridorModelNumberBase));
                }
            }
            
            // The engraving suffix is "-<code>". It is appended only when the device is engraved
            // and both the model and the product type support non-standard engraving.
            if (!isGrafikEyeDone && controlStationDevice.IsEngraved && controlStationDevice.ModelInfo.IsNonStandardEngravingSupported() && GulliverConfiguration.Instance.ProductType.IsNonStandardEngravingSupported())
            {
                modelNumber.Append(ModelSeparator).Append(controlStationDevice.AppliedEngravingCode.ToString());
            }
            return modelNumber.ToString();
        }


        /// <summary>
        /// Builds a Vierti number from the device's base number and its button and adapter colours,
        /// then appends it to the caller's builder. When the parent box holds more than one gang,
        /// an M is inserted after the second segment.
        /// </summary>
        public static StringBuilder GetFullBelridorModelNumberForGangedViertiDevices(ControlStationDevice controlStationDevice, DomainDeviceBase device,ControlStation parent,StringBuilder fullModelNumber)
        {
            var panelBelridorModelNumber = controlStationDevice.BelridorModelNumberBase;
            var controlStationFaceplateSystemInfo = controlStationDevice.FaceplateSystemInfo;
            // In a multi-gang box with the Casseta_isolator faceplate system, the "XX" segment is
            // removed before the colours are applied.
            if (parent.BoxSize > 1 && controlStationFaceplateSystemInfo?.FaceplateSystem == FaceplateSystem.Casseta_isolator)
            {
                panelBelridorModelNumber = RemoveViertiFaceplateColorPlaceholder(panelBelridorModelNumber);
            }
            var deviceWithoutGap = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.GetFullBelridorModelNumber(panelBelridorModelNumber, controlStationDevice.ButtonColor, controlStationDevice.AdapterColor);
            if (parent.BoxSize > 1)
            {
                // Only the first match is replaced. For example, "AB-CD-EF" becomes "AB-CDM-EF". A
                // number with fewer than three segments does not match and stays unchanged.
                deviceWithoutGap = ViertiGangingSuffixPattern.Replace(deviceWithoutGap, "$1M-", 1);
            }
            return fullModelNumber.Append(deviceWithoutGap);
        }

        private static string RemoveViertiFaceplateColorPlaceholder(string belridorModelNumberBase)
        {
            // Splits on hyphens, removes only the first segment that is exactly "XX", and joins
            // the rest. For example, "AB-XX-CD" becomes "AB-CD". Numbers without that segment come
            // back unchanged.
            var modelNumberArray = belridorModelNumberBase.Split(@"-".ToCharArray()).ToList();
            int position = modelNumberArray.IndexOf("XX");
            if (position >= 0)
            {
                modelNumberArray.RemoveAt(position);
            }

            return string.Join(@"-", modelNumberArray);
        }

        /// <summary>
        /// Single-argument calls bind to this overload, because C# prefers an overload that needs
        /// no default arguments. The explicit call with two arguments then binds to the overload
        /// below, so there is no recursion.
        /// </summary>
        public static string GetFullBelridorModelNumber(this Enclosure enclosure)
        {
            return GetFullBelridorModelNumber(enclosure, null);
        }

        /// <summary>
        /// When given, newQSPanelSolution replaces the enclosure's own solution, but only for QS
        /// DIN-rail panels. This lets a number be produced for a solution before it is applied.
        /// </summary>
        public static string GetFullBelridorModelNumber(this Enclosure enclosure, QSPanelSolution newQSPanelSolution = null)
        {
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                return GenerateModelNumberForQSDinRailPanel(enclosure, newQSPanelSolution);
            }
            else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CCOAthenaDinRailPanel)
            {
                // CCO Athena DIN-rail panels return the template's stored ModelNumber without any
                // composition.
                return enclosure.AssociatedTemplate.GetProperty<string>(Parameter.ModelNumber);
            }
            else
            {
                // Passing no power-supply model and genericNameRequired false means placed
                // enclosures never take the processor power-supply branch. Those branches apply
                // only to templates.
                string enclosureModelNumberBase = GetFullBelridorModelNumberForEnclosure(enclosure.ModelInfo, enclosure.PowerPanelModelSolution, enclosure.HardwareModelSolution, null, false);
                // Colour is applied from the associated template when it has a ColorInfo. A null
                // template leaves the number uncoloured.
                return GetFullBelridorModelNumberWithColorSuffixIfExist(enclosure.AssociatedTemplate, enclosureModelNumberBase);
            }
        }

        /// <summary>
        /// Returns full Belridor Model number for the passed in Device Template
        /// N.B - Full Belridor model number does not mean "Belridor Model Number + Packaging Code". This method returns the complete Belridor model string as defined by the "Model Number Scheme Convention" document
        /// </summary>
        /// <param name="deviceTemplate">Device template for which full Belridor model number is required</param>
        /// <returns>returns full belridor model number in string format</returns>
        public static string GetFullBelridorModelNumber(this DeviceTemplateReadOnly deviceTemplate)
        {
            // The enclosure checks run first, so QS and CCO DIN-rail panels return their stored
            // number even though they are enclosure templates.
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo = deviceTemplate.ModelInfo;
            string modelNumber = string.Empty;

            // The template type is tested first. If it is none of the known kinds, the kind is
            // inferred from whichever device, enclosure or sensor info the model carries.
            if (modelInfo.EnclosureInfo is not null && (modelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel() || modelInfo.EnclosureInfo.EnclosureType == EnclosureType.CCOAthenaDinRailPanel))
            {
                modelNumber = deviceTemplate.GetProperty<string>(Parameter.ModelNumber);
            }
            else if (modelInfo.TemplateType.IsCustomControlTemplate())
            {
                modelNumber = deviceTemplate.GetProperty<string>(Parameter.ModelNumber);
            }
            else if (modelInfo.TemplateType.IsControlStationTemplate())
            {
                modelNumber = GetFullModelNumberForControlStationTemplate(deviceTemplate);
            }
            else if (modelInfo.TemplateType.IsEnclosureTemplate())
            {
                modelNumber = GetFullModelNumberForEnclosureTemplate(deviceTemplate);
            }
            else if (modelInfo.TemplateType.IsSensorTemplate())
            {
                modelNumber = GetFullModelNumberForSensorTemplate(deviceTemplate);
            }
            else if (modelInfo.ControlStationDeviceInfo is not null)
            {
                modelNumber = GetFullModelNumberForControlStationTemplate(deviceTemplate);
            }
            else if (modelInfo.EnclosureInfo is not null || modelInfo.EnclosureDeviceInfo is not null)
            {
                modelNumber = GetFullModelNumberForEnclosureTemplate(deviceTemplate);
            }
            else if (modelInfo.FirstSensorInfo is not null || modelInfo.SensorGroupInfo is not null)
            {
                modelNumber = GetFullModelNumberForSensorTemplate(deviceTemplate);
            }

            // If no branch matched, the result stays an empty string rather than null.
            return modelNumber;
        }

        /// <summary>
        /// Starts from the model's base number and overrides it by enclosure type. Power panels use
        /// the power-panel solution's number, and hardware enclosures use the hardware solution's
        /// number. Processors with a supply get the supply's base in brackets, and QDS panels get
        /// localized component text for RedBox or BlueBox families.
        /// </summary>
        private static string GetFullBelridorModelNumberForEnclosure(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, PowerPanelModelSolution powerPanelSolution, HardwareModelSolution hardwareSolution, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo powerSupplyModelInfo = null, bool genericNameRequired = true)
        {
            string modelNumber = modelInfo.BelridorModelNumberBase;

            // For power panels, the base number is kept unless a power-panel solution exists. If
            // one exists, its ModelNumber replaces the base.
            if (modelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
            {
                if (modelInfo.EnclosureInfo.EnclosureType == EnclosureType.DINInterior && genericNameRequired)
                {
                    modelNumber = modelInfo.BelridorModelNumberBase;
                }
                if (powerPanelSolution != null)
                {
                    modelNumber = powerPanelSolution.ModelNumber;
                }
            }
            else if (modelInfo.EnclosureInfo.EnclosureType == EnclosureType.CCI || modelInfo.EnclosureInfo.EnclosureType == EnclosureType.Wallbox || modelInfo.EnclosureInfo.EnclosureType == EnclosureType.HardwareOnly2)
            {
                // CCI, Wallbox and HardwareOnly2 enclosures take the hardware solution's number,
                // so that solution must be set for them.
                modelNumber = hardwareSolution.ModelNumber;
            }
            else if ((modelInfo.EnclosureInfo.EnclosureType == EnclosureType.Processor || modelInfo.IsProcessorExistsWithPowerSupplyOnly()) && powerSupplyModelInfo != null)
            {
                // The result is "<base> <open><supply base><close>". The brackets come from the
                // localized ModelOpeningId and ModelClosingId strings.
                modelNumber = modelInfo.BelridorModelNumberBase + AddParanthesis(powerSupplyModelInfo.BelridorModelNumberBase);
            }
            else if (modelInfo.EnclosureInfo.EnclosureType == EnclosureType.VectrSC3LPlusInternationalPanel && !modelInfo.IsMyRoomDinRailPanel() && powerPanelSolution != null)
            {
                // International VectrSC3LPlus panels that are not MyRoom DIN-rail panels use the
                // power-panel solution when one exists. Otherwise they keep the base.
                modelNumber = powerPanelSolution.ModelNumber;
            }
            else if (modelInfo.EnclosureInfo.EnclosureType == EnclosureType.QDSPanel)
            {
                // Reads the first family category, so QDS panel models need a non-empty family
                // list. Families other than RedBox and BlueBox keep the plain base number.
                if (modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.RedBox)
                {
                    modelNumber = modelInfo.BelridorModelNumberBase + AddParanthesis(VisualIdManager.GetManager().GetString(I18NStringKey.RedBoxDefaultComponents));
                }
                if (modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.BlueBox)
                {
                    modelNumber = modelInfo.BelridorModelNumberBase + AddParanthesis(VisualIdManager.GetManager().GetString(I18NStringKey.BlueBoxComponents));
                }
            }
            return modelNumber;
        }

        private static string GetFullModelNumberForSensorTemplate(DeviceTemplateReadOnly deviceTemplate)
        {
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo = deviceTemplate.ModelInfo;
            Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo = deviceTemplate.GetProperty<Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo>(Parameter.ColorInfo);

            // A colour selects the coloured full number. Without one, the base number is built
            // with a null colour.
            StringBuilder fullModleNumber = colorInfo is not null ? new StringBuilder(modelInfo.GetFullBelridorModelNumber(colorInfo)) : new StringBuilder(modelInfo.GetModelInfoBelridorModelNumberBase(null));

            //Handling the accessories
            if (deviceTemplate.GetProperty<bool>(Parameter.UseRecessedMountingBracket))
            {
                // SingleOrDefault returns null when the option is absent, which quietly skips the
                // bracket. It throws if the model lists more than one option of this type.
                var recessedMountingBracket = modelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == AvailableOptionalModelType.RecessedMountingBracket);
                if (recessedMountingBracket != null)
                {
                    fullModleNumber.Append(AddParanthesis(ModelInfoController.GetController().GetModelInfo(recessedMountingBracket.AvailableOptionalModelInfoId).BelridorModelNumberBase));
                }
            }

            // The lens-masking kit follows the bracket style of the mounting bracket and comes
            // after it. A sensor with both gets two bracketed suffixes in that order.
            if (deviceTemplate.GetProperty<bool>(Parameter.UseLensMaskingKit))
            {
                var lensMaskingKit = modelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == AvailableOptionalModelType.LensMaskingKit);
                if (lensMaskingKit != null)
                {
                    fullModleNumber.Append(AddParanthesis(ModelInfoController.GetController().GetModelInfo(lensMaskingKit.AvailableOptionalModelInfoId).BelridorModelNumberBase));
                }
            }
            return fullModleNumber.ToString();
        }

        private static string GetFullModelNumberForEnclosureTemplate(DeviceTemplateReadOnly deviceTemplate)
        {
            PowerPanelModelSolution powerPanelSolution = deviceTemplate.GetProperty<PowerPanelModelSolution>(Parameter.PowerPanelModelSolution);
            HardwareModelSolution hardwareSolution = deviceTemplate.GetProperty<HardwareModelSolution>(Parameter.HardwareModelSolution);
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo powerSupplyModelInfo = deviceTemplate.GetProperty<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>(Parameter.PowerSupplyModelInfo);
            // For processors that ship with only a power supply, the first associated line item
            // replaces any power-supply model stored on the template. That item must exist.
            if (deviceTemplate.ModelInfo.IsProcessorExistsWithPowerSupplyOnly())
            {
                powerSupplyModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(deviceTemplate.ModelInfo.AssociatedLineItems.First());
            }
            string belridorModelNumber = GetFullBelridorModelNumberForEnclosure(deviceTemplate.ModelInfo, powerPanelSolution, hardwareSolution, powerSupplyModelInfo);

            // The list index itself still requires a non-empty family list. The null-conditional
            // only guards a null entry, and a null result compared with true counts as false.
            if (deviceTemplate.ModelInfo.ToolboxPlatformTypes == ToolboxPlatformTypes.Athena && deviceTemplate.ModelInfo.FamilyCategoryInfoList[0]?.FamilyCategoryType.IsLegacyPanel() == true)
            {
                // Legacy Athena panels get the cached interface base number appended in brackets,
                // before any colour suffix is applied.
                belridorModelNumber += AddParanthesis(AthenaLegacyPanelInterfaceBelridorModelNumberBase);
            }

            return GetFullBelridorModelNumberWithColorSuffixIfExist(deviceTemplate, belridorModelNumber);
        }

        private static string GetFullBelridorModelNumberWithColorSuffixIfExist(DeviceTemplateReadOnly deviceTemplate, string belridorModelNumber)
        {
            // A null template gives a null colour, so the composed number is returned as is.
            Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo = deviceTemplate?.GetProperty<Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo>(Parameter.ColorInfo);

            if (colorInfo is not null)
            {
                // The composed number is passed with the colour to the model's own overload, so
                // the colour handling there receives the full string rather than the bare base.
                return deviceTemplate.ModelInfo.GetFullBelridorModelNumber(colorInfo, belridorModelNumber);
            }

            return belridorModelNumber;
        }

        /// <summary>Gets the device color.</summary>
        /// <param name="device">Controlstation device.</param>
        /// <param name="colorInfo">The color info.</param>
        /// <returns>
        /// Returns device colorinfo
        /// </returns>
        public static Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo GetDeviceColor(this ControlStationDevice device, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo)
        {
            // Public wrapper over the private colour mapping, using the device's model info.
            return GetDeviceColor(device.ModelInfo, colorInfo);
        }

        public static FaceplateSystemInfo GetFaceplateSystemInfo(this ControlStation controlStation, ColorGroupInfo colorGroupInfo)
        {
            // Uses the first device of the station, so the station must contain at least one
            // device.
            return GetFaceplateSystemInfoFromColorGroup(controlStation.GetControlStationDevices()[0].ModelInfo, colorGroupInfo);
        }

        /// <summary>
        /// Uses the station's colour-group faceplate system. Without one it returns the enum value
        /// cast from -1, because an enum cannot be null.
        /// </summary>
        public static ColorFinish GetColorFinish(this ControlStation controlStation)
        {
            if (controlStation.FaceplateSystemInfoFromColorGroup is not null)
                return controlStation.FaceplateSystemInfoFromColorGroup.GetColorFinish(controlStation.ColorInfo);

            return ((ColorFinish)(-1));
        }

        /// <summary>
        /// Template counterpart of GetFullBelridorModelNumberForDevice. It reads colour, shade-group
        /// and accessory options from template properties and appends the faceplate, back-box,
        /// pull-cord or third-party switch numbers that the device path leaves out.
        /// </summary>
        private static string GetFullModelNumberForControlStationTemplate(DeviceTemplateReadOnly deviceTemplate)
        {
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo = deviceTemplate.ModelInfo;
            StringBuilder modelNumber = new StringBuilder();

            // A non-null Pico filter entry for the model id is what routes the template to the
            // Pico branch below.
            PicoFilterInfo picoFilter = PicoFilterInfo.Fetch(modelInfo.Id);

            //Hold the user property values
            Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo = deviceTemplate.GetProperty<Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo>(Parameter.ColorInfo);
            // All option properties are read upfront. Each branch then uses only the ones it
            // needs.
            int shadeGroupCount = deviceTemplate.GetProperty<int>(Parameter.ShadeGroupCount);
            bool hasTranslucentCover = deviceTemplate.GetProperty<bool>(Parameter.HasTranslucentCover);
            bool usePicoPedestal = deviceTemplate.GetProperty<bool>(Parameter.UsePicoPedestal);
            bool usePicoCordMount = deviceTemplate.GetProperty<bool>(Parameter.UsePicoCordMount);
            bool requiresReplacementKey = deviceTemplate.GetProperty<bool>(Parameter.RequiresReplacementKey);
            bool requiresBackBox = deviceTemplate.GetProperty<bool>(Parameter.RequiresBackBox);
            bool requiresThirdPartySwitch = deviceTemplate.GetProperty<bool>(Parameter.RequiresThirdPartySwitch);

            if (modelInfo.ControlStationDeviceInfo.IsQSGrafikEye)
            {
                // GrafikEye templates combine the device number with a separate faceplate number
                // when the calculator returns one. Unlike placed devices, engraving is not passed
                // here.
                modelNumber.Append(GetGrafikEyeModelNumber(modelInfo, colorInfo, shadeGroupCount, hasTranslucentCover));
                string faceplateModelNumber = GetFaceplateModelNumber(modelInfo, colorInfo, hasTranslucentCover, shadeGroupCount);
                if (!String.IsNullOrEmpty(faceplateModelNumber))
                {
                    modelNumber.Append(faceplateModelNumber);
                }
            }
            else if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PalladiomThreeKeypadDoppio)
            {
                modelNumber.Append(modelInfo.GetFullBelridorModelNumber(colorInfo));
                string faceplateModelNumber = GetFaceplateModelNumber(modelInfo, colorInfo, hasTranslucentCover, shadeGroupCount);
                if (!String.IsNullOrEmpty(faceplateModelNumber))
                {
                    modelNumber.Append(faceplateModelNumber);
                }
            }
            else if (modelInfo.IsCustomQSKeypad())
            {
                // Produces "<base> <open><opening type> " followed by either the AndSymbolId or
                // the RadioId string and then the closing marker. The choice depends on whether
                // the device class supports PICO.
                modelNumber.Append(modelInfo.BelridorModelNumberBase).Append(EmptySpace).Append(VisualIdManager.GetManager().GetString(I18NStringKey.ModelOpeningId)).Append(BelridorEnum.GetValueString(modelInfo.ControlStationDeviceInfo.FaceplateStyle.OpeningType));
                if (!modelInfo.GetDeviceClass().IsDeviceClassSupportedForPICO())
                {
                    modelNumber.Append(EmptySpace).Append(VisualIdManager.GetManager().GetString(I18NStringKey.AndSymbolId)).Append(VisualIdManager.GetManager().GetString(I18NStringKey.ModelClosingId));
                }
                else
                {
                    modelNumber.Append(EmptySpace).Append(VisualIdManager.GetManager().GetString(I18NStringKey.RadioId)).Append(VisualIdManager.GetManager().GetString(I18NStringKey.ModelClosingId));
                }
            }
            else if (picoFilter is not null)
            {
                // The Pico device part uses the mapped device colour, while the faceplate
                // calculator receives the raw selected colour along with the pedestal and
                // cord-mount choices.
                modelNumber.Append(GetPicoModelNumber(modelInfo, modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo, GetDeviceColor(modelInfo, colorInfo)));

                var compatibleDevices = new List<ControlStationDeviceInfo>();
                compatibleDevices.Add(modelInfo.ControlStationDeviceInfo);

                // A single-box station holding only this device, so the calculator sizes the
                // faceplate for one opening.
                ControlStationParameters controlStationParameters = new ControlStationParameters()
                {
                    BoxSize = 1,
                    ColorInfo = colorInfo,
                    UsePicoPedestal = usePicoPedestal,
                    UsePicoCordMount = usePicoCordMount,
                    ControlStationDeviceInfoList = compatibleDevices.AsReadOnly()
                };

                var faceplateModelNumber = FaceplateCalculator.GetFaceplateModelNumber(controlStationParameters);
                if (!string.IsNullOrEmpty(faceplateModelNumber))
                {
                    // A faceplate number is appended in localized brackets only when the
                    // calculator returns a non-empty one.
                    modelNumber.Append(AddParanthesis(faceplateModelNumber));
                }
            }
            else if (modelInfo.IsShadeTableTop && GetDeviceColor(modelInfo, colorInfo) is not null)
            {
                // Reached only when the mapped device colour is non-null. Otherwise a shade
                // table-top model falls through to later branches.
                modelNumber.Append(modelInfo.GetFullBelridorModelNumber(colorInfo));
            }
            else if (modelInfo.IsScarletMacawTouchScreenKeypad())
            {
                modelNumber.Append(modelInfo.GetFullBelridorModelNumber(colorInfo));
            }
            else if ((modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_RA2 || (modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_Generic && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())) && !modelInfo.ControlStationDeviceInfo.IsPico)
            {
                modelNumber.Append(modelInfo.GetFullBelridorModelNumber(colorInfo));
            }
            else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && (modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_RA2Select || modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_RFDART || modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSKeypad_Generic))
            {
                // RA2Select, RF DART and Generic keypads in Quantum, stand-alone or MyRoom
                // products use the selected colour. They may add a pole back box in brackets.
                modelNumber.Append(modelInfo.GetFullBelridorModelNumber(colorInfo));
                if (requiresBackBox)
                {
                    // When a back box is requested, the model must list exactly one PoleBackbox
                    // option, because the result is dereferenced directly.
                    Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo backBoxInfo = ModelInfoController.GetController().GetModelInfo(modelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == AvailableOptionalModelType.PoleBackbox).AvailableOptionalModelInfoId);
                    modelNumber.Append(AddParanthesis(backBoxInfo.BelridorModelNumberBase));
                }
            }
            else if (modelInfo.IsArchitecturalReceptacle())
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo receptacleColor = modelInfo.AssociatedLineItems.Any() ? colorInfo : GetDeviceColor(modelInfo, colorInfo);
                // The coloured number is split on hyphens and needs at least two segments, since
                // the second segment is rewritten.
                string[] modelNumberParts = modelInfo.GetFullBelridorModelNumber(receptacleColor).Split(ModelSeparator.ToCharArray());
                // String.Replace rewrites every F in that segment, so "2F" becomes "2(F)". The
                // other segments are left as they are.
                modelNumberParts[1] = modelNumberParts[1].Replace(ArchitecturalReceptacleToReplace, ArchitecturalReceptacleReplace);
                modelNumber.Append(String.Join(ModelSeparator, modelNumberParts));
            }
            else if (GetColorFinish(modelInfo, colorInfo) == ColorFinish.Unspecified)
            {
                // With an Unspecified finish, the device part takes the default colour, while the
                // faceplate is still calculated from the user's selected colour.
                modelNumber.Append(modelInfo.GetFullBelridorModelNumber(modelInfo.DefaultColorInfo(DomainUtilityFunctions.GetDefaultColorInfoId())));
                List<ControlStationDeviceInfo> compatibleDevices = new List<ControlStationDeviceInfo>();
                compatibleDevices.Add(modelInfo.ControlStationDeviceInfo);
                ControlStationParameters controlStationParameters = new ControlStationParameters()
                {
                    BoxSize = 1,
                    ColorInfo = colorInfo,
                    ControlStationDeviceInfoList = compatibleDevices.AsReadOnly()
                };
                string faceplateModelNumber = FaceplateCalculator.GetFaceplateModelNumber(controlStationParameters);
                if (!String.IsNullOrEmpty(faceplateModelNumber))
                {
                    modelNumber.Append(AddParanthesis(faceplateModelNumber));
                }
            }
            else if (modelInfo.IsViertiKeypad())
            {
                // Vierti templates derive their button and adapter colours from the template,
                // model and selected colour, and fill the base number with them.
                modelNumber.Append(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.GetFullBelridorModelNumber(modelInfo.BelridorModelNumberBase, ControlStationDevice.GetButtonColor(deviceTemplate, modelInfo, colorInfo), ControlStationDevice.GetAdapterColor(deviceTemplate, modelInfo, colorInfo)));
            }
            else if (GetColorFinishType(modelInfo, colorInfo) == ColorFinish.ColorFinishOrNotAvailable || (GetColorFinishType(modelInfo, colorInfo) == ColorFinish.ColorFinishStandardFinish || GetColorFinishType(modelInfo, colorInfo) == ColorFinish.ColorFinishSelectFinish) && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GRX_3)
            {
                // Reached when the finish type is ColorFinishOrNotAvailable for any device, or
                // standard or select finish for GRX_3 only. Such devices get the mapped device
                // colour plus a separately calculated faceplate.
                modelNumber.Append(modelInfo.GetFullBelridorModelNumber(GetDeviceColor(modelInfo, colorInfo)));
                List<ControlStationDeviceInfo> compatibleDevices = new List<ControlStationDeviceInfo>();
                compatibleDevices.Add(modelInfo.ControlStationDeviceInfo);
                ControlStationParameters controlStationParameters = new ControlStationParameters()
                {
                    BoxSize = 1,
                    ColorInfo = colorInfo,
                    ControlStationDeviceInfoList = compatibleDevices.AsReadOnly()
                };
                string faceplateModelNumber = FaceplateCalculator.GetFaceplateModelNumber(controlStationParameters);
                if (!String.IsNullOrEmpty(faceplateModelNumber))
                {
                    modelNumber.Append(AddParanthesis(faceplateModelNumber));
                }
            }
            else
            {
                // The two RA2 option families use the selected colour directly and return at once,
                // skipping every accessory rule below.
                if (modelInfo.FamilyCategoryInfoList.Count > 0 && (modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.BelridorOptionForRA2SelectSeeTouchKeypad || modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.BelridorOptionForRa2SeetouchMultiClickKeypad))
                {
                    modelNumber.Append(modelInfo.GetFullBelridorModelNumber(colorInfo));
                    return modelNumber.ToString();
                }

                //Handling the accessories
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikT)
                {
                    // GRX templates decide whether a faceplate is needed from the selected
                    // colour's id, so colorInfo must be set.
                    bool isFacePlateRequiredForthisColorInCaseOfGRX = ControlStationDevice.IsFacePlateRequiredForthisColorInCaseOfGRX(colorInfo.Id);
                    modelNumber.Append(GetGRXModelNumber(modelInfo, hasTranslucentCover, colorInfo, isFacePlateRequiredForthisColorInCaseOfGRX));
                }
                else if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WallDimmer && requiresReplacementKey)
                {
                    modelNumber.Append(modelInfo.GetFullBelridorModelNumber(GetDeviceColor(modelInfo, colorInfo)));
                    // A wall dimmer that needs a replacement key gets the pull-cord switch number
                    // in brackets. It must list exactly one PullCordSwitch option.
                    var pullCord = ModelInfoController.GetController().GetModelInfo(modelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == AvailableOptionalModelType.PullCordSwitch).AvailableOptionalModelInfoId);
                    modelNumber.Append(AddParanthesis(pullCord.BelridorModelNumberBase));
                }
                else if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.RemoteSwitch && requiresThirdPartySwitch)
                {
                    modelNumber.Append(modelInfo.GetFullBelridorModelNumber(GetDeviceColor(modelInfo, colorInfo)));
                    // A remote switch that needs a third-party switch gets that switch's base
                    // number in brackets. It must list exactly one ThirdPartyInterfaceSwitch
                    // option.
                    var thirdPartySwitch = ModelInfoController.GetController().GetModelInfo(modelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == AvailableOptionalModelType.ThirdPartyInterfaceSwitch).AvailableOptionalModelInfoId);
                    modelNumber.Append(AddParanthesis(thirdPartySwitch.BelridorModelNumberBase));
                }
                else if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PalladiomKeypad && modelInfo.ControlStationDeviceInfo.IsGangable)
                {
                    string[] modelNumberParts = modelInfo.GetFullBelridorModelNumber(GetDeviceColor(modelInfo, colorInfo)).Split(ModelSeparator.ToCharArray());
                    // The whole second segment becomes X. For example, "AB-3-CD" becomes
                    // "AB-X-CD".
                    modelNumberParts[1] = PalladiomGangModelReplace;
                    modelNumber.Append(String.Join(ModelSeparator, modelNumberParts));
                }
                else if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ThirdPartyDownStreamReceptacle || modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThirdPartyDownStreamReceptacle() || modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPhantomKeypad())
                {
                    // Third-party downstream receptacles and phantom keypads have no colour, so
                    // they use the bare base number.
                    modelNumber.Append(modelInfo.BelridorModelNumberBase);
                }
                else if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ViveReceptacle)
                {
                    modelNumber.Append(modelInfo.GetViveReceptacleModelNumber(colorInfo));
                }
                else
                {
                    // Default: the model number with the mapped device colour and no accessories.
                    modelNumber.Append(modelInfo.GetFullBelridorModelNumber(GetDeviceColor(modelInfo, colorInfo)));
                }
            }

            return modelNumber.ToString();
        }

        /// <summary>Gets the faceplate model number.</summary>
        /// <param name="modelInfo">The model info.</param>
        /// <param name="colorInfo">The color info.</param>
        /// <param name="hasTranslucentCover">if set to <c>true</c> [has translucent cover].</param>
        /// <param name="shadeGroupCount">The shade group count.</param>
        /// <returns></returns>
        private static string GetFaceplateModelNumber(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo, bool hasTranslucentCover, int shadeGroupCount)
        {
            // Builds single-box station parameters with the device, colour, cover and shade-group
            // count. The FaceplateCalculator may return null or empty when no faceplate applies.
            var compatibleDevices = new List<ControlStationDeviceInfo>();
            compatibleDevices.Add(modelInfo.ControlStationDeviceInfo);
            ControlStationParameters controlStationParameters = new ControlStationParameters()
            {
                BoxSize = 1,
                ColorInfo = colorInfo,
                HasTranslucentCover = hasTranslucentCover,
                ShadeGroupCount = shadeGroupCount,
                ControlStationDeviceInfoList = compatibleDevices.AsReadOnly()
            };
            return FaceplateCalculator.GetFaceplateModelNumber(controlStationParameters);
        }

        /// <summary>
        /// Finds the faceplate system through the colour group, then asks it for the finish of the
        /// colour. With no faceplate system it returns the value cast from -1, which the
        /// Unspecified test above compares against.
        /// </summary>
        private static ColorFinish GetColorFinish(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo)
        {
            ColorGroupInfo colorGroupInfo = modelInfo.GetColorGroupInfo(colorInfo);
            FaceplateSystemInfo faceplateSystemInfo = GetFaceplateSystemInfoFromColorGroup(modelInfo, colorGroupInfo);

            if (faceplateSystemInfo is not null)
                return faceplateSystemInfo.GetColorFinish(colorInfo);

            return ((ColorFinish)(-1));
        }

        /// <summary>
        /// Same lookup as GetColorFinish, but returns the finish type, which the GRX and
        /// not-available branch tests.
        /// </summary>
        private static ColorFinish GetColorFinishType(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo)
        {
            ColorGroupInfo colorGroupInfo = modelInfo.GetColorGroupInfo(colorInfo);
            FaceplateSystemInfo faceplateSystemInfo = GetFaceplateSystemInfoFromColorGroup(modelInfo, colorGroupInfo);

            if (faceplateSystemInfo is not null)
                return faceplateSystemInfo.GetColorFinishType(colorInfo);

            return ((ColorFinish)(-1));
        }

        /// <summary>
        /// The colour group's faceplate system takes priority. The model's own system is used only
        /// when no colour group matched.
        /// </summary>
        private static FaceplateSystemInfo GetFaceplateSystemInfoFromColorGroup(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelinfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorGroupInfo colorGroupInfo)
        {
            FaceplateSystemInfo faceplateSystemInfo = null;
            if (colorGroupInfo is not null)
            {
                faceplateSystemInfo = colorGroupInfo.FaceplateSystemInfo;
            }
            else
            {
                faceplateSystemInfo = modelinfo.GetFaceplateSystemInfo();
            }
            return faceplateSystemInfo;
        }

        private static Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo GetDeviceColor(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo)
        {
            // The faceplate system maps the selected colour to the device colour for this model
            // id. A null result is returned unchanged.
            Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo deviceColorInfo = modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetDeviceColor(colorInfo, true, modelInfo.Id);
            //Since pico standalone product is applicable only for certain devices, if they are not then force Filter color as Snow white
            if (deviceColorInfo is not null)
            {
                // Two fixed colour ids are swapped for another fetched colour. One swap applies
                // when the device class lacks PICO support, the other when the first family is
                // ExteriorKeypad. Every other colour passes through.
                if (47 == deviceColorInfo.Id && !modelInfo.GetDeviceClass().IsDeviceClassSupportedForPICO())
                {
                    deviceColorInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo.Fetch(1);
                }
                else if (39 == deviceColorInfo.Id && modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.ExteriorKeypad)
                {
                    deviceColorInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo.Fetch(44);
                }
            }
            return deviceColorInfo;
        }

        /// <summary>
        /// Returns the bare base number unless a default faceplate can be described inline. In that
        /// case the result is "&lt;base&gt;-", then "1" when the shade-group count is 1, then "T"
        /// for a translucent cover, then the colour abbreviation.
        /// </summary>
        private static string GetGrafikEyeModelNumber(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo, int shadeGroupCount, bool hasTranslucent, bool isEngraved = false)
        {
            string grafikEyeBaseNumber = modelInfo.BelridorModelNumberBase;
            StringBuilder customQSGrafikEyeModelNumber = new StringBuilder();
            // Any one of these falls back to the bare base: an unknown RF frequency, a colour id
            // other than the two accepted ones, more than one shade group, no default faceplate
            // support, or engraving.
            if (modelInfo.ControlStationDeviceInfo.RFFrequency == RFFrequencyType.Unknown || (colorInfo.Id != 1 && colorInfo.Id != 39) || shadeGroupCount > 1 || !GrafikEyeFilterInfo.Fetch(modelInfo.Id).HasDefaultFaceplateSupport || isEngraved) 
            {
                customQSGrafikEyeModelNumber.Append(grafikEyeBaseNumber);
            }
            else
            {
                customQSGrafikEyeModelNumber.Append(grafikEyeBaseNumber).Append(ModelSeparator);
                // A shade-group count of 0 adds no digit. For example, with a translucent cover
                // and colour abbreviation "XY", the result is "<base>-TXY", while a count of 1
                // gives "<base>-1TXY".
                if (shadeGroupCount == 1)
                {
                    customQSGrafikEyeModelNumber.Append(shadeGroupCount.ToString());
                }
                if (hasTranslucent)
                {
                    customQSGrafikEyeModelNumber.Append("T");
                }
                customQSGrafikEyeModelNumber.Append(colorInfo.Abbreviation.ToString());
            }

            return customQSGrafikEyeModelNumber.ToString();
        }

        private static string GetPicoModelNumber(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, FaceplateSystemInfo faceplateSystemInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo deviceColor)
        {
            string modelNumber;
            // The six Pico-style faceplate systems encode both the colour finish and the colour
            // abbreviation. PalladiomDoppio uses the full coloured number, and every other system
            // appends only the abbreviation.
            if (faceplateSystemInfo.FaceplateSystem == FaceplateSystem.PICO || faceplateSystemInfo.FaceplateSystem == FaceplateSystem.PicoFlat || faceplateSystemInfo.FaceplateSystem == FaceplateSystem.PalladiomPico || faceplateSystemInfo.FaceplateSystem == FaceplateSystem.MirraMaxPico || faceplateSystemInfo.FaceplateSystem == FaceplateSystem.SamsungPico || faceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSPico)
            {
                modelNumber = modelInfo.GetBelridorModelNumberWithColorGroupAndColor(faceplateSystemInfo.GetColorFinish(deviceColor), deviceColor.Abbreviation);
            }
            else if (faceplateSystemInfo.FaceplateSystem == FaceplateSystem.PalladiomDoppio)
            {
                modelNumber = modelInfo.GetFullBelridorModelNumber(deviceColor);
            }
            else
            {
                modelNumber = modelInfo.GetBelridorModelNumberWithColor(deviceColor.Abbreviation);
            }
            return modelNumber;
        }

        private static string GetGRXModelNumber(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, bool hasTraslucentCover, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo, bool isFacePlateRequiredForthisColorInCaseOfGRX)
        {

            string grxBaseNumber = modelInfo.BelridorModelNumberBase;
            // A trailing "-CE" or "-AU" (3 characters) is removed so that the cover letter can
            // come before the region. The region is then restored only from ModelAppearance.
            if (grxBaseNumber.EndsWith("-CE") || grxBaseNumber.EndsWith("-AU"))
            {
                grxBaseNumber = grxBaseNumber.Substring(0, grxBaseNumber.Length - 3);
            }

            // T marks a translucent cover and A every other cover.
            if (hasTraslucentCover)
            {
                grxBaseNumber += "-T";
            }
            else
            {
                grxBaseNumber += "-A";
            }
            // With a null ModelAppearance, or one that is neither EU nor AU, no region suffix is
            // added back. "BASE-CE" then becomes "BASE-A-<colour>".
            if (modelInfo.ModelAppearance is not null)
            {
                if (modelInfo.ModelAppearance.Equals(ModelAppearanceType.GrxAppearanceType.EU))
                {
                    grxBaseNumber += "-CE";
                }
                else if (modelInfo.ModelAppearance.Equals(ModelAppearanceType.GrxAppearanceType.AU))
                {
                    grxBaseNumber += "-AU";
                }
            }
            // This amounts to "no translucent cover, or no faceplate required". Only a translucent
            // cover on a colour that needs a faceplate gets "-WH" instead of the colour
            // abbreviation.
            if ((hasTraslucentCover && !isFacePlateRequiredForthisColorInCaseOfGRX) || !hasTraslucentCover)
            {
                grxBaseNumber = grxBaseNumber + ModelSeparator + colorInfo.Abbreviation;
            }
            else
            {
                grxBaseNumber = grxBaseNumber + "-WH";
            }
            return grxBaseNumber;
        }

        private static string GenerateModelNumberForQSDinRailPanel(Enclosure enc, QSPanelSolution newQSPanelSolution = null)
        {
            // Panel components are ordered by descending Position and taken as a snapshot before
            // projection. This order becomes the key order of the counts.
            IEnumerable<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> orderedDeviceModelInfos = enc.ObservablePanelComponents
                 .OrderByDescending(device => { return device.Position; })
                 .ToList().Select(device => { return device.ComponentModelInfo; });

            // A supplied solution replaces the enclosure's own, so a number can be computed for a
            // solution before it is assigned.
            return GetModelNumberForModelInfos(newQSPanelSolution??enc.QSPanelSolution, orderedDeviceModelInfos, enc.ModelInfo.EnclosureInfo.EnclosureType);
        }

        /// <summary>
        /// Domestic QS panels use the domestic helper's numbering. Every other enclosure type uses
        /// the generic composition below.
        /// </summary>
        public static string GetModelNumberForModelInfos(QSPanelSolution panelSolution, IEnumerable<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> orderedDeviceModelInfos, EnclosureType enclosureType)
        {
            if (enclosureType == EnclosureType.DomesticQSPanel)
            {
                return DomesticAthenaPanelHelper.GetModelNumberForAthenaDomesticDinPanel(panelSolution, orderedDeviceModelInfos);
            }
            else
            {
                return GetModelNumberForModelInfos(panelSolution, orderedDeviceModelInfos);
            }
        }

        /// <summary>
        /// Counts components by abbreviation and composes
        /// "&lt;A|Q&gt;L&lt;breaker&gt;P&lt;size&gt;&lt;C|S&gt;-&lt;feed&gt;[-&lt;DPM
        /// counts&gt;][-&lt;control counts&gt;][-L]". With breaker b, size s, feed f, two D
        /// modules, one K module and a power supply, the result is "QLbPsC-f-2D-1K-L".
        /// </summary>
        private static string GetModelNumberForModelInfos(QSPanelSolution panelSolution, IEnumerable<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> orderedDeviceModelInfos)
        {
            //dpmComponents contains Dpm components of the panel with key as the Dpm type and value as its count
            //controlComponents contains Control modules of the panel with key as the Control working and value as its count
            Dictionary<string, int> dpmComponents = new Dictionary<string, int>();
            Dictionary<string, int> controlComponents = new Dictionary<string, int>();

            bool powerSupplyPresent = false;

            orderedDeviceModelInfos.ToList().ForEach((device =>
            {
                // Models that are not part of the panel solution return null and are left out of
                // the number.
                PanelPositionTypeCompatibleModelInfo qsPanelComponent = DomainObjectUtilities.GetQSPanelComponent(device, panelSolution);
                if (qsPanelComponent != null)
                {
                    if (qsPanelComponent.ModelInfo.IsControlModuleForQSPanel())
                    {
                        // Keys are abbreviations here, whereas the description builders use
                        // descriptions. Two components that share an abbreviation therefore merge
                        // into one count.
                        if (controlComponents.ContainsKey(qsPanelComponent.Abbreviation))
                        {
                            controlComponents[qsPanelComponent.Abbreviation] += 1;
                        }
                        else
                        {
                            controlComponents.Add(qsPanelComponent.Abbreviation, 1);
                        }
                    }
                    else if (qsPanelComponent.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel())
                    {
                        if (dpmComponents.ContainsKey(qsPanelComponent.Abbreviation))
                        {
                            dpmComponents[qsPanelComponent.Abbreviation] += 1;
                        }
                        else
                        {
                            dpmComponents.Add(qsPanelComponent.Abbreviation, 1);
                        }
                    }
                    else
                    {
                        powerSupplyPresent = true;
                    }
                }
            }));

            // The panel's enclosure type, fetched from its model id, picks the A or Q prefix.
            string panelMakeModelAbbreviation = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(panelSolution.ModelInfoId).EnclosureInfo.EnclosureType == EnclosureType.AthenaDinRailPanel ? AthenaDINRailPanelPrefix : QsDINRailPanelPrefix;
            // P is a fixed letter between the breaker abbreviation and the size abbreviation.
            string qsPanelModelNumber = $"{panelMakeModelAbbreviation}{PowerSupplyAbbreviation}{panelSolution.PanelBreakerType.GetAbbreviation()}P{panelSolution.PanelSize.GetAbbreviation()}";

            // A non-short-circuit OR, so both operands are always evaluated. Either control
            // modules or a power supply makes this a C panel, and neither makes it S.
            if (controlComponents.Count > 0 | powerSupplyPresent)
            {
                qsPanelModelNumber += ControlPanelAbbreviation;
            }
            else
            {
                qsPanelModelNumber = qsPanelModelNumber + SatellitePanelAbbreviation;
            }
            // The feed abbreviation always follows the first hyphen. The model-number reader
            // relies on this, since it treats everything after the second hyphen as module
            // segments.
            qsPanelModelNumber = qsPanelModelNumber + ModelSeparator + panelSolution.FeedType.GetAbbreviation();
            if (dpmComponents.Count > 0)
            {
                qsPanelModelNumber += ModelSeparator;
            }
            // Each DPM entry is written as its count followed by its abbreviation, with no
            // separator, for example "2D". The reader takes all digits before the abbreviation.
            foreach (string key in dpmComponents.Keys)
            {
                qsPanelModelNumber = qsPanelModelNumber + dpmComponents[key].ToString() + key;
            }

            if (controlComponents.Count > 0)
            {
                qsPanelModelNumber += ModelSeparator;
            }

            // Control entries are written in reverse key order, matching the order used in the
            // description sentence.
            foreach (string key in controlComponents.Keys.Reverse())
            {
                qsPanelModelNumber = qsPanelModelNumber + controlComponents[key].ToString() + key;
            }
            // A power supply adds a final "-L" with no count. The reader detects it by finding
            // that letter after the second hyphen.
            if (powerSupplyPresent)
            {
                qsPanelModelNumber += ModelSeparator + PowerSupplyAbbreviation;
            }
            return qsPanelModelNumber;
        }

        /// <summary>
        /// Produces a space, the localized opening marker, the text, and the closing marker.
        /// Accessories therefore follow the main number as " &lt;open&gt;text&lt;close&gt;".
        /// </summary>
        private static string AddParanthesis(string addParanthesisString)
        {
            return EmptySpace + VisualIdManager.GetManager().GetString(I18NStringKey.ModelOpeningId) + addParanthesisString + VisualIdManager.GetManager().GetString(I18NStringKey.ModelClosingId);
        }
    }
}

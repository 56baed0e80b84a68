/*
 * Builds order numbers as strings for faceplates, button kits and base units from reference data
 * and the current control-station selection. GetFaceplateModelNumber is the main entry point: it
 * reads the faceplate system from the first device, may swap it for a colour-group, cord-mount or
 * alternate system, and then switches to a family-specific builder. Most builders look up
 * candidate FaceplateInfo rows and pick one with GetFacePlateModelInfo. They then fill
 * placeholders in the base number, such as opening codes, colour or adapter colour, and append
 * colour, engraving and custom-plate suffixes. All members are static and keep no state between
 * calls.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Text.RegularExpressions;
using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Every method reads the reference data it needs (FaceplateInfo, ModelInfo, Project, product
    /// configuration) on each call, so results follow whatever that data holds at the moment of the
    /// call.
    /// </summary>
    public static class FaceplateCalculator
    {
        #region Constants
        
        /// <summary>
        /// Start of every number built by the two GrafikEye builders, which append the shade-group
        /// count, translucent marker and colour abbreviation straight after it with no separators.
        /// </summary>
        private const string gfx_Prefix = @"QSGFP-";
        private const string gfx_TranslucentPrefix = @"T";

        /// <summary>
        /// Default glass-faceplate prefix; GetBelridorModelNumberForGlassFaceplate swaps in the
        /// international prefix and suffix below for PlateType devices.
        /// </summary>
        private const string af_GlassFaceplatePrefix = @"LFGR-W";
        private const string af_GlassFaceplatePrefix_International = @"LFGI-";
        private const string af_GlassFaceplateSuffix_International = @"F-";

        private const string viertiFamilyPrefix = @"VTW";

        private const string tf_MatteOrStainlessSteel = @"FW";
        private const string tf_Gloss = @"FG";
        private const string tf_ColorCodeStainlessSteel = @"SS";

        /// <summary>
        /// Compared with BoxSize in the PICO builder; only a box of exactly this size gets the
        /// extra pedestal suffix.
        /// </summary>
        private const int MaxGangSizeForPICOPedestal = 4;

        private const string tf_ColorCodeWhite = @"WH";
        private const string tf_ColorCodeBlack = @"BL";

        /// <summary>
        /// Stands in for the "OC0" placeholder when a single device has an Arch opening, instead of
        /// that device's own opening code.
        /// </summary>
        private const string openingCodeForSingleGangArchInsertFaceplate = @"R3";
        private const int singleGangDeviceCount = 1;
        /// <summary>
        /// Appended by the general engraving step of GetFaceplateModelNumber and by several family
        /// builders, which is why the general step skips the families that add it themselves.
        /// </summary>
        private const string suffixForEngravedFaceplate = @"-E";

        /// <summary>
        /// Has no leading hyphen because the PICO builder adds one with string.Format; the -CPN
        /// constants below carry their own hyphen and are concatenated directly.
        /// </summary>
        private const string suffixFor4GangedPicoPedestal = "CPN5701";
        private const string suffixForCustomFaceplate = "-CPN";
        /// <summary>
        /// The three GrafikT custom suffixes are chosen in
        /// GetFaceplateModelNumberForGrafikTNonStandardModels by whether every device is GrafikT
        /// and by the device count.
        /// </summary>
        private const string suffixForGrafikTCustomFaceplate = "-CPN7119";
        private const string suffixForGrafikT3GangCustomFaceplate = "-CPN7124";
        private const string suffixForGrafikT4GangCustomFaceplate = "-CPN7125";

        private const int maxLengthForModelNumber = 16;

        /// <summary>
        /// Regex pattern matching the adapter-color placeholder on a Palladiom faceplate model number:
        /// one or more 'X' characters directly following an 'R'. Used by the faceplate calculator
        /// to substitute the actual adapter color abbreviation into the model number.
        /// </summary>
        private const string adapterColorPlaceholderPattern = @"(?<=R)X+";

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the Belridor Model Number for Custom Button
        /// </summary>
        /// <param name="faceplateSystem"></param>
        /// <param name="buttonKitInfo"></param>
        /// <param name="isEngravedOrOrdered"></param>
        /// <param name="colorInfo"></param>
        /// <returns></returns>
        public static string GetButtonKitModelNumber(FaceplateSystemInfo faceplateSystem, ButtonKitInfo buttonKitInfo, bool isEngravedOrOrdered, ColorInfo colorInfo)
        {
            // A null kit yields an empty string rather than an exception; faceplateSystem is read
            // only when isEngravedOrOrdered is true, so it may be null for kits that are not
            // engraved.
            if (buttonKitInfo != null)
            {
                string engravedSuffix = string.Empty;
                // GrafikEye kits take the localized CstBtEngravedOption text as their engraving
                // suffix; every other system takes the EngravingPrefix text. Either way the text
                // is joined with a hyphen.
                if (isEngravedOrOrdered && faceplateSystem.FaceplateSystem == FaceplateSystem.GrafikEye)
                {
                    engravedSuffix = "-" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CstBtEngravedOption);
                }
                else if (isEngravedOrOrdered)
                {
                    engravedSuffix = "-" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EngravingPrefix);
                }

                // The colour goes before the engraving suffix, giving base-colour-engraving; with
                // no colour the result is base-engraving, or just the base when the kit is not
                // engraved.
                if (colorInfo != null)
                {
                    return buttonKitInfo.ModelInfo.BelridorModelNumberBase + "-" + colorInfo.Abbreviation + engravedSuffix;
                }

                return buttonKitInfo.ModelInfo.BelridorModelNumberBase + engravedSuffix;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the Model Number for base unit 
        /// </summary>
        /// <param name="baseUnitModelInfo"></param>
        /// <param name="isEngravedOrOrdered"></param>
        /// <param name="colorInfo"></param>
        /// <returns></returns>
        public static string GetBaseUnitModelNumber(ModelInfo baseUnitModelInfo, bool isEngravedOrOrdered, ColorInfo colorInfo)
        {
            // colorInfo is dereferenced without a check, so callers must pass a colour; the base
            // and its abbreviation are always joined with a hyphen before the engraving step.
            string baseUnitBelridorModelNumber = baseUnitModelInfo.BelridorModelNumberBase + "-" + colorInfo.Abbreviation;

            return AppendEngravingSuffixForPalladiomModels(isEngravedOrOrdered, baseUnitBelridorModelNumber);
        }

        /// <summary>
        /// Appends the localized engraving suffix to a Palladiom model number when the device
        /// is engraved or ordered. A separating "-" is added only for model numbers of at most 14 characters.
        /// </summary>
        public static string AppendEngravingSuffixForPalladiomModels(bool isEngravedOrOrdered, string modelNumber)
        {
            // When the flag is false the input comes back unchanged.
            if (isEngravedOrOrdered)
            {
                // A number of 14 characters or fewer gets a hyphen before the engraving text, so a
                // 14-character number becomes 15 characters plus the text. A 15-character number
                // gets the text with no hyphen.
                if (modelNumber.Length <= 14)
                {
                    modelNumber += "-";
                }
                modelNumber += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EngravingPrefix);
            }
            return modelNumber;
        }

        /// <summary>
        /// Returns an empty string when the list is null or empty, when the chosen branch finds no
        /// matching data, and for faceplate systems the switch does not list. The first device
        /// decides the faceplate system and colour group for the whole station.
        /// </summary>
        public static string GetFaceplateModelNumber(ControlStationParameters controlStationParameters)
        {
            string returnModelNumber = String.Empty;
            if (controlStationParameters.ControlStationDeviceInfoList != null && controlStationParameters.ControlStationDeviceInfoList.Count > 0)
            {
                // Starting values; the text-finish rule, cord mount and alternate-system lookups
                // below may replace either or both before the switch.
                FaceplateSystemInfo faceplateSystemInfo = controlStationParameters.ControlStationDeviceInfoList[0].FaceplateSystemInfo;
                FaceplateSystem faceplateSystem = faceplateSystemInfo.FaceplateSystem;

                ColorGroupInfo colorGroup = controlStationParameters.ControlStationDeviceInfoList[0].GetColorGroupInfo(controlStationParameters.ColorInfo);
                // For a Text-finish colour group, the group is taken from the first device that is
                // not gangable regardless of opening type. If no device qualifies, the first
                // device's group stays. In both cases the system is then taken from that group.
                if (controlStationParameters.ColorInfo != null && colorGroup != null && colorGroup.Finish == ColorFinish.Text)
                {
                    var deviceInfo = controlStationParameters.ControlStationDeviceInfoList.FirstOrDefault(controlStationDeviceInfo => { return !controlStationDeviceInfo.ControlStationDeviceType. IsGangableIrrespectiveOfOpeningType(); });
                    if (deviceInfo != null)
                    {
                        colorGroup = deviceInfo.GetColorGroupInfo(controlStationParameters.ColorInfo);
                    }

                    faceplateSystem = colorGroup.FaceplateSystem;
                    faceplateSystemInfo = colorGroup.FaceplateSystemInfo;
                }

                // Cord mount overrides every choice above. Only the enum value changes here, which
                // is why the PICOCordStrain case below passes the enum cast to uint instead of
                // faceplateSystemInfo.Id.
                if (controlStationParameters.UsePicoCordMount)
                {
                    faceplateSystem = FaceplateSystem.PICOCordStrain;
                }

                // An alternate is tried for right-mount dimmer plates (the US-long variant) and
                // for a 4-gang universal system in a one-gang box whose first device is not OccVac
                // (the 1-gang universal system).
                FaceplateSystem? alternateFaceplateSystem = null;

                if (faceplateSystem == FaceplateSystem.DimmerRightMountingPlate)
                {
                    alternateFaceplateSystem = FaceplateSystem.DimmerRightMountingPlate_USLONG;
                }
                else if (faceplateSystem == FaceplateSystem._4gangUniversal && controlStationParameters.BoxSize == 1 && controlStationParameters.ControlStationDeviceInfoList[0].ControlStationDeviceType != ControlStationDeviceType.OccVac)
                {
                    alternateFaceplateSystem = FaceplateSystem._1gangUniversal;
                }

                if (alternateFaceplateSystem.HasValue)
                {
                    // The swap happens only when Fetch finds the alternate; otherwise the original
                    // system and info stay in use.
                    FaceplateSystemInfo? alternateFaceplateSystemInfo = FaceplateSystemInfo.Fetch((uint)alternateFaceplateSystem);
                    if (alternateFaceplateSystemInfo != null)
                    {
                        faceplateSystemInfo = alternateFaceplateSystemInfo;
                        faceplateSystem = alternateFaceplateSystemInfo.FaceplateSystem;
                    }
                }

                // Each case sets returnModelNumber or leaves it empty; the engraving suffix after
                // the switch is then applied to whatever came out.
                switch (faceplateSystem)
                {
                    case FaceplateSystem.Designer:
                    case FaceplateSystem.ExpansionDevice:
                    case FaceplateSystem.DimmerRightMountingPlate_USLONG:
                    case FaceplateSystem._1gangUniversal:
                    case FaceplateSystem.DimmerRightMountingPlate:
                    case FaceplateSystem._4gangUniversal:
                        {
                            // The colour group falls back to the device model's project colour
                            // when the chosen colour has none, and FaceplateInfo rows are matched
                            // on box size, system id and colour group.
                            ColorGroupInfo colorGroupInfo = GetColorGroupInfo(faceplateSystemInfo, controlStationParameters.ColorInfo, controlStationParameters.ControlStationDeviceInfoList[0].ModelInfo);
                            Collection<FaceplateInfo> faceplateInfos = FaceplateInfo.GetFaceplateInfo(controlStationParameters.BoxSize, faceplateSystemInfo.Id, colorGroupInfo.Id);
                            // Only this branch and the Nova branch check for an empty lookup
                            // before picking, since GetFacePlateModelInfo indexes the last element
                            // and throws on an empty collection.
                            if (faceplateInfos.Count > 0)
                            {
                                // The colour abbreviation "WG" is written as the white code; every
                                // other abbreviation is used as it stands.
                                string colorCode = controlStationParameters.ColorInfo.Abbreviation == "WG" ? tf_ColorCodeWhite : controlStationParameters.ColorInfo.Abbreviation;
                                var modelInfo = GetFacePlateModelInfo(faceplateInfos).ModelInfo;
                                string baseModelNumber = modelInfo.BelridorModelNumberBase;
                                if (HasAdapterColorPlaceholder(baseModelNumber))
                                {
                                    // Palladiom faceplate model numbers use an 'X' placeholder to indicate
                                    // the appropriate base adapter color for the device's selected adapter
                                    // (possibly a different color than the device/faceplate itself).
                                    // Fall back to the button color of the plate color when no adapter
                                    // color has been captured.
                                    ColorInfo resolvedAdapterColor = controlStationParameters.AdapterColor
                                        ?? faceplateSystemInfo.GetButtonColor(controlStationParameters.ColorInfo);
                                    // When neither an adapter colour nor a button colour is found,
                                    // the abbreviation is null and the placeholder stays in the
                                    // base number. For example, a base "AB-RXX" with adapter "WH"
                                    // and plate colour "BL" gives "AB-RWH-BL".
                                    baseModelNumber = ReplaceAdapterColorPlaceholder(baseModelNumber, resolvedAdapterColor?.Abbreviation);
                                }
                                returnModelNumber = baseModelNumber + "-" + colorCode;
                            }

                        }

                        break;
                    case FaceplateSystem.SignatureTableTop:
                        returnModelNumber = GetFaceplateModelNumberForSignatureTableTopAndArchitraveKeypad(controlStationParameters);
                        break;
                    case FaceplateSystem.GrafikEye:
                        returnModelNumber = GetBelridorModelNumberForGrafikEyeFamily(controlStationParameters.ControlStationDeviceInfoList[0], controlStationParameters);
                        break;
                    case FaceplateSystem.Nova:
                        {
                            ColorGroupInfo colorGroupInfo = GetColorGroupInfo(faceplateSystemInfo, controlStationParameters.ColorInfo, controlStationParameters.ControlStationDeviceInfoList[0].ModelInfo);
                            // Nova is the only lookup that also matches on the first device's
                            // opening type; the builder then fills each device's opening code and
                            // adds the colour and the engraving suffix itself.
                            Collection<FaceplateInfo> faceplateInfos = FaceplateInfo.GetFaceplateInfo(controlStationParameters.BoxSize, faceplateSystemInfo.Id, colorGroupInfo.Id, controlStationParameters.ControlStationDeviceInfoList[0].OpeningType);

                            if (faceplateInfos.Count > 0)
                            {
                                returnModelNumber = GetBelridorModelNumberForNovaTStarFamily(GetFacePlateModelInfo(faceplateInfos).ModelInfo.BelridorModelNumberBase, controlStationParameters.ControlStationDeviceInfoList, controlStationParameters.ColorInfo, controlStationParameters.IsFaceplateEngraved);
                            }
                        }

                        break;

                    case FaceplateSystem.NovaT5:
                    case FaceplateSystem.LRCT:
                    {
                        ColorGroupInfo colorGroupInfo = GetColorGroupInfo(faceplateSystemInfo, controlStationParameters.ColorInfo, controlStationParameters.ControlStationDeviceInfoList[0].ModelInfo);
                        // The lookup size here is the number of devices, not BoxSize, and there is
                        // no empty check before picking.
                        Collection<FaceplateInfo> faceplateInfos = FaceplateInfo.GetFaceplateInfo((uint)controlStationParameters.ControlStationDeviceInfoList.Count, faceplateSystemInfo.Id, colorGroupInfo.Id);
                        returnModelNumber = GetBelridorModelNumberForNovaTStarFamily(GetFacePlateModelInfo(faceplateInfos).ModelInfo.BelridorModelNumberBase, controlStationParameters.ControlStationDeviceInfoList, controlStationParameters.ColorInfo, controlStationParameters.IsFaceplateEngraved);
                    }
                        break;

                    case FaceplateSystem.NovaT:
                        {
                            // Uses the colour group of the requested colour directly, with no
                            // fallback to the device's own colour, and the Nova builder adds no
                            // engraving suffix, leaving that to the general step below.
                            ColorGroupInfo colorGroupInfo = faceplateSystemInfo.GetColorGroup(controlStationParameters.ColorInfo);
                            Collection<FaceplateInfo> faceplateInfos = FaceplateInfo.GetFaceplateInfo(controlStationParameters.BoxSize, faceplateSystemInfo.Id, colorGroupInfo.Id);
                            returnModelNumber = GetBelridorModelNumberForNovaFamily(GetFacePlateModelInfo(faceplateInfos).ModelInfo.BelridorModelNumberBase, controlStationParameters.ControlStationDeviceInfoList, controlStationParameters.ColorInfo);
                        }

                        break;
                    case FaceplateSystem.Vierti:
                        // The number is made from the device count and the colour, for example 3
                        // devices in "WH" give "VTW-3-WH".
                        returnModelNumber = viertiFamilyPrefix + "-" + controlStationParameters.ControlStationDeviceInfoList.Count.ToString() + "-" + controlStationParameters.ColorInfo.Abbreviation;
                        break;

                    case FaceplateSystem.Traditional:
                        // The Traditional builder always returns an empty string, so this case
                        // never yields a number and never gets the engraving suffix.
                        returnModelNumber = GetBelridorModelNumberForTraditionalFamily(controlStationParameters.ControlStationDeviceInfoList.Count);
                        break;

                    //PICO, Main Repeater, PICO Dimmer Installation kit, arche insert
                    case FaceplateSystem.PICO:
                    // These systems and the cord-strain case share the PICO builder, which returns
                    // a number only for pedestal or cord-mount stations.
                    case FaceplateSystem.MainRepeater:
                    case FaceplateSystem.PICODimmerInstallationKit:
                    case FaceplateSystem.ArchInsertPanel:
                        returnModelNumber = GetBelridorModelNumberForPICOFamily(faceplateSystemInfo.Id, controlStationParameters);
                        break;
                    case FaceplateSystem.PICOCordStrain:
                        returnModelNumber = GetBelridorModelNumberForPICOFamily((uint)faceplateSystem, controlStationParameters);
                        break;
                    case FaceplateSystem.PlateType:
                    case FaceplateSystem.Slope:
                    case FaceplateSystem.PalladiomAudio:
                        // The test reads faceplateSystemInfo.FaceplateSystem, not the switch
                        // variable. A lone non-PICO device on a PlateType system uses its own
                        // model number with colour, or a glass number when the colour's finish is
                        // Text.
                        if (faceplateSystemInfo.FaceplateSystem == FaceplateSystem.PlateType && !(controlStationParameters.ControlStationDeviceInfoList[0].IsPico) && controlStationParameters.ControlStationDeviceInfoList.Count == 1)
                        {
                            returnModelNumber = controlStationParameters.ControlStationDeviceInfoList[0].ModelInfo.GetFullBelridorModelNumber(controlStationParameters.ColorInfo);
                            if (faceplateSystemInfo.GetColorFinish(controlStationParameters.ColorInfo) == ColorFinish.Text)
                            {
                                returnModelNumber = GetBelridorModelNumberForGlassFaceplate(controlStationParameters.ControlStationDeviceInfoList[0], controlStationParameters.ColorInfo);
                            }
                        }
                        else
                        {
                            // Every other station in these cases looks up by box size and system
                            // only, with no colour group, so the finish and colour are applied by
                            // the model-number helpers.
                            Collection<FaceplateInfo> faceplateInfos = FaceplateInfo.GetFaceplateInfo(controlStationParameters.BoxSize, faceplateSystemInfo.Id);
                            var modelInfo = GetFacePlateModelInfo(faceplateInfos).ModelInfo;
                            ColorFinish faceplateFinish = faceplateSystemInfo.GetColorFinish(controlStationParameters.ColorInfo);
                            if (faceplateFinish == ColorFinish.Text)
                            {
                                returnModelNumber = GetBelridorModelNumberForGlassFaceplate(controlStationParameters.ControlStationDeviceInfoList[0], controlStationParameters.ColorInfo);
                            }
                            else if (modelInfo != null)
                            {
                                // A non-Text finish gives a number only for PICO devices or
                                // multi-device stations; a lone non-PICO device on Slope or
                                // PalladiomAudio ends up with an empty string.
                                if (controlStationParameters.ControlStationDeviceInfoList[0].IsPico || controlStationParameters.ControlStationDeviceInfoList.Count > 1)
                                {
                                    returnModelNumber = modelInfo.GetBelridorModelNumberWithColorGroupAndColor(faceplateFinish, controlStationParameters.ColorInfo.Abbreviation);
                                }
                            }

                        }
                        break;
                    case FaceplateSystem.LegrandVorkadeck:
                    case FaceplateSystem.Crestron:
                    case FaceplateSystem.PalladiomDimmerInstallKit:
                        {
                            // The lookup ignores colour; the abbreviation is attached afterwards
                            // by GetBelridorModelNumberWithColor.
                            Collection<FaceplateInfo> faceplateInfos = FaceplateInfo.GetFaceplateInfo(controlStationParameters.BoxSize, faceplateSystemInfo.Id);
                            var modelInfo = GetFacePlateModelInfo(faceplateInfos).ModelInfo;
                            returnModelNumber = modelInfo.GetBelridorModelNumberWithColor(controlStationParameters.ColorInfo.Abbreviation);
                        }

                        break;
                    // All these systems reuse the Signature builder, which derives the faceplate
                    // from the first device's model id.
                    case FaceplateSystem.MaximaNova:
                    case FaceplateSystem.MaximaTopGrid:
                    case FaceplateSystem.MaximaFront:
                    case FaceplateSystem.MaximaTowerAntenna:
                    case FaceplateSystem.MaximaTowerMount:
                    case FaceplateSystem.MaximaRXgallery:
                    case FaceplateSystem.MaximaRXvoyager:
                        returnModelNumber = GetFaceplateModelNumberForSignatureTableTopAndArchitraveKeypad(controlStationParameters);
                        break;
                    case FaceplateSystem.ArchitraveKeypadMount:
                        // Only a station whose first device is itself of type
                        // ArchitraveKeypadMount gets a number; other devices on this system return
                        // empty.
                        if (controlStationParameters.ControlStationDeviceInfoList.Count > 0 && controlStationParameters.ControlStationDeviceInfoList[0].ControlStationDeviceType == ControlStationDeviceType.ArchitraveKeypadMount)
                        {
                            returnModelNumber = GetFaceplateModelNumberForSignatureTableTopAndArchitraveKeypad(controlStationParameters);
                        }
                        break;
                    case FaceplateSystem.Glass:
                        // One device builds its glass number from its own model; several devices
                        // take the colour-group template and fill one opening slot per device.
                        if (controlStationParameters.ControlStationDeviceInfoList.Count == 1)
                        {
                            returnModelNumber = GetBelridorModelNumberForGlassFaceplate(controlStationParameters.ControlStationDeviceInfoList[0], controlStationParameters.ColorInfo);
                        }
                        else
                        {
                            returnModelNumber = GetFaceplateModelNumberFromColorGroup(faceplateSystemInfo, controlStationParameters);
                        }
                        break;
                    case FaceplateSystem.EnergiSavrNodeUS:
                    case FaceplateSystem.EnergiSavrNodeUK:
                        returnModelNumber = GetFaceplateModelNumberFromColorGroup(faceplateSystemInfo, controlStationParameters);
                        break;
                    // The GrafikT builder adds its own engraving and custom suffixes, and the
                    // general engraving step below skips stations that hold a GrafikT device.
                    case FaceplateSystem.GrafikT:                        
                        returnModelNumber = GetFaceplateModelNumberForGrafikTDevice(faceplateSystemInfo, controlStationParameters);
                        break;
                    case FaceplateSystem.PalladiomMotionSensor:
                    case FaceplateSystem.PalladiomPhotosensor:
                        // If the first device is a Palladiom thermostat, no faceplate number is
                        // produced for these sensor systems.
                        if (!controlStationParameters.ControlStationDeviceInfoList[0].ControlStationDeviceType.IsPalladiomThermostat())
                        {
                            returnModelNumber = GetFaceplateModelNumberForPalladiom(faceplateSystemInfo, controlStationParameters);
                        }
                        break;
                }

                // The general "-E" suffix is skipped for Nova, LRCT and NovaT5, which append it in
                // their own builder, and for families that support custom faceplates. It tests the
                // system after all substitutions above.
                if (!string.IsNullOrEmpty(returnModelNumber) && faceplateSystem != FaceplateSystem.Nova && faceplateSystem != FaceplateSystem.LRCT && faceplateSystem != FaceplateSystem.NovaT5 && controlStationParameters.IsFaceplateEngraved && !DoesSupportCustomFaceplate(controlStationParameters))
                {
                    // Stations that contain any GrafikT device take their engraving suffix from
                    // the GrafikT builder, so adding it here would give two.
                    if (!controlStationParameters.ControlStationDeviceInfoList.Any(device => device.ModelInfo.IsGrafikT()))
                    {
                        returnModelNumber += suffixForEngravedFaceplate;
                    }
                }
            }

            return returnModelNumber;
        }

        /// <summary>
        /// Only the first device's first family category decides, and a station with no devices or
        /// categories counts as not supporting custom faceplates.
        /// </summary>
        private static bool DoesSupportCustomFaceplate(ControlStationParameters controlStationParameters)
        {
            return controlStationParameters.ControlStationDeviceInfoList.Count > 0 && controlStationParameters.ControlStationDeviceInfoList[0].ModelInfo.FamilyCategoryInfoList.Count > 0 && controlStationParameters.ControlStationDeviceInfoList[0].ModelInfo.FamilyCategoryInfoList[0].FamilyType.DoesSupportCustomFaceplate();
        }

        /// <summary>
        /// Returns null when faceplateSystemInfo is null, or when neither the requested colour nor
        /// the device's project colour has a group; callers that read .Id then throw.
        /// </summary>
        public static ColorGroupInfo GetColorGroupInfo(FaceplateSystemInfo faceplateSystemInfo, ColorInfo colorInfo, ModelInfo deviceModelInfo)
        {
            ColorGroupInfo? colorGroupInfo = null;
            if (faceplateSystemInfo != null)
            {
                // Performance Focus: No need to fetch entire FaceplateSystemInfo, only ColorGroups
                colorGroupInfo = faceplateSystemInfo.GetColorGroup(colorInfo);
                if (colorGroupInfo == null)
                {
                    // Regardless of the requested colorInfo ID, the device MUST have a colorInfo ID
                    // so use that one to find the faceplate's colorGroup
                    colorGroupInfo = faceplateSystemInfo.GetColorGroup(Project.Fetch().GetColorInfo(deviceModelInfo));
                }
            }
            return colorGroupInfo;
        }

        private static string GetFaceplateModelNumberFromColorGroup(FaceplateSystemInfo faceplateSystemInfo, ControlStationParameters controlStationParameters)
        {
            string belridorModelNumber = string.Empty;
            ColorGroupInfo colorGroupInfo = faceplateSystemInfo.GetColorGroup(controlStationParameters.ColorInfo);
            // The lookup uses the device count as its size. Every "XXX" in the base is replaced by
            // the colour abbreviation, so a base with two such runs gets the colour twice.
            belridorModelNumber = GetFacePlateModelInfo(FaceplateInfo.GetFaceplateInfo((uint)controlStationParameters.ControlStationDeviceInfoList.Count, faceplateSystemInfo.Id, colorGroupInfo.Id)).ModelInfo.BelridorModelNumberBase.Replace("XXX", controlStationParameters.ColorInfo.Abbreviation);
            if (faceplateSystemInfo.FaceplateSystem == FaceplateSystem.Glass)
            {
                // Each pass replaces only the first remaining "GYY", so the first device fills the
                // first slot, the second device the next, and so on; extra slots stay as "GYY".
                foreach (ControlStationDeviceInfo csdInfo in controlStationParameters.ControlStationDeviceInfoList)
                {
                    Regex reg = new Regex(Regex.Escape("GYY"));
                    belridorModelNumber = reg.Replace(belridorModelNumber, csdInfo.OpeningCodeForGlassFaceplates, 1);
                }
            }
            return belridorModelNumber;
        }

        private static string GetFaceplateModelNumberForPalladiom(FaceplateSystemInfo faceplateSystemInfo, ControlStationParameters controlStationParameters)
        {
            string faceplateModelNumber = string.Empty;
            // Matches on box size, system id and the ordered list of each device's own faceplate
            // system id, so the same box with devices in a different order can select a different
            // row.
            FaceplateInfo faceplateInfo = GetFacePlateModelInfo(FaceplateInfo.GetFaceplateInfo(controlStationParameters.BoxSize, faceplateSystemInfo.Id,
                ( controlStationParameters.ControlStationDeviceInfoList.Select(controlStationDevice => (uint)controlStationDevice.FaceplateSystemInfo.FaceplateSystem)).ToArray()));
            // The colour is always joined with a hyphen before any further suffix is added.
            faceplateModelNumber = faceplateInfo.ModelInfo.BelridorModelNumberBase + "-" + controlStationParameters.ColorInfo.Abbreviation;

            // Any GrafikT device hands the number to the GrafikT suffix rules, which take
            // precedence over the plain custom-faceplate suffix.
            if (controlStationParameters.ControlStationDeviceInfoList.Any(deviceInfo => deviceInfo.ModelInfo.IsGrafikT()))
            {
                faceplateModelNumber = GetFaceplateModelNumberForGrafikTNonStandardModels(controlStationParameters, faceplateModelNumber, faceplateInfo);
            }
            else if (faceplateInfo.IsCustomFaceplate)
            {
                // Non-GrafikT custom faceplates get a bare "-CPN" suffix.
                faceplateModelNumber = string.Format("{0}{1}", faceplateModelNumber, suffixForCustomFaceplate);
            }

            return faceplateModelNumber;
        }

        private static string GetFaceplateModelNumberForGrafikTDevice(FaceplateSystemInfo faceplateSystemInfo, ControlStationParameters controlStationParameters)
        {
            string faceplateModelNumber = string.Empty;
            ColorGroupInfo colorGroupInfo = faceplateSystemInfo.GetColorGroup(controlStationParameters.ColorInfo);
            // Unlike the Palladiom lookup, this one also filters by the colour group of the
            // requested colour.
            FaceplateInfo faceplateInfo = GetFacePlateModelInfo(FaceplateInfo.GetFaceplateInfo(controlStationParameters.BoxSize, faceplateSystemInfo.Id,
                colorGroupInfo.Id, controlStationParameters.ControlStationDeviceInfoList.Select(controlStationDevice => (uint)controlStationDevice.FaceplateSystemInfo.FaceplateSystem).ToArray()));
            faceplateModelNumber = faceplateInfo.ModelInfo.BelridorModelNumberBase + "-" + controlStationParameters.ColorInfo.Abbreviation;
            return GetFaceplateModelNumberForGrafikTNonStandardModels(controlStationParameters, faceplateModelNumber, faceplateInfo);
        }

        private static string GetFaceplateModelNumberForGrafikTNonStandardModels(ControlStationParameters controlStationParameters, string modelNumber, FaceplateInfo faceplateInfo)
        {
            /* Grafik T faceplates get the engraved suffix when engraved, and a custom faceplate suffix
             * that depends on whether all devices are Grafik T and on the gang count.
             */
            string faceplateModelNumber = modelNumber;

            // The "-E" suffix comes before any custom suffix, and is added either for an engraved
            // station or for a station that holds an EnGrafikT device even when it is not
            // engraved.
            if (controlStationParameters.IsEngraved || controlStationParameters.ControlStationDeviceInfoList.Any(csdInfo=>csdInfo.ControlStationDeviceType == ControlStationDeviceType.EnGrafikT))
            {
                faceplateModelNumber += suffixForEngravedFaceplate;
            }

            if (faceplateInfo.IsCustomFaceplate)
            {
                // An all-GrafikT station takes the single GrafikT suffix; a mixed station takes
                // the 3-gang suffix only for exactly three devices and the 4-gang suffix for any
                // other count. For example, a mixed three-device custom plate "AB-WH" becomes
                // "AB-WH-CPN7124".
                if (controlStationParameters.ControlStationDeviceInfoList.All(device => device.ControlStationDeviceType.IsGrafikT()))
                {
                    faceplateModelNumber = string.Format("{0}{1}", faceplateModelNumber, suffixForGrafikTCustomFaceplate);
                }
                else
                {
                    faceplateModelNumber = string.Format("{0}{1}", faceplateModelNumber, controlStationParameters.ControlStationDeviceInfoList.Count == 3 ? suffixForGrafikT3GangCustomFaceplate : suffixForGrafikT4GangCustomFaceplate);
                }
            }

            return faceplateModelNumber;
        }

        /// <summary>
        /// Gets the Belridor Model Number for Device which belongs to Grafik Eye Family
        /// </summary>
        /// <param name="controlStationParameters"></param>
        /// <returns></returns>
        public static string GetBelridorModelNumberForGrafikEyeFamilyIrrespectiveOfColorAndEngraving(ControlStationParameters controlStationParameters)
        {
            string modelNumber = string.Empty;
            if (controlStationParameters.ControlStationDeviceInfoList != null && controlStationParameters.ControlStationDeviceInfoList.Count > 0)
            {
                // Uses the same concatenation as the GrafikEye builder below, without its
                // device-type conditions, and unlike it adds the faceplate "-E" suffix itself. For
                // example, 3 shade groups, a translucent cover and "WH" give "QSGFP-3TWH".
                modelNumber = FaceplateCalculator.gfx_Prefix;
                if (controlStationParameters.ShadeGroupCount > 0)
                {
                    modelNumber += controlStationParameters.ShadeGroupCount.ToString();
                }

                if (controlStationParameters.HasTranslucentCover)
                {
                    modelNumber += gfx_TranslucentPrefix;
                }

                modelNumber += controlStationParameters.ColorInfo.Abbreviation;

                // The engraving code is appended only when the station is engraved and the code is
                // not -1; it is written with ToString, separated by a hyphen.
                if (controlStationParameters.IsEngraved && (int)controlStationParameters.AppliedEngravingCode != -1)
                {
                    modelNumber += "-" + controlStationParameters.AppliedEngravingCode.ToString();
                }
            }

            // IsFaceplateEngraved is separate from IsEngraved: the first adds the "-E" suffix, the
            // second adds the engraving code above, and both can apply.
            if (!string.IsNullOrEmpty(modelNumber) && controlStationParameters.IsFaceplateEngraved)
            {
                modelNumber += suffixForEngravedFaceplate;
            }
            
            return modelNumber;
        }

        /// <summary>
        /// Returns true when the supplied Belridor model number base still carries the Palladiom
        /// adapter-color placeholder ('X' characters following an 'R').
        /// </summary>
        internal static bool HasAdapterColorPlaceholder(string belridorModelNumberBase)
        {
            // The lookbehind means an X counts only when an R directly precedes it; "RXX" matches,
            // while "XR" or "RAX" do not.
            return !string.IsNullOrEmpty(belridorModelNumberBase)
                && System.Text.RegularExpressions.Regex.IsMatch(belridorModelNumberBase, adapterColorPlaceholderPattern);
        }

        /// <summary>
        /// Replaces the Palladiom adapter-color placeholder on a Belridor model number base
        /// with the supplied adapter color abbreviation.
        /// Returns the model number base unchanged when there is no placeholder or the adapter
        /// abbreviation is not available.
        /// </summary>
        internal static string ReplaceAdapterColorPlaceholder(string belridorModelNumberBase, string adapterColorAbbreviation)
        {
            if (!HasAdapterColorPlaceholder(belridorModelNumberBase) || string.IsNullOrEmpty(adapterColorAbbreviation))
            {
                return belridorModelNumberBase;
            }

            // Regex.Replace swaps every matching run, so one greedy run such as "RXXX" collapses
            // into a single abbreviation: "RXXX" with "WH" becomes "RWH".
            return System.Text.RegularExpressions.Regex.Replace(belridorModelNumberBase, adapterColorPlaceholderPattern, adapterColorAbbreviation);
        }

        /// <summary>
        /// Gets Belridor Model Number for Signature table top and architrave keypad faceplates
        /// </summary>
        /// <param name="controlStationParameters"></param>
        /// <returns></returns>
        private static string GetFaceplateModelNumberForSignatureTableTopAndArchitraveKeypad(ControlStationParameters controlStationParameters)
        {
            string belridorModelNumber = string.Empty;
            // The faceplate model id comes from the first device's model id; if the controller
            // finds no model, the result is empty.
            uint modelInfoId = FaceplateInfo.GetFaceplateModelInfoId(controlStationParameters.ControlStationDeviceInfoList[0].ModelInfo.Id);
            ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(modelInfoId);
            if (modelInfo != null)
            {
                belridorModelNumber = modelInfo.BelridorModelNumberBase;
                // Families that support custom faceplates return the bare base number with no
                // colour.
                if (!DoesSupportCustomFaceplate(controlStationParameters))
                {
                    belridorModelNumber = string.Format("{0}-{1}", belridorModelNumber, controlStationParameters.ColorInfo.Abbreviation);
                }
            }

            return belridorModelNumber;
        }

        /// <summary>
        /// Gets the Belridor Model Number for GrafikEye family Ethernet Gateway, only when faceplate is not required
        /// </summary>
        /// <param name="csdInfo"></param>
        /// <param name="controlStationParameters"></param>
        /// <returns></returns>
        private static string GetBelridorModelNumberForGrafikEyeFamily(ControlStationDeviceInfo csdInfo, ControlStationParameters controlStationParameters)
        {
            string modelNumber = String.Empty;

            // These three device types get a number only when the colour requires a faceplate and
            // the translucent cover is on; for example BoxSize 2 and "WH" give "GRX-2GRC-T-WH".
            // Otherwise they get an empty string.
            if (csdInfo.ControlStationDeviceType == ControlStationDeviceType.QSWiredAccessPoint ||
                csdInfo.ControlStationDeviceType == ControlStationDeviceType.QSWiredKeypadInterface ||
                csdInfo.ControlStationDeviceType == ControlStationDeviceType.QSWiredRFGateway)
            {
                if (controlStationParameters.ColorInfo != null && ControlStationDevice.IsFacePlateRequiredForthisColorInCaseOfGRX(controlStationParameters.ColorInfo.Id) && controlStationParameters.HasTranslucentCover)
                {
                    modelNumber = "GRX";
                    modelNumber = modelNumber + "-" + controlStationParameters.BoxSize.ToString();
                    modelNumber = modelNumber + "GRC";
                    modelNumber = modelNumber + "-T";
                    modelNumber = modelNumber + "-" + controlStationParameters.ColorInfo.Abbreviation;
                }
            }
            else if ((csdInfo.RFFrequency == RFFrequencyType.None && csdInfo.ControlStationDeviceType != ControlStationDeviceType.VirtualCentralUnit)
                     || (controlStationParameters.ColorInfo != null && (controlStationParameters.ColorInfo.Id != ColorInfo.whiteId && controlStationParameters.ColorInfo.Id != ColorInfo.whiteGloss || !GrafikEyeFilterInfo.Fetch(csdInfo.ModelInfo.Id).HasDefaultFaceplateSupport))
                     || (controlStationParameters.ShadeGroupCount > 1 && csdInfo.ControlStationDeviceType != ControlStationDeviceType.VirtualCentralUnit ||
                            controlStationParameters.IsEngraved))
            {
                // Reached when any one holds: the device has no RF frequency and is not a virtual
                // central unit; the colour is not white or white gloss, or the filter lacks
                // default faceplate support; there is more than one shade group on a non-virtual
                // device; or the station is engraved.
                modelNumber = FaceplateCalculator.gfx_Prefix;
                if (controlStationParameters.ShadeGroupCount > 0)
                {
                    modelNumber += controlStationParameters.ShadeGroupCount.ToString();
                }

                if (controlStationParameters.HasTranslucentCover)
                {
                    modelNumber += gfx_TranslucentPrefix;
                }

                modelNumber += controlStationParameters.ColorInfo.Abbreviation;

                if (controlStationParameters.IsEngraved && (int)controlStationParameters.AppliedEngravingCode != -1)
                {
                    modelNumber += "-" + controlStationParameters.AppliedEngravingCode.ToString();
                }
            }

            return modelNumber;
        }

        /// <summary>
        /// Computes Belridor Model Number for PICO family devices
        /// </summary>
        /// <param name="faceplateSystemInfoId"></param>
        /// <param name="controlStationParameters"></param>
        /// <returns></returns>
        private static string GetBelridorModelNumberForPICOFamily(uint faceplateSystemInfoId, ControlStationParameters controlStationParameters)
        {
            string modelNumber = string.Empty;
            // The lookup and pick happen before the pedestal check, so an empty lookup throws even
            // for stations that would return empty.
            ModelInfo modelInfo = GetFacePlateModelInfo(FaceplateInfo.GetFaceplateInfo(controlStationParameters.BoxSize, faceplateSystemInfoId)).ModelInfo;
            // Only pedestal or cord-mount stations with a colour get a number; all other
            // PICO-family stations return an empty string.
            if (controlStationParameters.UsePicoPedestal || controlStationParameters.UsePicoCordMount)
            {
                if (controlStationParameters.ColorInfo != null)
                {
                    // Black maps to the black code, gloss and true white keep their own
                    // abbreviation, and every other colour is written as white.
                    if (controlStationParameters.ColorInfo.Id == ColorInfo.blackId)
                    {
                        modelNumber = modelInfo.BelridorModelNumberBase + "-" + tf_ColorCodeBlack;
                    }
                    else if (controlStationParameters.ColorInfo.Id != ColorInfo.gloss && controlStationParameters.ColorInfo.Id != ColorInfo.trueWhiteId)
                    {
                        modelNumber = modelInfo.BelridorModelNumberBase + "-" + tf_ColorCodeWhite;
                    }
                    else
                    {
                        modelNumber = modelInfo.BelridorModelNumberBase + "-" + controlStationParameters.ColorInfo.Abbreviation;
                    }

                    // For example base "AB", black, box size 4 gives "AB-BL-CPN5701"; any other
                    // box size stops at "AB-BL".
                    if (controlStationParameters.BoxSize == MaxGangSizeForPICOPedestal)
                    {
                        modelNumber = string.Format("{0}-{1}", modelNumber, suffixFor4GangedPicoPedestal);
                    }

                }
            }

            return modelNumber;
        }

        /// <summary>
        /// Gets the Belridor Model Number for NOVA T/T Star device family
        /// </summary>
        /// <param name="belridorModelNumber"></param>
        /// <param name="controlStationDeviceInfos"></param>
        /// <param name="colorInfo"></param>
        /// <param name="isfaceplateEngraved"></param>
        /// <returns></returns>
        private static string GetBelridorModelNumberForNovaTStarFamily(string belridorModelNumber, ReadOnlyCollection<ControlStationDeviceInfo> controlStationDeviceInfos, ColorInfo colorInfo, bool isfaceplateEngraved)
        {
            string modelNumber = belridorModelNumber;
            // A single Arch-opening device puts the arch code in "OC0"; otherwise device i fills
            // "OCi" with its own opening code, so placeholder order follows device order.
            if (controlStationDeviceInfos.Count == 1 && controlStationDeviceInfos[0].OpeningType == OpeningType.Arch)
            {
                modelNumber = modelNumber.Replace("OC" + 0.ToString(), openingCodeForSingleGangArchInsertFaceplate);
            }
            else
            {
                for (int index = 0; index < controlStationDeviceInfos.Count; ++index)
                {
                    modelNumber = modelNumber.Replace("OC" + index.ToString(), controlStationDeviceInfos[index].OpeningCode);
                }
            }

            // Adds a hyphen, the colour, and "-E" when the faceplate is engraved, giving
            // base-colour or base-colour-E.
            modelNumber = string.Format("{0}-{1}{2}", modelNumber, colorInfo.Abbreviation, isfaceplateEngraved ? suffixForEngravedFaceplate : string.Empty);

            // The finished string is passed through GetOverriddenModelNumberForOQT and whatever it
            // returns is the result.
            modelNumber = OverriddenModelNumberProvider.GetOverriddenModelNumberForOQT(modelNumber);
            
            return modelNumber;
        }

        /// <summary>
        /// Gets the Belridor Model Number for Glass FacePlate
        /// </summary>
        /// <param name="controlStationDeviceInfo"></param>
        /// <param name="colorInfo"></param>
        /// <returns></returns>
        private static string GetBelridorModelNumberForGlassFaceplate(ControlStationDeviceInfo controlStationDeviceInfo, ColorInfo colorInfo)
        {
            string modelNumber = controlStationDeviceInfo.ModelInfo.BelridorModelNumberBase;
            // Drops everything up to and including the first hyphen; with no hyphen IndexOf gives
            // -1, so the whole number is kept.
            string strippedModelNumber = modelNumber.Substring(modelNumber.IndexOf('-') + 1);
            string prefix = af_GlassFaceplatePrefix;
            string suffix = "-";

            // For PlateType outside the IsQuantumResiOrRadioRa3 product type, the international
            // prefix and suffix are used and every 'N' in the stripped part becomes a hyphen.
            if (controlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PlateType &&
                !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                prefix = af_GlassFaceplatePrefix_International;
                strippedModelNumber = strippedModelNumber.Replace('N', '-');
                suffix = af_GlassFaceplateSuffix_International;
            }
            else if (controlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem != FaceplateSystem.PlateType &&
                 GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // For other systems within that product type, one more character after the first
                // hyphen is dropped; with no hyphen this drops the first character.
                strippedModelNumber = modelNumber.Substring(modelNumber.IndexOf('-') + 2);
            }
            else if (controlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PlateType)
            {
                prefix = af_GlassFaceplatePrefix_International;
            }

            // For example base "AB-CD", colour "WH", default prefix and suffix give "LFGR-WCD-WH";
            // PlateType within the IsQuantumResiOrRadioRa3 product type only swaps the prefix.
            return prefix + strippedModelNumber + suffix + colorInfo.Abbreviation;
        }

        /// <summary>
        /// Gets the Belridor Model Number for NOVA T family
        /// </summary>
        /// <param name="belridorModelNumber"></param>
        /// <param name="controlStationDeviceInfos"></param>
        /// <param name="colorInfo"></param>
        /// <returns></returns>
        private static string GetBelridorModelNumberForNovaFamily(string belridorModelNumber, ReadOnlyCollection<ControlStationDeviceInfo> controlStationDeviceInfos, ColorInfo colorInfo)
        {
            // Device i replaces every "OCi" placeholder with its opening code, in device order.
            for (int index = 0; index < controlStationDeviceInfos.Count; ++index)
            {
                belridorModelNumber = belridorModelNumber.Replace("OC" + index.ToString(), controlStationDeviceInfos[index].OpeningCode);
            }

            // The colour abbreviation is appended with no hyphen, unlike the NovaTStar builder.
            return belridorModelNumber + colorInfo.Abbreviation;
        }

        /// <summary>
        /// Gets the Belridor Model Number for Traditional family
        /// </summary>
        /// <param name="csdCount"></param>
        /// <returns></returns>
        private static string GetBelridorModelNumberForTraditionalFamily(int csdCount)
        {
            // Always returns empty, whatever the count.
            return string.Empty;
        }


        /// <summary>
        /// Returns a ModelInfo corresponding to the filtered color
        /// </summary>
        /// <param name="faceplateInfos">List of faceplate infos</param>
        /// <returns></returns>
        private static FaceplateInfo GetFacePlateModelInfo(Collection<FaceplateInfo> faceplateInfos)
        {
            // This will ensure that the modelNumber matches switch color instead of the filtered switch color
            IList<uint> allowedModelInfoIds = ProductInfo.Instance.AllModelInfoIds;
            // With a non-empty allowed-id list, the first candidate whose id is allowed and whose
            // model the project reports as filtered wins, in collection order.
            if (allowedModelInfoIds != null && allowedModelInfoIds.Count > 0)
            {
                foreach (var faceplateInfo in faceplateInfos)
                {
                    if (allowedModelInfoIds.Contains(faceplateInfo.Id) && Project.Instance.IsModelFiltered(faceplateInfo.ModelInfo))
                    {
                        return faceplateInfo;
                    }
                }
            }
            // If no list is set or no candidate matches, the last candidate is used; an empty
            // collection makes this index -1 and throws, so callers must pass at least one row.
            return faceplateInfos[faceplateInfos.Count - 1];

        }
        #endregion
    }
}

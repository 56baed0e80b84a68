/*
 * Holds one power panel's chosen configuration, offers the choices valid for the current project,
 * and builds a localized description of that panel. Option lists come from
 * PowerPanelModelDataProvider or PowerPanelCalculator, keyed by ModelInfoId and PanelType. Some
 * lists are built from the project's most common and alternate voltages and kept in per-instance
 * caches, so project changes after the first read are not seen. GetDescription first builds shared
 * pieces (panel size, feed type, interface count, weather-station text, a slash-joined voltage
 * list). It then picks a branch by enclosure category, and most branches split again on panel
 * size, feed type and whether the panel is a new legacy panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Belridor.Gulliver.InfoObjects.ModelInfo;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;


namespace Belridor.Gulliver.DomainObjects
{
   /// <summary>
   /// Two solutions are equal when their PowerPanelInfoId matches, whatever their other settings.
   /// Collections and lazily cached values belong to each instance.
   /// </summary>
   public class PowerPanelModelSolution
   {
		#region Constructors
        public PowerPanelModelSolution ()
		{}

		#endregion Constructors

		#region Properties
		public int PowerPanelInfoId { get; set; }
		public uint ModelInfoId { get; set; }
		public string ModelNumber { get; set; }
		public int SupportedVoltage { get; set; }
		public int BreakerSize { get; set; }
		public PowerPanelSize PanelSize { get; set; }
		public int MaximumLoadsSupported { get; set; }
        public bool HasCircuitBreaker { get; set; }
		public bool IsNemaRated { get; set; }
		public int TotalLinksSupported { get; set; }
       public const int MaxLinkOnLegacyPanelInterface = 6;

        /// <summary>
        /// True when the project's country has Id 3, or when the project is in the demo
        /// all-voltages mode. It walks from city to state to country, so each of those links must
        /// be set on the fetched project.
        /// </summary>
        public bool IsNemaRatingSupportForProjectLocation
        {
            get
            {
                return Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo.Id == 3 || IsAllVoltagesSetForDemoMode;
            }
        }

        public ReadOnlyCollection<int> VoltagesSupportedByPowerPanel { get; set; }

		public PowerPanelFeedType PowerPanelFeedType { get; set; }
        public PowerPanelFeed PowerPanelFeed { get; set; }

		public int CustomBreakerSize { get; set; }
		public int SCCR { get; set; }
		public int AICRating { get; set; }
		public Infrastructure.DomainObjectFramework.VoltageTypes GenericPanelVoltage { get; set; }
		public string Comments { get; set; }
		public int FeedSize { get; set; }
		public string InputFeed { get; set; }
		/// <summary>
		/// Only model info id 2868 has a nonzero value. For it, BreakerSize is cast to the private
		/// BreakerSizes enum and mapped to a wattage from DimmedHotLoad. For example, 20 gives 2000
		/// and 16 gives 3840. A breaker size of 10, or any size not listed, leaves the result at 0,
		/// as does every other model.
		/// </summary>
		public int MaxDimmedHotLoadPerModule
		{
			get
			{
				switch (ModelInfoId)
				{
					case 2868:
						int maxDimmedHotLoad = 0;

						switch ((BreakerSizes)this.BreakerSize)
						{
							case BreakerSizes.Fifteen:
								maxDimmedHotLoad = (int)DimmedHotLoad.FifteenHundred;
								break;
							case BreakerSizes.Twenty:
								maxDimmedHotLoad = (int)DimmedHotLoad.TwentyHundred;
								break;
							case BreakerSizes.Sixteen:
								maxDimmedHotLoad = (int)DimmedHotLoad.ThrityEightHundredAndFourty;
								break;
							case BreakerSizes.Thirteen:
								maxDimmedHotLoad = (int)DimmedHotLoad.ThirtyHundred;
								break;
						}

							return maxDimmedHotLoad;

					default:
						return 0;
				}
			}
		}

		public PanelType PanelType { get; set; }
		public int XPModuleCount  { get; set; }
		public int DimmingModuleCount  { get; set; }
		public int MotorModuleCount  { get; set; }
		public int FanSpeedModuleCount  { get; set; }
		public int ELVModuleCount  { get; set; }
        public int AdaptiveModuleCount { get; set; }
        public int TVMModuleCount { get; set; }
		public int ContainedModelInfoListId { get; set; }

		/// <summary>
		/// Sums six module counts. TVMModuleCount is not part of the total. For example, 2 dimming,
		/// 1 motor and 3 TVM modules give 3.
		/// </summary>
		public int RPMModuleCount
		{
			get
			{
				return this.XPModuleCount + this.DimmingModuleCount + this.AdaptiveModuleCount +
					this.ELVModuleCount + this.MotorModuleCount + this.FanSpeedModuleCount;
			}
		}

		/// <summary>
		/// EnclosureInfo looks up the model info on every read, so this check does two lookups. It
		/// is false when the model has no enclosure info.
		/// </summary>
		public bool IsLPPanel
		{
			get
			{
				return this.EnclosureInfo != null && this.EnclosureInfo.EnclosureType == EnclosureType.PowerPanelAddOnCategory;
			}
		}
		/// <summary>
		/// Not cached: each read asks ModelInfoController for the model info of the current
		/// ModelInfoId, so it always follows a changed id.
		/// </summary>
		public EnclosureInfo EnclosureInfo
		{
			get
			{
				return ModelInfoController.GetController().GetModelInfo(this.ModelInfoId).EnclosureInfo;
			}
		}

		/// <summary>
		/// Same pattern as IsLPPanel, but it tests for the spec-grade enclosure category instead.
		/// </summary>
		public bool IsSpecGradePanel 
		{
			get
			{
				return this.EnclosureInfo != null && this.EnclosureInfo.EnclosureType == EnclosureType.PowerPanelSpecGradeCategory;
			}
		}
		public ReadOnlyCollection<int> LoadsSupportedForPowerPanelVolatageAndSize { get; set; }

		public ReadOnlyCollection<PowerPanelSize> PanelSizesSupportedForPowerPanelVoltage { get; set; }

		public ReadOnlyCollection<string> ModelNumbersSupportedForPowerPanelVoltage { get; set; }

		public ReadOnlyCollection<int> CircuitSelectorsSupportedForCurrentVoltage { get; set; }

		/// <summary>
		/// Voltage and amperage pairs the panel may be offered for. Outside demo mode the list is
		/// built once from the project's most common pair, plus the alternate pair when an
		/// alternate voltage is set, and then reused. In demo mode the provider is queried on every
		/// read and the cache is overwritten. A later read outside demo mode then returns the
		/// provider's list.
		/// </summary>
		public ReadOnlyCollection<VoltageBreakerSizePair> AvailableVoltageBreakerSizePairs
		{
			get
			{
                Project project = Project.Fetch();

                if (IsAllVoltagesSetForDemoMode)
                {
                    availableVoltageBreakerSizePair = PowerPanelModelDataProvider.GetAvailableVoltageBreakerSizePairs(ModelInfoId, PanelType);
                }
                else
                {
                    // The cache is checked only here. Once filled, later changes to the project's
                    // voltages or amperages are not reflected on this instance.
                    if(availableVoltageBreakerSizePair == null)
                    {
                        List<VoltageBreakerSizePair> voltageBreakerSizePairs = new List<VoltageBreakerSizePair>();

                        VoltageBreakerSizePair availableVBValue = new VoltageBreakerSizePair(project.MostCommonVoltage, project.MostCommonAmperage);
                        voltageBreakerSizePairs.Add(availableVBValue);
                        // VoltageTypes.Unknown marks a project with no alternate voltage, so the
                        // list then holds a single pair.
                        if (project.AlternateVoltage != VoltageTypes.Unknown)
                        {
                            VoltageBreakerSizePair alternateVBPair = new VoltageBreakerSizePair(project.AlternateVoltage, project.AlternateAmperage);
                            voltageBreakerSizePairs.Add(alternateVBPair);
                        }
                        availableVoltageBreakerSizePair = voltageBreakerSizePairs.AsReadOnly();

                    }
                }

                return availableVoltageBreakerSizePair;
			}
		}

        /// <summary>
        /// Choices for GenericPanelVoltage, built once per instance. With no alternate voltage it
        /// holds just the most common voltage. Otherwise it holds three entries: the most common
        /// voltage, the alternate voltage, and the two OR-ed together as a third choice.
        /// </summary>
        public ReadOnlyCollection<VoltageTypes> AvailableVoltagesForGenericPanel
        {
            get
            {
                if (this.availableVoltagesForGenericPanel == null)
                {
                    List<VoltageTypes> availableVoltages = new List<VoltageTypes>();
                    Project project = Project.Fetch();
                    availableVoltages.Add(project.MostCommonVoltage);
                    if (project.AlternateVoltage != VoltageTypes.Unknown)
                    {
                        availableVoltages.Add(project.AlternateVoltage);
                        // The bitwise OR means VoltageTypes values combine as flags. That is why
                        // the combined entry can be stored and compared as a single VoltageTypes.
                        availableVoltages.Add(project.MostCommonVoltage | project.AlternateVoltage);
                    }

                    this.availableVoltagesForGenericPanel = availableVoltages.AsReadOnly();
                }

                return this.availableVoltagesForGenericPanel;
            }
        }

        /// <summary>
        /// Static, so it does not depend on this instance. It always asks the provider about model
        /// info id 3034 with the Breaker panel type.
        /// </summary>
        public static bool CircuitBreakerSupportedForCurrentLocation
        {
            get
            {
                return PowerPanelModelDataProvider.IsCircuitBreakerSupported(3034, PanelType.Breaker);
            }
        }


        /// <summary>
        /// Depends on AvailableVoltageBreakerSizePairs. In demo mode it therefore triggers a fresh
        /// provider query for the pairs before asking for the models.
        /// </summary>
        public ReadOnlyCollection<string> AvailablePowerPanelModels
        {
            get
            {
                return PowerPanelModelDataProvider.GetAvailablePowerPanelModels(ModelInfoId, PanelType, AvailableVoltageBreakerSizePairs.ToList());
            }
        }

        public ReadOnlyCollection<PowerPanelSize> AvailablePowerPanelSize
        {
            get
            {
                return PowerPanelModelDataProvider.GetAvailablePowerPanelSize(ModelInfoId, PanelType);
            }
        }

        public ReadOnlyCollection<int> MaximumLoadsSupportedByPowerPanel
        {
            get
            {
                return PowerPanelModelDataProvider.GetMaximumLoadsSupported(ModelInfoId, PanelType);
            }
        }

        public Dictionary<int, string> NumberOfLinksSupported
        {
            get
            {
                return PowerPanelModelDataProvider.GetNumberOfLinksSupported(ModelInfoId, PanelType);
            }
        }

        public ReadOnlyCollection<PowerPanelFeed> AvailablePowerPanelFeeds
        {
            get
            {
                return PowerPanelModelDataProvider.GetAvailableFeeds(ModelInfoId, PanelType);
            }
        }

        public ReadOnlyCollection<PowerPanelFeedType> AvailableFeedTypes
        {
            get
            {
                return PowerPanelModelDataProvider.GetAvailableFeedTypes(ModelInfoId, PanelType);
            }
        }

        public ReadOnlyCollection<int> AvailableCustomBreakerSizes
        {
            get
            {
                return PowerPanelModelDataProvider.GetAvailableCustomBreakerSize(ModelInfoId, PanelType);
            }
        }

        /// <summary>
        /// Built once and cached. Model ids 2868 and 5261 get Standard, plus GeneralPurposeNRN when
        /// the calculator allows more than CCP panels. Generic panel ids get PowerCenter100K,
        /// PowerCenter65K and Standard, in that order. Any other id gets an empty list. The
        /// calculator flag is read only on the first access.
        /// </summary>
        public ReadOnlyCollection<PanelType> AvailableModularPanelTypes
        {
            get
            {
                if (this.availableModularPanelTypes == null)
                {
                    this.availableModularPanelTypes = new List<PanelType>();
                    if (ModelInfoId == 2868 || ModelInfoId == 5261)
                    {
                        this.availableModularPanelTypes.Add(PanelType.Standard);

                        // If SupportsOnlyCCPPanel is true, only Standard is offered for these two
                        // model ids.
                        if (!PowerPanelCalculator.Instance.SupportsOnlyCCPPanel)
                            this.availableModularPanelTypes.Add(PanelType.GeneralPurposeNRN);
                    }
                    else if (IsGenericPanel(ModelInfoId))
                    {
                        this.availableModularPanelTypes.Add(PanelType.PowerCenter100K);
                        this.availableModularPanelTypes.Add(PanelType.PowerCenter65K);
                        this.availableModularPanelTypes.Add(PanelType.Standard);
                    }
                }

                return this.availableModularPanelTypes.AsReadOnly();

            }
        }

        /// <summary>
        /// Passes the same voltage and breaker pairs the UI offers, so the answer shares that
        /// list's caching and demo-mode behavior.
        /// </summary>
        public bool IsPowerPanelAvailableForForAllProjectLocationVoltages
        {
            get
            {
                return PowerPanelCalculator.Instance.IsPowerPanelAvailableForVoltages(ModelInfoId, PanelType, AvailableVoltageBreakerSizePairs);
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Copies the configuration into a new instance. The ReadOnlyCollection properties are
        /// copied by reference, so both instances share the same lists. The private caches are not
        /// copied, so the clone rebuilds them from the project on first use.
        /// </summary>
        public PowerPanelModelSolution CloneInternal()
		{
            return new PowerPanelModelSolution() { PowerPanelInfoId = this.PowerPanelInfoId, SupportedVoltage = this.SupportedVoltage, HasCircuitBreaker = this.HasCircuitBreaker,
                IsNemaRated = this.IsNemaRated, PanelSize = this.PanelSize, MaximumLoadsSupported = this.MaximumLoadsSupported, TotalLinksSupported = this.TotalLinksSupported, ModelNumber = this.ModelNumber, BreakerSize = this.BreakerSize, ModelInfoId = this.ModelInfoId, PowerPanelFeedType = this.PowerPanelFeedType, PowerPanelFeed = this.PowerPanelFeed, SCCR = this.SCCR, InputFeed = this.InputFeed,
                CustomBreakerSize = this.CustomBreakerSize, ModelNumbersSupportedForPowerPanelVoltage = this.ModelNumbersSupportedForPowerPanelVoltage, PanelSizesSupportedForPowerPanelVoltage = this.PanelSizesSupportedForPowerPanelVoltage, LoadsSupportedForPowerPanelVolatageAndSize = this.LoadsSupportedForPowerPanelVolatageAndSize, CircuitSelectorsSupportedForCurrentVoltage = this.CircuitSelectorsSupportedForCurrentVoltage,
                VoltagesSupportedByPowerPanel = this.VoltagesSupportedByPowerPanel, XPModuleCount = this.XPModuleCount, DimmingModuleCount = this.DimmingModuleCount, AdaptiveModuleCount = this.AdaptiveModuleCount, ELVModuleCount = this.ELVModuleCount, FanSpeedModuleCount = this.FanSpeedModuleCount, MotorModuleCount = this.MotorModuleCount, TVMModuleCount = this.TVMModuleCount,
                PanelType = this.PanelType, ContainedModelInfoListId = this.ContainedModelInfoListId, AICRating = this.AICRating, GenericPanelVoltage = this.GenericPanelVoltage,
                FeedSize = this.FeedSize, Comments = this.Comments,
                IsCEDevice =  IsCEDevice
            };
		}
		
				
		/// <summary>
		/// Only delegates to the data provider. The instance-level caches in this class are left as
		/// they are.
		/// </summary>
		internal static void ResetSolution()
		{
			PowerPanelModelDataProvider.Reset();	
		}
		
		/// <summary>
		/// Builds the pieces shared by every branch, then dispatches on enclosureType.
		/// numberOfCircuitSelectors and interfaceString feed the non-legacy keys.
		/// loadsInformationString and usedInterfacesOnPanel are used only by the generic panel
		/// branch. An enclosure type with no case throws BelridorInvalidArgumentException.
		/// </summary>
		internal string GetDescription(EnclosureType enclosureType, int numberOfCircuitSelectors, string loadsInformationString, uint usedInterfacesOnPanel, CultureInfo cultureInfo, bool hasQSInterfaceForLegacyPanel)
		{
			string description = string.Empty;
            // A new legacy panel has a QS interface and no circuit selectors. Every branch except
            // spec-grade and DIN rail then uses a key that leaves out the interface and selector
            // counts.
            bool isNewLegacyPanel = hasQSInterfaceForLegacyPanel && numberOfCircuitSelectors == 0;
            string panelSize = BelridorEnum.GetValueString(this.PanelSize); 

			string powerPanelFeedTypeString = BelridorEnum.GetValueString(this.PowerPanelFeedType); 

			string voltageString = string.Empty;
			// TotalLinksSupported is formatted once here and passed on as the interface text, or
			// as the circuit selector text for add-on panels.
			string interfaceString = this.i18NManager.GetString(I18NStringKey.ValueAndNoun, cultureInfo, this.TotalLinksSupported);
		
			string tvmString = string.Empty;

			{
				// A count of 1 uses the singular key and more than 1 uses the plural key. Zero or
				// a negative count leaves tvmString empty. The leading space lets the template
				// append the text directly after the preceding word.
				if (this.TVMModuleCount == 1)
				{
					tvmString = " " + this.i18NManager.GetString(I18NStringKey.XPT2WeatherStationSensor_NoOfTwoWSSensors, cultureInfo, this.TVMModuleCount);
				}
				else if (this.TVMModuleCount > 1)
				{
					tvmString = " " + this.i18NManager.GetString(I18NStringKey.XPT2WeatherStationSensor_NoOfTwoWSSensor_PluralNouns, cultureInfo, this.TVMModuleCount);
				}
			}

			// Only voltages the project actually uses are included. For example, a panel
			// supporting 120/208 Wye and 277/480 on a project using both gives the localized "120"
			// and "277" joined by a slash. A supported voltage the project does not use adds
			// nothing.
			foreach (int voltageValue in this.VoltagesSupportedByPowerPanel)
			{
				// Project.Fetch() is called for each comparison. An AlternateVoltage of Unknown
				// matches only if the panel lists that value.
				if (voltageValue == (int)Project.Fetch().MostCommonVoltage || voltageValue == (int)Project.Fetch().AlternateVoltage)
				{
					// The separator is added before the voltage is mapped, so it is present even
					// when the spec-grade mapping below appends nothing.
					if (voltageString.Length > 0)
					{
						voltageString += "/";
					}
				
					VoltageTypes currentVoltageTypes = (VoltageTypes)voltageValue;

					// Spec-grade panels in Quantum Resi or RadioRa3 product types use their own
					// table. Voltages in the 120 group print as "120", and the listed 220 to 415
					// values print their enum display text. Any other voltage appends nothing. The
					// continue skips the general table below.
					if (enclosureType == EnclosureType.PowerPanelSpecGradeCategory && Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
					{
						switch (currentVoltageTypes)
						{
							case VoltageTypes.OneHundredTwentyVolts: //Not present but handle it in case.
							case VoltageTypes.Volts120_208_Wye:
							case VoltageTypes.Volts120_240_USAndJamaica_OrMXUS:
							case VoltageTypes.Volts120_60Hz:
							case VoltageTypes.Volts127_220_Wye_50Hz:
								voltageString += this.i18NManager.GetString(I18NStringKey.ValueOnly, cultureInfo, "120");
								break;
							case VoltageTypes.TwoHundredTwentyVolts:
							case VoltageTypes.TwoHundredThirtyVolts:
							case VoltageTypes.TwoHundredFortyVolts:
							case VoltageTypes.Volts120_240_AustraliaAndNZ:
							case VoltageTypes.Volts240_277_50Hz:
							case VoltageTypes.Volts380_415:
								voltageString += BelridorEnum.GetValueString(currentVoltageTypes);
								break;
						}
						continue;
					}

					// The general table reduces each voltage to a nominal figure. For example,
					// 277/480 prints "277" and 347/600 prints "347". 220, 277 and 380/415 print
					// "240" on add-on panels and "230" elsewhere.
					switch (currentVoltageTypes)
					{
						case VoltageTypes.OneHundredTwentyVolts: //Not present but handle it in case.
						case VoltageTypes.Volts120_208_Wye:
						case VoltageTypes.Volts120_240_USAndJamaica_OrMXUS:
						case VoltageTypes.Volts120_60Hz:
						case VoltageTypes.Volts127_220_Wye_50Hz:
							voltageString += this.i18NManager.GetString(I18NStringKey.ValueOnly, cultureInfo, "120");
							break;
						case VoltageTypes.TwoHundredTwentyVolts:
						case VoltageTypes.TwoHundredSeventySevenVolts: //Not present but handle it in case.
						case VoltageTypes.Volts380_415:
							if (enclosureType == EnclosureType.PowerPanelAddOnCategory)
							{
								voltageString += this.i18NManager.GetString(I18NStringKey.ValueOnly, cultureInfo, "240");
							}
							else
							{
								voltageString += this.i18NManager.GetString(I18NStringKey.ValueOnly, cultureInfo, "230");
							}
							break;
						case VoltageTypes.TwoHundredThirtyVolts:
							voltageString += this.i18NManager.GetString(I18NStringKey.ValueOnly, cultureInfo, "230");
							break;
						case VoltageTypes.Volts277_480:
							voltageString += this.i18NManager.GetString(I18NStringKey.ValueOnly, cultureInfo, "277");
							break;
						case VoltageTypes.Volts347_600_Wye_50Hz:
							voltageString += this.i18NManager.GetString(I18NStringKey.ValueOnly, cultureInfo, "347");
							break;
						// A voltage missing from this table appends nothing, and the separator
						// added for it is removed. Earlier voltages are kept.
						default:
							voltageString = voltageString.TrimEnd('/');
							break;
					}
				}
			}

			// DIN rail descriptions ignore the voltage and interface strings built above.
			// Spec-grade descriptions use only the voltage string.
			switch (enclosureType)
			{
				case EnclosureType.PowerPanelXPCategory:
					string breakerSizeStringForXP = string.Empty;
					// Without a circuit breaker, the XP text uses the display string of
					// BreakerAlreadySupplied in place of the breaker size and feed type.
					if (this.HasCircuitBreaker)
					{
						breakerSizeStringForXP = this.i18NManager.GetString(I18NStringKey.XPPowerPanel_NNoHPnlBreakerForNFeed, cultureInfo, this.BreakerSize, powerPanelFeedTypeString);
					}
					else
					{
						breakerSizeStringForXP = BelridorEnum.GetValueString(PowerPanelFeedType.BreakerAlreadySupplied);
					}
					// Both key choices depend on IsNemaRated and PanelSize. The legacy key takes
					// one fewer argument because it has no interface count.
					if (isNewLegacyPanel)
					{
						I18NStringKey descriptionKeyWithoutSpecificInterface = this.GetDescriptionStringKeyForXPPanelWithInterface();
						description = this.i18NManager.GetString(descriptionKeyWithoutSpecificInterface, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeStringForXP, tvmString);
					}
					else
					{
						I18NStringKey descriptionKey = this.GetDescriptionStringKeyForXPPanel();
						description = this.i18NManager.GetString(descriptionKey, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeStringForXP, interfaceString, tvmString);
					}
					break;
				// Modular panels show no breaker-size text when the breaker is already supplied.
				// The feed text comes from GetPanelFeedString. The template is chosen by panel
				// size: extra large (split further on 36 loads), large (split on feed type), and
				// all other sizes.
				case EnclosureType.PowerPanelModularCategory:
					{
						string breakerSizeString = string.Empty;
						if (this.PowerPanelFeedType != PowerPanelFeedType.BreakerAlreadySupplied)
						{
							breakerSizeString = this.i18NManager.GetString(I18NStringKey.PowerPanelUpto_NNomHPnlBreaker, cultureInfo, this.BreakerSize);
						}
						string powerPanelFeedSizeString = this.GetPanelFeedString(cultureInfo);
						if (this.PanelSize == PowerPanelSize.ExtraLarge)
						{
							// An extra-large panel with exactly 36 loads uses its own keys. Any
							// other load count falls to the general extra-large keys, which take
							// the same arguments.
							if (this.MaximumLoadsSupported == 36)
							{
								if (isNewLegacyPanel)
								{
									description = this.i18NManager.GetString(I18NStringKey.PowerPanelLegacyExtraLargeWithSix, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, powerPanelFeedSizeString);
								}
								else
								{
									description = this.i18NManager.GetString(I18NStringKey.Oblania_XL6V, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, powerPanelFeedSizeString, numberOfCircuitSelectors, interfaceString);
								}
							}
							else
							{
								if (isNewLegacyPanel)
								{
									description = this.i18NManager.GetString(I18NStringKey.PowerPanelLegacyExtraLarge, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, powerPanelFeedSizeString);
								}
								else
								{
									description = this.i18NManager.GetString(I18NStringKey.PowerPanelExtraLarge, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, powerPanelFeedSizeString, numberOfCircuitSelectors, interfaceString);
								}
							}
						}
						else if (this.PanelSize == PowerPanelSize.Large)
						{
                            // A large panel with the breaker already supplied omits the feed-size
                            // text. That is why these two keys take one argument fewer than the
                            // keys in the else branch.
                            if (this.PowerPanelFeedType == PowerPanelFeedType.BreakerAlreadySupplied)
                            {
							    if (isNewLegacyPanel)
							    {
								    description = this.i18NManager.GetString(I18NStringKey.PowerPanelModularLargePanelWithNoBreakerAndNoInterface, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, tvmString);
							    }
							    else
							    {
								    description = this.i18NManager.GetString(I18NStringKey.PowerPanelModularLargePanelWithNoBreaker, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, numberOfCircuitSelectors, interfaceString, tvmString);
                                }
							}
							else
							{
								if (isNewLegacyPanel)
								{
									description = this.i18NManager.GetString(I18NStringKey.PowerPanelModularLargePanel, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, powerPanelFeedSizeString, tvmString);
								}
								else
								{
									description = this.i18NManager.GetString(I18NStringKey.PowerPanelModularLargePanelWithBreaker, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, powerPanelFeedSizeString, numberOfCircuitSelectors, interfaceString, tvmString);
								}
							}
						}
                        else
                        {
							// Every size other than extra large and large, including small and
							// general purpose, lands here. This branch adds no TVM text.
							if (isNewLegacyPanel)
							{
								description = this.i18NManager.GetString(I18NStringKey.AreaRelayWithBreakerAndLegacyInterface, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, powerPanelFeedSizeString);						
							}
							else
							{
								description = this.i18NManager.GetString(I18NStringKey.PowerPanelModularOtherThanLargeLargePanelWithBreaker, cultureInfo, panelSize, this.MaximumLoadsSupported.ToString(), voltageString, breakerSizeString, powerPanelFeedTypeString, powerPanelFeedSizeString, numberOfCircuitSelectors, interfaceString);
							}
						}
					}
					break;
				// The voltage string and feed type text are handed on, and interfaceString becomes
				// the circuit selector argument.
				case EnclosureType.PowerPanelAddOnCategory:
					description = this.GetDescriptionForLPPanel(voltageString, powerPanelFeedTypeString, interfaceString, cultureInfo, isNewLegacyPanel);
					break;
				case EnclosureType.PowerPanelSpecGradeCategory:
					description = this.GetDescriptionForSpecGradePanel(voltageString, cultureInfo);
					break;
				case EnclosureType.PowerPanelGenericPanelCategory:
					description = this.GetDescriptionForGenericPanel(powerPanelFeedTypeString, interfaceString, numberOfCircuitSelectors, loadsInformationString, usedInterfacesOnPanel, cultureInfo, isNewLegacyPanel);
					break;
                // Built only from the model info and feed type. The culture argument is not used
                // on this path.
                case EnclosureType.PowerPanelDinRailCategory:
                    description = this.GetDinRailPanelDescription();
                    break;
				// Any enclosure category not handled above, including null enclosure info mapped
				// to another value, is rejected here.
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.NullPowerPanelModelInfo);
			}
			return description;
		}

        /// <summary>
        /// Exactly two model info ids count as generic panels. The same check drives
        /// AvailableModularPanelTypes.
        /// </summary>
        public static bool IsGenericPanel(uint modelInfoID)
        {
            return modelInfoID == 3389 ||
                        modelInfoID == 5451;
        }

		/// <summary>
		/// With an "other breaker" feed, small panels show BreakerSize and all other sizes show
		/// CustomBreakerSize. For any other feed the enum's display string is used unchanged.
		/// </summary>
		private string GetPanelFeedString(CultureInfo cultureInfo)
		{
			string powerPanelFeedString;
            if (this.PowerPanelFeed == PowerPanelFeed.OtherBreaker)
			{
				if (this.PanelSize == PowerPanelSize.Small)
				{
					powerPanelFeedString = this.i18NManager.GetString(I18NStringKey.PowerPanelModularLargePanelWithBreakerOrPanelFeedString, cultureInfo, this.BreakerSize);
				}
				else
				{
					powerPanelFeedString = this.i18NManager.GetString(I18NStringKey.PowerPanelModularCCP_Breaker, cultureInfo, this.CustomBreakerSize);
				}
			}
			else
			{
                powerPanelFeedString = BelridorEnum.GetValueString(this.PowerPanelFeed);
			}
            return powerPanelFeedString;
		}

        /// <summary>
        /// NEMA rating overrides panel size. Large also maps to the NEMA-subset key, ExtraLarge to
        /// the large key and GeneralPurpose to the extra-large key. Any other size leaves the key
        /// at 0.
        /// </summary>
        private I18NStringKey GetDescriptionStringKeyForXPPanel()
		{
			I18NStringKey descriptionKey = 0;
			if(this.IsNemaRated)
			{
				descriptionKey = I18NStringKey.XPPowerPanel_NEMASubsetCategory;
			}
			else
			{
				switch (this.PanelSize)
				{
					case PowerPanelSize.Small:
						descriptionKey = I18NStringKey.XPPowerPanel_SmallCategory;
						break;
					case PowerPanelSize.Large:
						descriptionKey = I18NStringKey.XPPowerPanel_NEMASubsetCategory;
						break;
					case PowerPanelSize.ExtraLarge:
						descriptionKey = I18NStringKey.XPPowerPanel_LargeCategory;
						break;
					case PowerPanelSize.GeneralPurpose:
						descriptionKey = I18NStringKey.XPPowerPanel_XLargeCategory;
						break;
				}
			}
			return descriptionKey;
		}

        /// <summary>
        /// Mirrors GetDescriptionStringKeyForXPPanel, choosing the WithInterface variant of each
        /// key. Used only for new legacy XP panels.
        /// </summary>
        private I18NStringKey GetDescriptionStringKeyForXPPanelWithInterface()
        {
            I18NStringKey descriptionKey = 0;
            if (this.IsNemaRated)
            {
                descriptionKey = I18NStringKey.XPPowerPanel_NEMASubsetCategoryWithInterface;
            }
            else
            {
                switch (this.PanelSize)
                {
                    case PowerPanelSize.Small:
                        descriptionKey = I18NStringKey.XPPowerPanel_SmallCategoryWithInterface;
                        break;
                    case PowerPanelSize.Large:
                        descriptionKey = I18NStringKey.XPPowerPanel_NEMASubsetCategoryWithInterface;
                        break;
                    case PowerPanelSize.ExtraLarge:
                        descriptionKey = I18NStringKey.XPPowerPanel_LargeCategoryWithInterface;
                        break;
                    case PowerPanelSize.GeneralPurpose:
                        descriptionKey = I18NStringKey.XPPowerPanel_XLargeCategoryWithInterface;
                        break;
                }
            }
            return descriptionKey;
        }

        /// <summary>
        /// Starts from the model's own description. When the feed type is not
        /// BreakerAlreadySupplied, it formats the module count, the DRP panel size and the
        /// lowercase feed type. The RCBO family picks the WithPanel key. A supplied breaker on a
        /// DinRailEPP model gives a fixed text, and any other supplied-breaker model keeps the
        /// model description.
        /// </summary>
        private string GetDinRailPanelDescription()
        {
            string description = string.Empty;
            var modelInfo = ModelInfoController.GetController().GetModelInfo(this.ModelInfoId);

            description = modelInfo.Description;

            if (this.PowerPanelFeedType != PowerPanelFeedType.BreakerAlreadySupplied)
            {
                // Reads the first family category, so the model must have at least one entry in
                // FamilyCategoryInfoList.
                if (modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType.IsBreakerWithRCBO())
                {
                    description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DINRailPanelDescriptionWithPanel, GetNumberOfModulesInDRP(modelInfo.ModelAppearance), PanelSizeOfDRP(modelInfo.ModelAppearance), BelridorEnum.GetValueString(this.PowerPanelFeedType, TextFlavor.LogicNamesLower));
                }
                else
                {
                    description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DINRailPanelDescription, GetNumberOfModulesInDRP(modelInfo.ModelAppearance), PanelSizeOfDRP(modelInfo.ModelAppearance), BelridorEnum.GetValueString(this.PowerPanelFeedType, TextFlavor.LogicNamesLower));
                }
            }
            else if (this.PowerPanelFeedType == PowerPanelFeedType.BreakerAlreadySupplied && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.DinRailEPP)
            {
                // The null CultureInfo is cast explicitly so the call resolves to the overload
                // taking a culture.
                description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DINRailPanelDescriptionForEPP, (CultureInfo)null);
            }
            return description;
        }

        /// <summary>
        /// Returns 0 for any appearance value that is not a PNLKits member. Otherwise it asks that
        /// appearance how many DPMs it has.
        /// </summary>
        private int GetNumberOfModulesInDRP(object modelAppearance)
        {
            int numberOfModules = 0;
            if (modelAppearance is ModelAppearanceType.PNLKits)
            {
                numberOfModules = ((ModelAppearanceType.PNLKits)modelAppearance).NumberOfDPMs();
            }
            return numberOfModules;
        }

        /// <summary>
        /// Defaults to 64. Only the four listed 36- and 24-module DRP kit appearances give 36.
        /// </summary>
        private int PanelSizeOfDRP(object modelAppearance)
        {
            int panelSize = 64;
            if (modelAppearance.Equals(ModelAppearanceType.PNLKits.DRP36_RA_GP) ||
                modelAppearance.Equals(ModelAppearanceType.PNLKits.DRP36_RA_GP_BC) ||
                modelAppearance.Equals(ModelAppearanceType.PNLKits.DRP24_RA_U) ||
                modelAppearance.Equals(ModelAppearanceType.PNLKits.DRP24_RA_U_BC))
            {
                panelSize = 36;
            }
            return panelSize;
        }

		/// <summary>
		/// pspanelSize holds the feed's display text, and panelSize holds the size's display text.
		/// An "other breaker" feed adds CustomBreakerSize. A supplied breaker drops BreakerSize
		/// from the template arguments.
		/// </summary>
		private string GetDescriptionForSpecGradePanel(string calculatedVoltageString, CultureInfo cultureInfo)
		{
			string description = string.Empty;
			string pspanelSize = BelridorEnum.GetValueString(this.PowerPanelFeed);
			string panelSize = BelridorEnum.GetValueString(this.PanelSize);
			string powerPanelFeedTypeString = BelridorEnum.GetValueString(this.PowerPanelFeedType);
			if (this.PowerPanelFeedType != PowerPanelFeedType.BreakerAlreadySupplied)
			{
                if (this.PowerPanelFeed == PowerPanelFeed.OtherBreaker)
				{
					description = this.i18NManager.GetString(I18NStringKey.GenericPanelSpecGradeNonQuantumNew, cultureInfo, calculatedVoltageString, this.BreakerSize.ToString(), powerPanelFeedTypeString, this.CustomBreakerSize.ToString(), pspanelSize, panelSize, this.MaximumLoadsSupported.ToString());
				}
				else
				{
                    description = this.i18NManager.GetString(I18NStringKey.GenericPanelSpecGradeNonQuantumCombo, cultureInfo, calculatedVoltageString, this.BreakerSize.ToString(), powerPanelFeedTypeString, pspanelSize, panelSize, this.MaximumLoadsSupported.ToString());
				}
			}
            else
			{
                description = this.i18NManager.GetString(I18NStringKey.GenericPanelSpecGradeQuantumCombo, cultureInfo, calculatedVoltageString, powerPanelFeedTypeString, pspanelSize, panelSize, this.MaximumLoadsSupported.ToString());
			}
            
			return description;
		}

        /// <summary>
        /// General-purpose NRN add-on panels describe dimming module count and per-module dimmed
        /// load. breakerSizeForPanelFeed is filled only for an "other breaker" feed and is used
        /// only in the non-small templates. Every other panel type appends the breaker text to the
        /// voltage string when BreakerSize is positive, then uses the CCP description.
        /// </summary>
        private string GetDescriptionForLPPanel(string calculatedVoltageString, string feedType, string circuitSelector, CultureInfo cultureInfo, bool isNewLegacyPanel)
        {
            string descriptionString = string.Empty;
             string breakerSizeStringForPanelFeed = this.i18NManager.GetString(I18NStringKey.PowerPanelUpto_NNomHPnlBreaker, cultureInfo, this.BreakerSize);
           
             string powerPanelConfiguration = BelridorEnum.GetValueString(this.PowerPanelFeed);
             string breakerSizeForPanelFeed = string.Empty;
             if (this.PanelType == PanelType.GeneralPurposeNRN)
             {
                 if (this.PowerPanelFeed == PowerPanelFeed.OtherBreaker)
                 {
                     // The custom size and the localized amps abbreviation are joined with no
                     // space between them, after one leading space.
                     breakerSizeForPanelFeed = " " + this.CustomBreakerSize + this.i18NManager.GetString(I18NStringKey.Unit_Abbreviation_Amps, cultureInfo);

                 }
                 
                 if (this.PanelSize == PowerPanelSize.Small)
                 {
                     if (isNewLegacyPanel)
                     {
                         descriptionString = this.i18NManager.GetString(I18NStringKey.Oblania_LPMVD6V, cultureInfo, calculatedVoltageString, breakerSizeStringForPanelFeed, feedType, this.DimmingModuleCount, this.MaxDimmedHotLoadPerModule);
                     }
                     else
                     {
                         descriptionString = this.i18NManager.GetString(I18NStringKey.PowerPanelModular_AddOnSnN, cultureInfo, calculatedVoltageString, breakerSizeStringForPanelFeed, feedType, circuitSelector, this.DimmingModuleCount, this.MaxDimmedHotLoadPerModule);
                     }
                 }
                 else
                 {
                     if (isNewLegacyPanel)
                     {
                         descriptionString = this.i18NManager.GetString(I18NStringKey.AreaRelayA4VWSMVD6V, cultureInfo, calculatedVoltageString, breakerSizeStringForPanelFeed, feedType, breakerSizeForPanelFeed, powerPanelConfiguration, this.DimmingModuleCount, this.MaxDimmedHotLoadPerModule);
                     }
                     else
                     {
                         descriptionString = this.i18NManager.GetString(I18NStringKey.PowerPanelModular_AddOnLnN, cultureInfo, calculatedVoltageString, breakerSizeStringForPanelFeed, feedType, breakerSizeForPanelFeed, powerPanelConfiguration, circuitSelector, this.DimmingModuleCount, this.MaxDimmedHotLoadPerModule);
                     } 
                 }
             }
             else
             {
                 // A zero breaker size adds no breaker text, so the CCP templates then show only
                 // the voltages.
                 if(BreakerSize > 0)
                 {
                     calculatedVoltageString += breakerSizeStringForPanelFeed;
                 }
                 
				 descriptionString = this.GetDescriptionForCCPPanel(calculatedVoltageString, feedType, circuitSelector, cultureInfo, isNewLegacyPanel);
             }
            return descriptionString;
        }

        /// <summary>
        /// Lists each nonzero module count in the declaration order of CCPPanelContainedModelType,
        /// then adds the weather station entry. For example, 2 dimming and 1 motor module give "2
        /// &lt;dimming&gt;, 1 &lt;motor&gt;" after the leading separator is stripped. Small panels
        /// and new legacy panels each select their own key.
        /// </summary>
        private string GetDescriptionForCCPPanel(string calculatedVoltageString, string feedType, string circuitSelector, CultureInfo cultureInfo, bool isNewLegacyPanel)
        {
			StringBuilder containedModules = new StringBuilder();
			string descriptionString = string.Empty;
			// Module names come from VisualIdManager, not from i18NManager. Each entry is prefixed
			// with a comma and a space.
			Enum.GetValues(typeof(CCPPanelContainedModelType)).Cast<CCPPanelContainedModelType>()
				.ToList()
				.ForEach(rpm => {
					switch (rpm)
					{
						case CCPPanelContainedModelType.XP:
							if (this.XPModuleCount > 0)
							{
								containedModules.Append(string.Format(", {0} {1}", this.XPModuleCount, VisualIdManager.GetManager().GetString(I18NStringKey.XPModule, cultureInfo)));
							}
							break;
						case CCPPanelContainedModelType.Dimming:
							if (this.DimmingModuleCount > 0)
							{
								containedModules.Append(string.Format(", {0} {1}", this.DimmingModuleCount, VisualIdManager.GetManager().GetString(I18NStringKey.DimmingModule, cultureInfo)));
							}
							break;
						case CCPPanelContainedModelType.Adaptive:
							if (this.AdaptiveModuleCount > 0)
							{
								containedModules.Append(string.Format(", {0} {1}", this.AdaptiveModuleCount, VisualIdManager.GetManager().GetString(I18NStringKey.AdaptiveModule, cultureInfo)));
							}
							break;
						case CCPPanelContainedModelType.ELV:
							if (this.ELVModuleCount > 0)
							{
								containedModules.Append(string.Format(", {0} {1}", this.ELVModuleCount, VisualIdManager.GetManager().GetString(I18NStringKey.ELVModule, cultureInfo)));
							}
							break;
						case CCPPanelContainedModelType.Motor:
							if (this.MotorModuleCount > 0)
							{
								containedModules.Append(string.Format(", {0} {1}", this.MotorModuleCount, VisualIdManager.GetManager().GetString(I18NStringKey.MotorModule, cultureInfo)));
							}
							break;
						case CCPPanelContainedModelType.Fan:
							if (this.FanSpeedModuleCount > 0)
							{
								containedModules.Append(string.Format(", {0} {1}", this.FanSpeedModuleCount, VisualIdManager.GetManager().GetString(I18NStringKey.FanModule, cultureInfo)));
							}
							break;
					}
				});

			// Unlike the module entries, the weather station entry puts the name before the count.
			if(this.TVMModuleCount > 0)
			{
				containedModules.Append(string.Format(", {0} {1}", VisualIdManager.GetManager().GetString(I18NStringKey.WeatherStation, cultureInfo), this.TVMModuleCount));
			}

            // Removes the ", " in front of the first entry. An empty list is left unchanged, and
            // the templates then get an empty module string.
            if (containedModules.Length > 0)
            {
                containedModules.Remove(0, 2);
            }

			if (this.PanelSize == PowerPanelSize.Small)
			{
				if (isNewLegacyPanel)
				{
					descriptionString = this.i18NManager.GetString(I18NStringKey.LegacyAreaRelayCCP, cultureInfo, calculatedVoltageString, feedType, containedModules.ToString());
				}
				else
				{
					descriptionString = this.i18NManager.GetString(I18NStringKey.CCPAreaRelay, cultureInfo, calculatedVoltageString, feedType, circuitSelector, containedModules.ToString());
				}
			}
			else
			{
				if (isNewLegacyPanel)
				{
					descriptionString = this.i18NManager.GetString(I18NStringKey.LegacyPanel, cultureInfo, calculatedVoltageString, feedType, containedModules.ToString());
				}
				else
				{
					descriptionString = this.i18NManager.GetString(I18NStringKey.CCPPanel, cultureInfo, calculatedVoltageString, feedType, circuitSelector, containedModules.ToString());
				}
			}
			return descriptionString;
        }

        /// <summary>
        /// Combines feed size, feed type, circuit selectors, the AIC and SCCR rating text, and
        /// caller-supplied loads text. usedInterfacesOnPanel above 0 adds a rating suffix with a
        /// leading space. New legacy panels drop the circuit selector text.
        /// </summary>
        private string GetDescriptionForGenericPanel(string feedTypeString, string circuitSelectorString, int numberOfCircuitSelectors, string loadsInformationString, uint usedInterfacesOnPanel, CultureInfo cultureInfo, bool isNewLegacyPanel)
        {
			string descriptionString = string.Empty;

            string tvmString = string.Empty;
			// The outer join uses the thread's UI culture, while the pieces are localized with
			// cultureInfo. The feed size is shown through the same "up to N amp breaker" key used
			// for breaker sizes.
			string slotString = string.Format(System.Threading.Thread.CurrentThread.CurrentUICulture, "{0} {1}", this.i18NManager.GetString(I18NStringKey.PowerPanelUpto_NNomHPnlBreaker, cultureInfo, this.FeedSize), BelridorEnum.GetValueString(this.PowerPanelFeed));
			string circuitSelectors = this.i18NManager.GetString(I18NStringKey.GenericPanelNonDIN_CircuitSelectors, cultureInfo, numberOfCircuitSelectors, circuitSelectorString);
			string aicSccRating = this.i18NManager.GetString(I18NStringKey.ALC_SCC_Rating, cultureInfo, this.AICRating, this.SCCR);

			if (usedInterfacesOnPanel > 0)
			{
				tvmString = " " + this.i18NManager.GetString(I18NStringKey.WS_CTA_ALL_Rating, cultureInfo, usedInterfacesOnPanel);
			}

			if (isNewLegacyPanel)
			{
				descriptionString = this.i18NManager.GetString(I18NStringKey.PowerPanelGenericPanelLegacyDescription, cultureInfo, feedTypeString, slotString, aicSccRating, loadsInformationString, tvmString);
			}
			else
			{
				descriptionString = this.i18NManager.GetString(I18NStringKey.PowerPanelGenericPanelDescription, cultureInfo, feedTypeString, slotString, circuitSelectors, aicSccRating, loadsInformationString, tvmString);
			}

            return descriptionString;
		}

		/// <summary>
		/// Computed by PowerPanelCalculator from this solution on every read, so it follows the
		/// current module counts and settings.
		/// </summary>
		public uint MaximumTVMCountForPanel
		{
			get { return PowerPanelCalculator.GetMaxTVMCountForPanel(this); }
		}

        public bool IsCEDevice
        {
            get;
            set;
        }

        /// <summary>
        /// Demo mode applies only when the project is a demo project and its most common voltage is
        /// Multi. It switches voltage choices to the provider's full list and allows NEMA rating
        /// anywhere.
        /// </summary>
        private bool IsAllVoltagesSetForDemoMode
        {
            get
            {
                Project project = Project.Fetch();
                if (project.MostCommonVoltage == VoltageTypes.Multi && project.IsDemoProject)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Computed on first read and then kept, so later changes to SupportedVoltage or
        /// GenericPanelVoltage are not reflected. Model id 3389 pairs GenericPanelVoltage with the
        /// project's most common amperage. Every other model takes the first available pair whose
        /// voltage equals SupportedVoltage.
        /// </summary>
        public VoltageBreakerSizePair PowerPanelModelVoltageBreakerSizePair
        {
            get
            {
                if (!powerPanelModelVoltageBreakerSizePair.HasValue)
                {
                    if (this.ModelInfoId == 3389)
                    {
                        powerPanelModelVoltageBreakerSizePair = new VoltageBreakerSizePair(this.GenericPanelVoltage, Project.Fetch().MostCommonAmperage);
                    }
                    else
                    {
                        // First throws InvalidOperationException when no available pair matches
                        // SupportedVoltage, for example when the project's voltages no longer
                        // include it.
                        powerPanelModelVoltageBreakerSizePair = this.AvailableVoltageBreakerSizePairs.First(voltageAmperage => (int)voltageAmperage.Voltage == this.SupportedVoltage);
                    }
                }
                return powerPanelModelVoltageBreakerSizePair.Value;
            }
        }

        /// <summary>
        /// Identity is PowerPanelInfoId alone. It matches GetHashCode, so solutions with the same
        /// id collapse in sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            PowerPanelModelSolution compareSolution = obj as PowerPanelModelSolution;
            return compareSolution != null && this.PowerPanelInfoId == compareSolution.PowerPanelInfoId;
        }

        public override int GetHashCode()
        {
            return this.PowerPanelInfoId.GetHashCode();
        }

        #endregion Methods

        /// <summary>
        /// Breaker sizes in amps, used only to cast BreakerSize in MaxDimmedHotLoadPerModule. Ten
        /// is declared but has no mapping there.
        /// </summary>
        private enum BreakerSizes
        {
            Fifteen = 15,
            Twenty = 20,
            Thirteen = 13,
            Sixteen = 16,
            Ten = 10
        }
        /// <summary>
        /// Per-module dimmed load values returned by MaxDimmedHotLoadPerModule, one for each mapped
        /// breaker size.
        /// </summary>
        private enum DimmedHotLoad
        {
            FifteenHundred = 1500,
            TwentyHundred = 2000,
            ThirtyHundred = 3000,
            ThrityEightHundredAndFourty = 3840
        }

        #region FieldMembers
        /// <summary>
        /// Each instance gets its reader when it is constructed. Every i18NManager.GetString call
        /// in the description methods goes through it.
        /// </summary>
        private IBelridorI18NReaderInstance i18NManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Cache for AvailableVoltageBreakerSizePairs. It stays null until first read and is
        /// overwritten on every read in demo mode.
        /// </summary>
        private ReadOnlyCollection<VoltageBreakerSizePair> availableVoltageBreakerSizePair;
        /// <summary>
        /// Cache for AvailableVoltagesForGenericPanel, filled once per instance.
        /// </summary>
        private ReadOnlyCollection<VoltageTypes> availableVoltagesForGenericPanel;
        /// <summary>
        /// Cache for AvailableModularPanelTypes. It is a mutable list, and a fresh read-only
        /// wrapper over it is returned on each read.
        /// </summary>
        private List<PanelType> availableModularPanelTypes; 
        /// <summary>
        /// Nullable so that "not computed yet" differs from a computed default pair. It is filled
        /// by PowerPanelModelVoltageBreakerSizePair.
        /// </summary>
        private VoltageBreakerSizePair? powerPanelModelVoltageBreakerSizePair;
        #endregion FieldMembers
    }
}

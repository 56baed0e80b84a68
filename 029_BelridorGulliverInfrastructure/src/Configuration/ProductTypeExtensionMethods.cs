/*
 * Maps each ProductType value to localized labels, an application id, log file extensions and a
 * large set of yes/no feature answers, so callers ask product questions through extension methods
 * instead of switching on the enum themselves. Most answers compare the value against a fixed list
 * of products. Several delegate to shared helpers such as IsQuantumResiOrRadioRa3,
 * IsQuantumOrStandAloneOrMyRoomProduct, IsFloorPlanSupported and IsDesignToolProduct, so editing a
 * helper changes every feature built on it. The two label methods also read
 * GulliverConfiguration.Instance.IsMyRoomProject. Nothing here keeps state, so calls can happen in
 * any order.
 */
#region Namespaces
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
#endregion

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    public static class ProductTypeExtensionMethods
    {
        #region Public Methods

        /// <summary>
        /// The product type's member name (the form 007's analytics properties report).
        /// </summary>
        public static string GetName(this ProductType productType)
        {
            return Enum.GetName(productType);
        }

        /// <summary>
        /// Picks the localized project label by product. RadioRA2 and QuantumResi share one branch
        /// whose text also depends on the global IsMyRoomProject flag. Gulliver, EnterpriseVue,
        /// ViveVue and any other unlisted value fall to the default branch and get the StandaloneQS
        /// name.
        /// </summary>
        public static string GetProjectMessage(this ProductType productType)
        {
            switch (productType)
            {
                case ProductType.StandaloneQS:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.StandaloneQSName);
                case ProductType.Quantum:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.QuantumReviewProgrammingsTitle);
                case ProductType.RadioRA2:
                case ProductType.QuantumResi:
                    // With IsMyRoomProject true, a RadioRA2 or QuantumResi project shows the
                    // MyRoom project name, the same text the MyRoom case returns. With the flag
                    // false it shows the QuantumResiEDITText string.
                    return (GulliverConfiguration.Instance.IsMyRoomProject) ? VisualIdManager.GetManager().GetString(I18NStringKey.MyRoomProjectName) : VisualIdManager.GetManager().GetString(I18NStringKey.QuantumResiEDITText);
                case ProductType.MyRoom:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.MyRoomProjectName);
                default:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.StandaloneQSName);
            }
        }

        /// <summary>
        /// Gets the name mentioned in the tool box, like it is project building tool or mobilizer 2.
        /// </summary>
        /// <param name="productType">The product type.</param>
        /// <returns>Returns the toolBox name.</returns>
        public static string GetToolboxName(this ProductType productType)
        {
            // Each label is looked up through VisualIdManager.GetManager().GetString with a fixed
            // key. Only the last branch reads configuration.
            switch (productType)
            {
                case ProductType.StandaloneQS:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.ChildProductST2);
                case ProductType.Quantum:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.ChildProductPB);
                case ProductType.MyRoom:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.ChildProductMR);
                case ProductType.RadioRA2:
                case ProductType.QuantumResi:
                default:
                    // RadioRA2, QuantumResi and every unlisted value end up here. For example,
                    // Gulliver yields ChildProductHW unless IsMyRoomProject is set, in which case
                    // it yields ChildProductMR, as MyRoom does.
                    return (GulliverConfiguration.Instance.IsMyRoomProject) ? VisualIdManager.GetManager().GetString(I18NStringKey.ChildProductMR) : VisualIdManager.GetManager().GetString(I18NStringKey.ChildProductHW);
            }
        }

        ///<summary>
        /// Gets the application ID to be displayed for the product.
        /// </summary>
        /// <param name="productType">The product type.</param>
        /// <returns>Returns the application ID.</returns>
        public static GulliverApplicationId GetCurrentApplicationID(this ProductType productType)
        {
            // Quantum maps to MergedQuantum rather than to an id of its own name. RadioRA2,
            // QuantumResi and any unlisted value, such as Gulliver, all map to QuantumResi.
            switch (productType)
            {
                case ProductType.StandaloneQS:
                    return GulliverApplicationId.StandaloneQS;
                case ProductType.Quantum:
                    return GulliverApplicationId.MergedQuantum;
                case ProductType.MyRoom:
                    return GulliverApplicationId.MyRoom;
                case ProductType.RadioRA2:
                case ProductType.QuantumResi:
                default:
                    return GulliverApplicationId.QuantumResi;
            }
        }

        /// <summary>
        /// Determines whether the specified product type is processor system based hierarchy.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>True if the specified product type is processor system based hierarchy; else false.</returns>
        public static bool IsProcessorSystemBasedHierarchy(this ProductType productType)
        {
            // True for exactly QuantumResi and RadioRA2. This is the same set
            // IsQuantumResiOrRadioRa3 tests, but it is written out here, so editing one does not
            // change the other.
            return (productType == ProductType.QuantumResi) || (productType == ProductType.RadioRA2);
        }

        /// <summary>
        /// Determines whether the specified product type is quantum or homeworks.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsQuantumOrHomeworks(this ProductType productType)
        {
            // Pairs QuantumResi with Quantum, not with RadioRA2, so this set differs from the
            // processor-hierarchy one above.
            return productType == ProductType.QuantumResi || productType == ProductType.Quantum;
        }

        /// <summary>
        /// Determines whether [is security mode sequence used] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsSecurityModeSequenceUsed(this ProductType productType)
        {
            // Only QuantumResi answers true. RadioRA2, which shares most QuantumResi features
            // elsewhere, answers false here.
            return productType == ProductType.QuantumResi;
        }

        /// <summary>
        /// Helps determine whether or not IntegrationID needs to be shown to the user.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>True if IntegrationID needs to be shown to the user; False otherwise.</returns>
        public static bool IsIntegrationIdShownInReport(this ProductType productType)
        {
            // Only Quantum shows the integration ID in reports. MyRoom and Gulliver do not.
            return productType == ProductType.Quantum;
        }

        /// <summary>
        /// Gets the maximum number of channels allowed per DMX for the specified product type.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <param name="is512LoadFeatureEnabledOnDMX">Indicates whether the 512 Load feature is enabled on the DMX.</param>
        /// <returns>512 if the product type is not a design tool product or the feature is enabled; else 32.</returns>
        public static uint GetNumberOfMaximumChannelsAllowedPerDMX(this ProductType productType,
            bool is512LoadFeatureEnabledOnDMX)
        {
            // The ?: operator binds loosest, so the condition is (!IsDesignToolProduct || flag).
            // Gulliver is not a design tool product and gets 512 whatever the flag. Quantum with
            // the flag false gets 32, and with it true gets 512.
            return !IsDesignToolProduct(productType) || is512LoadFeatureEnabledOnDMX ? (uint)512 : (uint)32;
        }

        /// <summary>
        /// Determines whether for the specified product type, project extraction is allowed.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsProjectExtractionSupported(this ProductType productType)
        {
            // Five products allow extraction. StandaloneQS, EnterpriseVue and ViveVue do not.
            return productType == ProductType.RadioRA2 || productType == ProductType.QuantumResi ||
                productType == ProductType.Gulliver || productType == ProductType.MyRoom ||
                productType == ProductType.Quantum;
        }

        /// <summary>
        /// Determines whether the specified product type contains the pricing schema feature to get the device list from the product catalog.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>True if product type contains catalog pricing feature; else false.</returns>
        public static bool IsCatalogPricingSchemaSupported(this ProductType productType)
        {
            // Catalog pricing covers RadioRA2, StandaloneQS and QuantumResi. Quantum and MyRoom
            // are excluded.
            return productType == ProductType.RadioRA2 || productType == ProductType.StandaloneQS || productType == ProductType.QuantumResi;
        }

        /// <summary>
        /// Determines whether the Palladium Thermostat feature contained in the specified product type.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>True if product type contains the feature; else false.</returns>
        public static bool IsPalladiumThermostatFeatureSupported(this ProductType productType)
        {
            // True for QuantumResi and RadioRA2 through the shared helper.
            return IsQuantumResiOrRadioRa3(productType);
        }

        /// <summary>
        /// Determines whether the Vingcard Feature is enabled for the specified product types.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsVingCardFeatureSupported(this ProductType productType)
        {
            // Same two products as the thermostat feature, through the same helper.
            return IsQuantumResiOrRadioRa3(productType);
        }

        /// <summary>
        /// Determines whether the Third Party Device feature is contained in the specified product type.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsThirdPartyDeviceSupported(this ProductType productType)
        {
            // Lists the same five products as IsDesignToolProduct, but as its own condition rather
            // than a call, so the two sets can diverge if either is edited.
            if (productType == ProductType.StandaloneQS || productType == ProductType.RadioRA2 ||
                productType == ProductType.QuantumResi || productType == ProductType.Quantum ||
                productType == ProductType.MyRoom)
                return true;

            // Reached for Gulliver, EnterpriseVue, ViveVue and any other unlisted value.
            return false;
        }

        /// <summary>
        /// Determines whether the Daylighting is supported.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsDaylightingSupported(this ProductType productType)
        {
            // Resolves to Quantum, StandaloneQS and MyRoom through
            // IsQuantumOrStandAloneOrMyRoomProduct.
            return IsQuantumOrStandAloneOrMyRoomProduct(productType);
        }

        /// <summary>
        /// Determines whether the HVAC Power Audit Rule is supported.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsHVACPowerAuditRuleSupported(this ProductType productType)
        {
            // Quantum and MyRoom only. StandaloneQS, which supports daylighting, is left out here.
            return productType == ProductType.Quantum || productType == ProductType.MyRoom;
        }

        /// <summary>
        /// Determines whether MDU Processors are supported for the specified product type.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>Returns whether drag and drop Processors is supported for MDU.</returns>
        public static bool IsMDUProcessorSupported(this ProductType productType)
        {
            // Drag-and-drop MDU processors follow the QuantumResi/RadioRA2 helper.
            return IsQuantumResiOrRadioRa3(productType);
        }

        /// <summary>
        /// Determines whether the specified product type uses round robin approach for third party device assignment.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool FollowsRoundRobinApproachForThirdPartyDeviceAssignment(this ProductType productType)
        {
            // Round-robin third-party assignment uses the same QuantumResi/RadioRA2 helper as the
            // MDU check.
            return IsQuantumResiOrRadioRa3(productType);
        }

        /// <summary>
        /// Determines whether the specified product type is Designer tool or not.
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static bool IsDesignToolProduct(this ProductType productType)
        {
            // This set drives the 32-channel DMX cap in GetNumberOfMaximumChannelsAllowedPerDMX.
            // Adding a product here lowers its default limit from 512 to 32.
            if (productType == ProductType.QuantumResi || productType == ProductType.StandaloneQS ||
                productType == ProductType.MyRoom || productType == ProductType.Quantum ||
                productType == ProductType.RadioRA2)
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether the specified product type is radio ra product.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        public static bool IsRadioRaProduct(this ProductType productType)
        {
            // Returns false for every input and never reads the argument.
            return false;
        }

        /// <summary>
        /// Determines whether the specified product type is radio ra3 product.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>
        /// Returns <c>true</c> if the specified product type is radio ra3 product; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsRadioRa3Product(this ProductType productType)
        {
            // Compares against ProductType.RadioRA2 only. IsOblaniaLoadSupported is the negation of
            // this check.
            return productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether the specified product type is Quantum RESI.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>
        /// Returns <c>true</c> if the specified product type is quantum resi; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsQuantumResiProduct(this ProductType productType)
        {
            // Compares against QuantumResi only. IsFixturesVisibleOnCanvas uses it to add
            // QuantumResi to its set.
            return productType == ProductType.QuantumResi;
        }

        /// <summary>
        /// Determines whether QSG/ECO DALI feature is supported or not for the specified product type.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        public static bool IsQSGEcoDaliFeatureSupported(this ProductType productType)
        {
            // QSG/ECO DALI follows the QuantumResi/RadioRA2 helper.
            return IsQuantumResiOrRadioRa3(productType);
        }

        /// <summary>
        /// Determines whether [is 512 loads on DMX feature supported] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool Is512LoadsOnDMXFeatureSupported(this ProductType productType)
        {
            // Only products answering true here can have the 512-load flag that
            // GetNumberOfMaximumChannelsAllowedPerDMX accepts. The two methods are not linked in
            // code, though.
            return IsQuantumResiOrRadioRa3(productType);
        }

        /// <summary>
        /// Determines whether [is 4-button pico feature supported] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>True if [is 4-button pico feature supported] [the specified product type]; otherwise, false.</returns>
        public static bool Is4ButtonPicoFeatureSupported(this ProductType productType)
        {
            // Same two products as the helper, but written inline.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Supports the GUID reset on deactivating all devices.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool SupportsGuidResetOnDeactivatingAllDevices(this ProductType productType)
        {
            // A constant false for every product.
            return false;
        }

        /// <summary>
        /// Root area is supported only for Quantum, MyRoom, QuantumResi and RadioRA3 products.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>Indicates whether Root area is supported for product selected.</returns>
        public static bool IsRootAreaProgrammingSupported(this ProductType productType)
        {
            // Four products. StandaloneQS, Gulliver, EnterpriseVue and ViveVue are excluded.
            return productType == ProductType.Quantum || productType == ProductType.MyRoom || productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether for the specified product type, processor can be auto-assigned or not.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool CanAutoAssignProcessor(this ProductType productType)
        {
            // Same four products as root-area programming, tested independently.
            return productType == ProductType.QuantumResi || productType == ProductType.Quantum || productType == ProductType.MyRoom || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether for the specified product type, should an area be created by default or not.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool ShouldCreateAnAreaByDefault(this ProductType productType)
        {
            // Only Quantum and MyRoom create a default area.
            return productType == ProductType.Quantum || productType == ProductType.MyRoom;
        }

        /// <summary>
        /// Returns true for Quantum, MyRoom, ST2.0, EnterpriseVUE and ViveVUE.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsQAdminSupported(this ProductType productType)
        {
            // Includes Gulliver, EnterpriseVue and ViveVue and excludes StandaloneQS, QuantumResi
            // and RadioRA2.
            return productType == ProductType.Quantum || productType == ProductType.MyRoom ||
                productType == ProductType.Gulliver || productType == ProductType.EnterpriseVue ||
                productType == ProductType.ViveVue;
        }

        /// <summary>
        /// For quantum product
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static bool IsQuantumProduct(this ProductType productType)
        {
            // Single comparison with Quantum.
            return productType == ProductType.Quantum;
        }

        /// <summary>
        /// For quantum and MyRoom product.
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static bool IsQuantumOrMyRoomProduct(this ProductType productType)
        {
            // MyRoom or Quantum, in either order.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum;
        }

        /// <summary>
        /// True for MyRoom, Quantum and RadioRA2. QuantumResi and StandaloneQS are excluded.
        /// </summary>
        public static bool IsQuantumOrMyRoomProductOrRadioRa3(this ProductType productType)
        {
            return productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// True for MyRoom, Quantum and QuantumResi. This is the same set IsQuantumOrMyRoomOrHWQS
        /// tests in a separate body.
        /// </summary>
        public static bool IsQuantumOrMyRoomProductOrHWQS(this ProductType productType)
        {
            return productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.QuantumResi;
        }

        /// <summary>
        /// For Quantum RESI and RA3 product.
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static bool IsQuantumResiOrRadioRa3(this ProductType productType)
        {
            // Central helper. Several feature checks in this class call it, and
            // IsButtonGroupTemplateSupportedForProduct negates it, so adding a product here
            // switches all of them together.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether the specified product type supports N L O.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>
        /// 	<c>true</c> if the specified product type supports N L O; otherwise, <c>false</c>.
        /// </returns>
        public static bool SupportsNLO(this ProductType productType)
        {
            // All five design-tool products. IsNLOProgrammingSupported, in contrast, excludes
            // MyRoom and StandaloneQS.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum ||
                productType == ProductType.QuantumResi || productType == ProductType.RadioRA2 ||
                productType == ProductType.StandaloneQS;
        }

        /// <summary>
        /// Determines whether the specified product type supports un affected scene.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>
        ///     <c>true</c> if the specified product type supports un affected scene; otherwise, <c>false</c>.
        /// </returns>
        public static bool UnaffectedSceneSupportedForOccupancy(this ProductType productType)
        {
            // A negated test: true for every value except QuantumResi and RadioRA2, including
            // Gulliver, EnterpriseVue and ViveVue.
            return productType != ProductType.QuantumResi && productType != ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether variable scope is supported for the specified product type.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsVariableScopeSupported(this ProductType productType)
        {
            // Variable scope is limited to MyRoom and Quantum.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum;
        }

        /// <summary>
        /// Determines whether the specified product type is Quantum or MyRoom or Gulliver.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsQuantumOrGulliverProduct(this ProductType productType)
        {
            // Quantum, MyRoom and Gulliver. The same three products appear in
            // IsOfTypeIAreaTimeClockEventWrapper and CanHideTimeClockProgramming.
            return productType == ProductType.Quantum || productType == ProductType.MyRoom || productType == ProductType.Gulliver;
        }

        /// <summary>
        /// Determines whether the specified product type applies Quantum S-Link Rules or not.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool ApplyQSLinkRules(this ProductType productType)
        {
            // Same three products as IsQuantumOrStandAloneOrMyRoomProduct, written inline.
            return productType == ProductType.Quantum || productType == ProductType.StandaloneQS || productType == ProductType.MyRoom;
        }

        /// <summary>
        /// Determines whether the specified product type is syncing with my projects.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        public static bool IsSyncWithMyProjectsSupported(this ProductType productType)
        {
            // Syncing is limited to QuantumResi and RadioRA2.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether the specified product type supports the programming with TTaps for the timeclock.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsTTapSupported(this ProductType productType)
        {
            // Four products. RadioRA2 is excluded even though it supports floor plans.
            return productType == ProductType.StandaloneQS || productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.QuantumResi;
        }

        /// <summary>
        /// Determines whether the specified product type supports the floor plan feature.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsFloorPlanSupported(this ProductType productType)
        {
            // A switch form of the five design-tool products. IsDeviceTemplateSupported delegates
            // here, so both answers move together.
            switch (productType)
            {
                case ProductType.StandaloneQS:
                case ProductType.MyRoom:
                case ProductType.Quantum:
                case ProductType.QuantumResi:
                case ProductType.RadioRA2: return true;
                // Gulliver, EnterpriseVue, ViveVue and any other value reach this branch.
                default: return false;
            }
        }

        /// <summary>
        /// Determines whether the specified product type supports the POE validation.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsPOEWarningsSupported(this ProductType productType)
        {
            // POE warnings apply to StandaloneQS, MyRoom and Quantum.
            return productType == ProductType.StandaloneQS || productType == ProductType.MyRoom || productType == ProductType.Quantum;
        }

        /// <summary>
        /// Determines whether the specified product type is supports device template.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        public static bool IsDeviceTemplateSupported(this ProductType productType)
        {
            // Mirrors the floor plan check exactly. Changing the floor plan set changes device
            // template support as well.
            return IsFloorPlanSupported(productType);
        }

        /// <summary>
        /// Must update occupancy programming for device template also if it is being used.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool SupportsOccupancyProgrammingUpdate(this ProductType productType)
        {
            // A constant false for every product.
            return false;
        }

        /// <summary>
        /// Determines whether the specified product type supports Hyperion.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsHyperionSupported(this ProductType productType)
        {
            // Gulliver, MyRoom and Quantum. StandaloneQS is not included.
            return productType == ProductType.Gulliver || productType == ProductType.MyRoom || productType == ProductType.Quantum;
        }

        /// <summary>
        /// True for QuantumResi and RadioRA2 only.
        /// </summary>
        public static bool IsFaceplateSystemSupportedFromColorGroup(this ProductType productType)
        {
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Products that support Glass Faceplates.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool SupportGlassFaceplate(this ProductType productType)
        {
            // A negated test: true for QuantumResi, RadioRA2, Gulliver, EnterpriseVue, ViveVue and
            // any other value not excluded here.
            return productType != ProductType.Quantum && productType != ProductType.StandaloneQS && productType != ProductType.MyRoom;
        }

        /// <summary>
        /// Determines whether the specified product type supports designer faceplate for receptacles.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool SupportDesignerFaceplateForReceptacles(this ProductType productType)
        {
            // Excludes only StandaloneQS and Quantum, so MyRoom answers true here although it is
            // excluded from glass faceplates.
            return productType != ProductType.StandaloneQS && productType != ProductType.Quantum;
        }

        /// <summary>
        /// Specifies if any product should not refresh the load type property.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool LoadTypePropertyNeedsRefresh(this ProductType productType)
        {
            // A constant false for every product.
            return false;
        }

        /// <summary>
        /// Determines whether [can set default parameters for commands] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        public static bool CanSetDefaultParametersForDimmedAndSwitchForSecurityFlash(this ProductType productType)
        {
            // Only RadioRA2. QuantumResi, which gets the command-type list below, is excluded
            // here.
            return productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether [can add command type list for command] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        public static bool CanAddCommandTypeListForDimmerSecurityFlashOptions(this ProductType productType)
        {
            // RadioRA2 and QuantumResi. This is wider than the default-parameter check above.
            return productType == ProductType.RadioRA2 || productType == ProductType.QuantumResi;
        }

        /// <summary>
        /// Determines whether [can Get Level From Command Parameters For flash command] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>True or False</returns>
        public static bool GetLevelFromAssignmentCommandParametersForFlashCommand(this ProductType productType)
        {
            // Four products. StandaloneQS, Gulliver, EnterpriseVue and ViveVue answer false.
            return productType == ProductType.QuantumResi || productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Specifies whether a product can support more than default time clock modes.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool CanSupportNonDefaultTimeclockModes(this ProductType productType)
        {
            // A constant false for every product.
            return false;
        }

        /// <summary>
        /// Determines whether the specified product type supports unaffected level option on security input.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool CanAllowProgrammingWithUnaffectedLevelOptionOnSecurityInput(this ProductType productType)
        {
            // Only RadioRA2 allows the unaffected level option on security input.
            return productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether Circuit Selector Button is supported for the specified product type.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsCircuitSelectorSupported(this ProductType productType)
        {
            // Circuit selector buttons are limited to QuantumResi and RadioRA2.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether bacnet is supported for the specified product type.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsBACNetSupported(this ProductType productType)
        {
            // BACnet is limited to MyRoom and Quantum.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum;
        }

        /// <summary>
        /// Specifies if the product type uses Preference for Currency symbol.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool UsesPreferenceForCurrency(this ProductType productType)
        {
            // Only MyRoom takes the currency symbol from preferences.
            return productType == ProductType.MyRoom;
        }

        /// <summary>
        /// Determines whether the product is of type IAreaTimeClockEventWrapper.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsOfTypeIAreaTimeClockEventWrapper(this ProductType productType)
        {
            // MyRoom, Quantum and Gulliver, the same set as IsQuantumOrGulliverProduct.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.Gulliver;
        }

        /// <summary>
        /// Determines whether a product hides the timeclock programming or not.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool CanHideTimeClockProgramming(this ProductType productType)
        {
            // Same three products as the wrapper check above, tested separately.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.Gulliver;
        }

        /// <summary>
        /// Supports the Quantum licenses and softwares.
        /// QA , QL and QS
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool SupportQuantumLicensesAndSoftwares(this ProductType productType)
        {
            // Includes EnterpriseVue and ViveVue and excludes Gulliver, QuantumResi and RadioRA2.
            return productType == ProductType.MyRoom || productType == ProductType.StandaloneQS ||
                productType == ProductType.Quantum || productType == ProductType.EnterpriseVue ||
                productType == ProductType.ViveVue;
        }

        /// <summary>
        /// Determines whether [Area] functions are supported or not.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsAreaFunctionsSupported(this ProductType productType)
        {
            // MyRoom, Quantum and StandaloneQS. IsFunctionsTabSupported repeats this set.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum ||
                productType == ProductType.StandaloneQS;
        }

        /// <summary>
        /// Determines whether [is connect bridge supported].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        public static bool IsConnectBridgeSupported(this ProductType productType)
        {
            // Connect bridge support is limited to QuantumResi and RadioRA2.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether Functions tab is supported.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsFunctionsTabSupported(this ProductType productType)
        {
            // Same set as IsAreaFunctionsSupported, kept as its own condition.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum ||
                productType == ProductType.StandaloneQS;
        }

        /// <summary>
        /// Determines whether [is wired wireless sensor supported].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsWiredInputSensorSupported(this ProductType productType)
        {
            // A negated test: false only for RadioRA2, true for every other value.
            return productType != ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether [is default programming on buttons supported].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsDefaultProgrammingOnButtonsSupported(this ProductType productType)
        {
            // The four processor-based design products. StandaloneQS is excluded.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum ||
                productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// A constant false for every product.
        /// </summary>
        public static bool IsDefaultTelnetLoginSupported(this ProductType productType)
        {
            return false;
        }

        public static bool IsTelnetLoginSupported(this ProductType productType)
        {
            // Same four products as default button programming.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum ||
                productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether [Quantum] or [MyRoom] [product] [type] is [supported] [as] [template] [type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsTemplateProgrammingSupportedForProduct(this ProductType productType)
        {
            // Template programming is limited to MyRoom and Quantum.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum;
        }

        /// <summary>
        /// Determines whether [is quantum or stand alone or my room product] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsQuantumOrStandAloneOrMyRoomProduct(this ProductType productType)
        {
            // Shared helper used by IsDaylightingSupported, IsReceptacleDeviceWithLoadSupported
            // and IsFixturesVisibleOnCanvas.
            return productType == ProductType.Quantum || productType == ProductType.StandaloneQS ||
                productType == ProductType.MyRoom;
        }

        /// <summary>
        /// Does the specified product support canvas advance features.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>Returns true if product type is Quantum or StandAloneQS or MyRoom</returns>
        public static bool DoesSupportCanvasAdvanceFeatures(this ProductType productType)
        {
            // Same three products as the helper above, written inline rather than delegated.
            return productType == ProductType.Quantum ||
                productType == ProductType.StandaloneQS ||
                productType == ProductType.MyRoom;
        }
        /// <summary>
        /// Extends the three-product set with RadioRA2. QuantumResi stays excluded.
        /// </summary>
        public static bool IsQuantumOrStandAloneOrMyRoomProductOrRadioRa3(this ProductType productType)
        {
            return productType == ProductType.Quantum || productType == ProductType.StandaloneQS || productType == ProductType.MyRoom || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether [is quantum or stand alone] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsQuantumOrStandAloneQS(this ProductType productType)
        {
            // Shared by IsAreaMultiplierSupported.
            return productType == ProductType.Quantum || productType == ProductType.StandaloneQS;
        }

        /// <summary>
        /// Determines whether [is stand alone product] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsStandAloneProduct(this ProductType productType)
        {
            // Single comparison with StandaloneQS. The shade drawing and shade template checks
            // delegate here.
            return productType == ProductType.StandaloneQS;
        }

        /// <summary>
        /// Determines whether [supports excel style zone naming][the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool SupportsExcelStyleZoneNaming(this ProductType productType)
        {
            // MyRoom, StandaloneQS and Quantum.
            return productType == ProductType.MyRoom || productType == ProductType.StandaloneQS || productType == ProductType.Quantum;
        }

        /// <summary>
        /// Determines whether QT/TTAG or Group Headers are required in BOM.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsQTTTAGorGroupHeadersRequiredInBOM(this ProductType productType)
        {
            // Same three products as Excel-style zone naming, tested separately.
            return productType == ProductType.MyRoom || productType == ProductType.StandaloneQS || productType == ProductType.Quantum;
        }

        /// <summary>
        /// True for QuantumResi and RadioRA2. MyRoom itself answers false.
        /// </summary>
        public static bool IsMyRoomAvailable(this ProductType productType)
        {
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Four products. StandaloneQS, Gulliver, EnterpriseVue and ViveVue are excluded.
        /// </summary>
        public static bool IsGracePeriodSupported(this ProductType productType)
        {
            return productType == ProductType.MyRoom || productType == ProductType.QuantumResi || productType == ProductType.Quantum || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether hospitality validations can be fired by considering the feature preference.
        /// For ex. In MyRoom, multiple room feature must be set before firing hospitality validations.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        public static bool ConsiderHospitalityFeaturePreference(this ProductType productType)
        {
            // Only QuantumResi and RadioRA2 consult the hospitality preference before validating.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }


        /// <summary>
        /// Determines whether [is monitoring supported on object] [the specified productType].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is monitoring supported on object] [the specified productType]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMonitoringSupportedOnObject(this ProductType productType, ObjectType objectType)
        {
            // The answer depends on both arguments. For example, RadioRA2 with Zone hits the first
            // list and returns true. QuantumResi with ShadeGroup returns false because the second
            // list leaves QuantumResi out. StandaloneQS returns false for every object type.
            switch (objectType)
            {
                case ObjectType.Area:
                case ObjectType.ControlStationDevice:
                case ObjectType.Zone:
                    return productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.Gulliver || productType == ProductType.RadioRA2 || productType == ProductType.QuantumResi;
                case ObjectType.EnclosureDevice:
                case ObjectType.Sequence:
                case ObjectType.ShadeGroup:
                    return productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.Gulliver || productType == ProductType.RadioRA2;
                case ObjectType.TimeClock:
                    return productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.Gulliver || productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
                // Any object type not listed is unmonitored for every product.
                default:
                    return false;
            }

        }

        /// <summary>
        /// Determines whether [is integration port area association supported] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsIntegrationPortAreaAssociationSupported(this ProductType productType)
        {
            // MyRoom, Quantum, Gulliver and RadioRA2. QuantumResi is excluded.
            return productType == ProductType.MyRoom || productType == ProductType.Quantum || productType == ProductType.Gulliver || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether is input tab available for high voltage controler enclosure.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsInputTabAvailableForHighVoltageControlerEnclosure(this ProductType productType)
        {
            // A negated test: false only for MyRoom and Quantum.
            return productType != ProductType.MyRoom && productType != ProductType.Quantum;
        }

        /// <summary>
        /// Determines whether [is integration supported].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsIntegrationSupported(this ProductType productType)
        {
            // A negated test: Quantum, MyRoom, Gulliver, EnterpriseVue, ViveVue and any other
            // value answer true.
            return productType != ProductType.StandaloneQS && productType != ProductType.QuantumResi && productType != ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether [is DHCP disabled by default].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsDHCPDisabledByDefault(this ProductType productType)
        {
            // Only MyRoom defaults to DHCP off.
            return productType == ProductType.MyRoom;
        }

        /// <summary>
        /// Determines whether the product supports rollback feature or not.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsRollbackFeatureSupported(this ProductType productType)
        {
            // Rollback is limited to QuantumResi and RadioRA2.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether non standard engraving is supported.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsNonStandardEngravingSupported(this ProductType productType)
        {
            // A negated test: false only for RadioRA2 and QuantumResi.
            return productType != ProductType.RadioRA2 && productType != ProductType.QuantumResi;
        }

        /// <summary>
        /// DPM DALI Toggle feature is supported for only RadioRA3 and QSG (now).
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsDPMDaliToggleFeatureSupported(this ProductType productType)
        {
            // True for QuantumResi and RadioRA2.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Determines whether use of a zone tied to another area on QSG is supported.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsZoneOfDifferentAreaOnQSGSupported(this ProductType productType)
        {
            // Same negated pair as non-standard engraving: everything but RadioRA2 and
            // QuantumResi.
            return productType != ProductType.RadioRA2 && productType != ProductType.QuantumResi;
        }

        /// <summary>
        /// Description on LogAttribute
        /// </summary>
        /// <param name="productType">type of Product</param>
        /// <returns>extension Name</returns>
        public static string GetLogFileExtensionName(this ProductType productType)
        {
            // Uses reflection to find the enum member named by ToString and read its
            // LogFileExtensionAttribute, with the first attribute winning. The value must be a
            // named member, because GetField on a name that does not exist returns null.
            object[] attributes = productType.GetType().GetField(productType.ToString()).GetCustomAttributes(typeof(LogFileExtensionAttribute), false);
            if (attributes != null && attributes.Length != 0)
                return ((LogFileExtensionAttribute)attributes[0]).LogFileExtensionString;
            // Fallback used when the member carries no LogFileExtensionAttribute.
            return ".ehwsf";
        }

        /// <summary>
        /// Gets the name of the customer log file extension.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>The log file extension of the product type, otherwise ".hwsf"</returns>
        public static string GetCustomerLogFileExtensionName(this ProductType productType)
        {
            // Same attribute lookup as GetLogFileExtensionName, so the two methods agree whenever
            // the attribute is present.
            object[] attributes = productType.GetType().GetField(productType.ToString()).GetCustomAttributes(typeof(LogFileExtensionAttribute), false);
            if (attributes != null && attributes.Length != 0)
                return ((LogFileExtensionAttribute)attributes[0]).LogFileExtensionString;
            // Differs from GetLogFileExtensionName only in this fallback extension.
            return ".hwsf";
        }

        /// <summary>
        /// Determines whether this instance [can support auto expiration] the specified product type.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>true if [can support auto expiration] [the specified product type]; otherwise, false.</returns>
        public static bool SupportsAutoExpiration(this ProductType productType)
        {
            // Only StandaloneQS auto-expires.
            return productType == ProductType.StandaloneQS;
        }

        /// <summary>
        /// Support Double Taps
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static bool IsDoubleTapSupported(this ProductType productType)
        {
            // A negated test: true for StandaloneQS, Gulliver, EnterpriseVue, ViveVue and any
            // other value.
            return productType != ProductType.Quantum && productType != ProductType.QuantumResi && productType != ProductType.MyRoom && productType != ProductType.RadioRA2;
        }

        /// <summary>
        /// True for Quantum, QuantumResi, MyRoom and RadioRA2.
        /// </summary>
        public static bool IsQuantumOrMyRoomOrHWQSOrRadioRa3(this ProductType productType)
        {
            return productType == ProductType.Quantum || productType == ProductType.QuantumResi || productType == ProductType.MyRoom || productType == ProductType.RadioRA2;
        }
        /// <summary>
        /// True for Quantum, QuantumResi and RadioRA2. Group programming, raise/lower shade and NLO
        /// programming all delegate here.
        /// </summary>
        public static bool IsQuantumOrHWQSOrRadioRa3(this ProductType productType)
        {
            return productType == ProductType.Quantum || productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }
        /// <summary>
        /// Quantum, QuantumResi and MyRoom, the same set as IsQuantumOrMyRoomProductOrHWQS.
        /// </summary>
        public static bool IsQuantumOrMyRoomOrHWQS(this ProductType productType)
        {
            return productType == ProductType.Quantum || productType == ProductType.QuantumResi || productType == ProductType.MyRoom;
        }

        /// <summary>
        /// Area save applies to Quantum, MyRoom and StandaloneQS.
        /// </summary>
        public static bool IsAreaSaveSupported(this ProductType productType)
        {
            return productType == ProductType.Quantum || productType == ProductType.MyRoom || productType == ProductType.StandaloneQS;
        }

        /// <summary>
        /// Determines whether [is auto assignment of HVAC controller supported] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsAutoAssignmentOfHVACControllerSupported(this ProductType productType)
        {
            // A constant false for every product.
            return false;
        }

        /// <summary>
        /// Determines whether [is area multiplier supported] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsAreaMultiplierSupported(this ProductType productType)
        {
            // Resolves to Quantum and StandaloneQS through the helper.
            return IsQuantumOrStandAloneQS(productType);
        }

        /// <summary>
        /// Determines whether [is multiple application instance supported] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>
        /// 	<c>true</c> if [is multiple application instance supported] [the specified product type]; otherwise, <c>false</c>.
        /// </returns>
        public static bool SupportsMutipleInstance(this ProductType productType)
        {
            // Only StandaloneQS allows multiple application instances.
            return productType == ProductType.StandaloneQS;
        }

        /// <summary>
        /// Determines whether a product supports HVAC Zone and Area association or not.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsHVACZoneAreaAssociationSupportedWithRootArea(this ProductType productType)
        {
            // Limited to QuantumResi and RadioRA2.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Resolves to StandaloneQS only.
        /// </summary>
        public static bool IsShadeDrawingModeSupported(this ProductType productType)
        {
            return IsStandAloneProduct(productType);
        }

        /// <summary>
        /// Same single product as the shade drawing mode.
        /// </summary>
        public static bool IsShadeTemplateSupported(this ProductType productType)
        {
            return IsStandAloneProduct(productType);
        }

        /// <summary>
        /// Determines whether the specified product type is receptacle device with load supported.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>
        ///     <c>true</c> if the specified product type is receptacle device with load supported; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsReceptacleDeviceWithLoadSupported(this ProductType productType)
        {
            // Resolves to Quantum, StandaloneQS and MyRoom.
            return IsQuantumOrStandAloneOrMyRoomProduct(productType);
        }

        /// <summary>
        /// Determines whether a product supports only contact information of installer or also requires a secondary contact information.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns></returns>
        public static bool IsPrimaryInstallerContactInfoRequired(this ProductType productType)
        {
            // Limited to QuantumResi and RadioRA2.
            return productType == ProductType.QuantumResi || productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Does the specified product support global preference.
        /// </summary>
        /// <param name="producType">Type of the produc.</param>
        /// <returns>True</returns>
        public static bool DoesSupportGlobalPreference(this ProductType producType)
        {
            // Returns true for every product and never reads the argument.
            return true;
        }

        /// <summary>
        /// Only Quantum.
        /// </summary>
        public static bool SupportsAthenaMigration(this ProductType productType)
        {
            return productType == ProductType.Quantum;
        }

        /// <summary>
        /// Determines whether a product supports As-Built project loading or not.
        /// </summary>
        /// <param name="productType"></param>
        public static bool SupportAsBuiltProject(this ProductType productType)
        {
            // Only StandaloneQS loads as-built projects.
            return productType == ProductType.StandaloneQS;
        }

        /// <summary>
        /// Determines whether [is processor auto firmware upgrade enabled by default] [the specified product type].
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        public static bool IsProcessorAutoFirmwareUpgradeEnabledByDefault(this ProductType productType)
        {
            // The default-on answer always equals the supported answer, so every product that
            // supports auto upgrade gets it enabled by default.
            return productType.SupportsAutoFirmwareUpgrade();
        }

        /// <summary>
        /// Determines whether the specified product type supports auto firmware upgrade.
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static bool SupportsAutoFirmwareUpgrade(this ProductType productType)
        {
            // A negated test: everything except StandaloneQS supports it, including Gulliver,
            // EnterpriseVue and ViveVue.
            return productType != ProductType.StandaloneQS;
        }

        /// <summary>
        /// Only RadioRA2 starts with the grace period on, although four products support it.
        /// </summary>
        public static bool IsGracePeriodEnabledByDefault(this ProductType productType)
        {
            return productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Delegates to IsQuantumOrHWQSOrRadioRa3: Quantum, QuantumResi and RadioRA2.
        /// </summary>
        public static bool IsGroupProgrammingSupported(this ProductType productType)
        {
            return productType.IsQuantumOrHWQSOrRadioRa3();
        }

        /// <summary>
        /// Of the three products that support group programming, only RadioRA2 turns it on by
        /// default.
        /// </summary>
        public static bool IsGroupProgrammingEnabledByDefault(this ProductType productType)
        {
            return productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Only RadioRA2 deletes the load on unassign.
        /// </summary>
        public static bool IsDeleteLoadOnUnassign(this ProductType productType)
        {
            return productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// The negation of the QuantumResi/RadioRA2 helper, so every other value, Gulliver
        /// included, answers true.
        /// </summary>
        public static bool IsButtonGroupTemplateSupportedForProduct(this ProductType productType)
        {
            return !productType.IsQuantumResiOrRadioRa3();
        }

        /// <summary>
        /// Only RadioRA2.
        /// </summary>
        public static bool IsAutoAssignmentSupported(this ProductType productType)
        {
            return productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Combines two helpers. Quantum, StandaloneQS and MyRoom come from the first and
        /// QuantumResi from the second, while RadioRA2 answers false.
        /// </summary>
        public static bool IsFixturesVisibleOnCanvas(this ProductType productType)
        {
            return productType.IsQuantumOrStandAloneOrMyRoomProduct() || productType.IsQuantumResiProduct();
        }

        /// <summary>
        /// The negation of IsRadioRa3Product, so only RadioRA2 answers false.
        /// </summary>
        public static bool IsOblaniaLoadSupported(this ProductType productType)
        {
            return !productType.IsRadioRa3Product();
        }

        /// <summary>
        /// Delegates to the same three-product helper as group programming.
        /// </summary>
        public static bool IsRaiseLowerControlShadeNotSupported(this ProductType productType)
        {
            return productType.IsQuantumOrHWQSOrRadioRa3();
        }

        /// <summary>
        /// Same three products as the raise/lower check, narrower than SupportsNLO's five.
        /// </summary>
        public static bool IsNLOProgrammingSupported(this ProductType productType)
        {
            return productType.IsQuantumOrHWQSOrRadioRa3();
        }

        /// <summary>
        /// Only RadioRA2.
        /// </summary>
        public static bool SupportsDayNightNaturalShowMode(this ProductType productType)
        {
            return productType == ProductType.RadioRA2;
        }

        /// <summary>
        /// Only QuantumResi.
        /// </summary>
        public static bool SupportsPreEngravedPalladiomModelsOnly(this ProductType productType)
        {
            return productType == ProductType.QuantumResi;
        }

        /// <summary>
        /// True for MyRoom, StandaloneQS and Quantum.
        /// </summary>
        public static bool SupportsCcx(this ProductType product)
        {
            return product == ProductType.MyRoom || product == ProductType.StandaloneQS || product == ProductType.Quantum;
        }
        #endregion
    }
}

/*
 * Turns a DIN-rail panel's solution and its installed modules into a display label, a slot list
 * for the UI, a compact model number and a readable description.
 * GetObservablePanelComponentCollection sorts the enclosure's components into capacity-limited
 * PanelComponentGroup objects, and these pad unused slots with placeholders.
 * GetModelNumberForAthenaDomesticDinPanel encodes the panel settings and each component's
 * abbreviation into hyphen-separated segments. DomesticAthenaPanelModelDescriptor splits such a
 * number back into per-component counts, and GenerateDescriptionFromModelNumber turns those counts
 * into localized text. The segment layout written by the encoder must therefore match the indexes
 * the descriptor reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.VisualBasic;

namespace Belridor.Gulliver.DomainObjects
{
    public static class DomesticAthenaPanelHelper
    {
        /// <summary>
        /// Returns an empty string for any enclosure whose Is120VQSDinRailPanel is false. Otherwise
        /// it joins the localized size, the panel type and the DIN rail text with single spaces.
        /// </summary>
        public static string GetPanelLabel(Enclosure enclosure)
        {
            string panelLabel = string.Empty;
            if (enclosure.Is120VQSDinRailPanel)
            {
                panelLabel = GetPanelSize(enclosure) + " " + GetPanelType(enclosure) + " " +
                             VisualIdManager.GetManager().GetString(I18NStringKey.DINRail, []);
                return panelLabel;
            }

            return panelLabel;
        }

        /// <summary>
        /// Builds the ordered slot list shown for the panel. It returns null when
        /// Is120VQSDinRailPanel is false, so callers must handle null.
        /// </summary>
        public static IEnumerable<PanelComponentItem> GetObservablePanelComponentCollection(Enclosure enclosure)
        {
            if (enclosure.Is120VQSDinRailPanel)
            {
                // DIN slot capacity is what remains of MaximumModuleCount after the calculator's
                // control module count; for example, a maximum of 8 with 2 control modules leaves
                // 6 DIN slots. The two flags tell the calculator whether the panel is LinkLike and
                // whether the feed type is Other.
                int currentControlModuleCount = enclosure.QSPanelSolution.MaximumModuleCount -
                    Singleton<QSPanelSolutionCalculator>.Instance.GetControlModuleCount(enclosure,
                    enclosure.QSPanelSolution.PanelType == AthenaDinPanelType.Control,
                    enclosure.QSPanelSolution.FeedType == PowerPanelFeedType.Other);

                PanelComponentGroup dinModuleGroup = new(PanelModuleType.DINModule, currentControlModuleCount);
                // Control, power supply and wire landing board slots have fixed capacities of 2, 2
                // and 4. A group must not receive more components than its capacity, because its
                // padding stops only when the count equals the capacity.
                PanelComponentGroup ctrlModuleGroup = new(PanelModuleType.ControlEquipment, 2);
                PanelComponentGroup powerSupplyGroup = new(PanelModuleType.PowerSupply, 2);
                PanelComponentGroup wlbGroup = new(PanelModuleType.WireLandingBoard, 4);

                // Components are visited from the highest position down, so within each group the
                // highest position is added first; the group later numbers its items so that the
                // last one gets index 1. Each component goes to the first group whose test
                // matches, and a component matching none is left out.
                foreach (IPanelComponent panelComponent in enclosure.ObservablePanelComponents.OrderByDescending(
                             component => component.Position))
                {
                    if (panelComponent.ComponentModelInfo.IsDINModuleForQSPanel())
                    {
                        dinModuleGroup.Add(panelComponent);
                    }
                    else if (panelComponent.ComponentModelInfo.IsControlModuleForQSPanel())
                    {
                        ctrlModuleGroup.Add(panelComponent);
                    }
                    else if (panelComponent.ComponentModelInfo.IsPowerSupplyForQSPanel())
                    {
                        powerSupplyGroup.Add(panelComponent);
                    }
                    else if (panelComponent.ComponentModelInfo.IsWireLandingBoard())
                    {
                        wlbGroup.Add(panelComponent);
                    }
                }

                // LinkLike panels list DIN, control, power supply and wire landing board slots in
                // that order. Reading ComponentCollection here is what pads and numbers each
                // group.
                if (enclosure.QSPanelSolution.PanelType == AthenaDinPanelType.Control)
                    return dinModuleGroup.ComponentCollection.Concat(ctrlModuleGroup.ComponentCollection)
                        .Concat(powerSupplyGroup.ComponentCollection).Concat(wlbGroup.ComponentCollection).ToList();

                // Other panel types show only the DIN slots. The remaining three groups are filled
                // but never read, so they are never padded.
                return dinModuleGroup.ComponentCollection;
            }

            return null;
        }

        /// <summary>
        /// Encodes a panel as the fixed prefix with size, type letter, breaker and feed codes, then
        /// '-' and one abbreviation per DIN module padded with '0' to the panel size. LinkLike
        /// panels get three more segments: control modules, the wire landing board count and power
        /// supplies. DomesticAthenaPanelModelDescriptor relies on this segment order when decoding.
        /// </summary>
        internal static string GetModelNumberForAthenaDomesticDinPanel(QSPanelSolution panelSolution,
            IEnumerable<ModelInfo> orderedDeviceModelInfos)
        {
            string dinComponents = string.Empty;
            string controlComponents = string.Empty;
            string powerSupplyComponents = string.Empty;
            int wireLandingBoardComponents = 0;
            string panelType;
            bool isLinkPanel = (panelSolution.PanelType == AthenaDinPanelType.Control);

            StringBuilder modelBuilder = new();

            // The given order is reversed before classification, so abbreviations appear in each
            // segment in the reverse of the input order. Models for which GetQSPanelComponent
            // returns null contribute nothing.
            orderedDeviceModelInfos.Reverse().ToList().ForEach((deviceModelInfo) =>
            {
                PanelPositionTypeCompatibleModelInfo qsPanelComponent =
                    DomainObjectUtilities.GetQSPanelComponent(deviceModelInfo, panelSolution);

                if (qsPanelComponent != null)
                {
                    // The tests run in a fixed order. Wire landing boards are only counted, while
                    // control modules and ESN modules append their abbreviation to their own
                    // segment. Any other recognized component falls through to the power supply
                    // segment.
                    if (qsPanelComponent.ModelInfo.IsWireLandingBoard())
                    {
                        wireLandingBoardComponents++;
                        return;
                    }

                    if (qsPanelComponent.ModelInfo.IsControlModuleForQSPanel())
                    {
                        controlComponents += qsPanelComponent.Abbreviation;
                        return;
                    }

                    if (qsPanelComponent.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel())
                    {
                        dinComponents += qsPanelComponent.Abbreviation;
                        return;
                    }

                    powerSupplyComponents += qsPanelComponent.Abbreviation;
                }
            });

            // Breaker, Control and Satellite map to B, C and S; any other panel type leaves the
            // letter out of the prefix.
            switch (panelSolution.PanelType)
            {
                case AthenaDinPanelType.Breaker:
                    panelType = "B";
                    break;
                case AthenaDinPanelType.Control:
                    panelType = "C";
                    break;
                case AthenaDinPanelType.Satellite:
                    panelType = "S";
                    break;
                default:
                    panelType = string.Empty;
                    break;
            }

            // The value comes from PanelSize.GetValue, which is told whether the feed is Other on
            // a panel that is not LinkLike. The same number sets how many characters the DIN
            // segment must have.
            int panelSize =
                (panelSolution.PanelSize
                    .GetValue(panelSolution.FeedType == PowerPanelFeedType.Other && !isLinkPanel));
            // For feed type Other, both the breaker size and the feed abbreviation are omitted,
            // leaving only size, type letter and breaker type code after the prefix.
            modelBuilder.Append(string.Format("ALPD{0}{1}{2}{3}{4}",
                panelSize,
                panelType,
                panelSolution.FeedType == PowerPanelFeedType.Other
                    ? string.Empty
                    : panelSolution.BreakerSize.ToString(),
                panelSolution.PanelBreakerType.GetAbbreviation(),
                panelSolution.FeedType == PowerPanelFeedType.Other
                    ? string.Empty
                    : panelSolution.FeedType.GetAbbreviation()));


            modelBuilder.Append("-" + dinComponents);
            // Pads the DIN segment with '0' up to panelSize; for example, abbreviations A and B on
            // size 4 give -AB00. If there are already as many characters as panelSize or more,
            // nothing is added.
            for (int i = dinComponents.Length; i < panelSize; i++)
            {
                modelBuilder.Append('0');
            }

            if (isLinkPanel)
            {
                // The control segment is padded to two characters, the wire landing board segment
                // is a plain decimal count, and the power supply segment is padded to two. For
                // example, one control module X, one board and one supply P give -X0-1-P0.
                modelBuilder.Append("-" + controlComponents.PadRight(2, '0'));
                modelBuilder.Append("-" + wireLandingBoardComponents.ToString());

                modelBuilder.Append("-" + powerSupplyComponents);
                for (int i = powerSupplyComponents.Length; i < 2; i++)
                {
                    modelBuilder.Append('0');
                }
            }


            return modelBuilder.ToString();
        }

        /// <summary>
        /// Reads the model number and panel solution stored on a device template instead of a live
        /// enclosure. Both entry points share the same description builder.
        /// </summary>
        internal static string GetFullBelridorDescriptionForDomesticQSDinRailPanel(
            DeviceTemplateReadOnly deviceTemplate)
        {
            var panelSolution = deviceTemplate.GetProperty<QSPanelSolution>(Parameter.QSPanelSolution);
            return GenerateDescriptionFromModelNumber(deviceTemplate.GetProperty<String>(Parameter.ModelNumber),
                panelSolution);
        }

        internal static string GetFullBelridorDescriptionForDomesticPanel(Enclosure enclosure)
        {
            return GenerateDescriptionFromModelNumber(enclosure.BelridorModelNumber, enclosure.QSPanelSolution);
        }

        /// <summary>
        /// Starts with a localized sentence about dimensions and feed. It then lists the count and
        /// description of each component decoded from the model number, each followed by ', '.
        /// </summary>
        private static string GenerateDescriptionFromModelNumber(string modelNumber,
            QSPanelSolution qsPanelSolution)
        {
            StringBuilder strBuilder = new StringBuilder();
            string feedType = BelridorEnum.GetValueString(qsPanelSolution.FeedType, TextFlavor.Description, null);
            string dimension = PowerPanelSizeExtensionMethods.GetDimensions(qsPanelSolution.PanelSize);

            // Feed type Other uses the input sentence, which has no maximum input. Other feeds
            // also pass the result of GetMaxInput for the BASABT enclosure type.
            if (qsPanelSolution.FeedType == PowerPanelFeedType.Other)
            {
                strBuilder.Append(VisualIdManager.GetManager().GetString(I18NStringKey.DomesticDinPanelInputSentence,
                    I18NManager.CurrentUICulture, dimension, feedType));
            }
            else
            {
                strBuilder.Append(VisualIdManager.GetManager().GetString(
                    I18NStringKey.DomesticDinPanelOutputSentenceWithMaxInput,
                    I18NManager.CurrentUICulture, dimension,
                    qsPanelSolution.FeedType.GetMaxInput(EnclosureType.BASABT), feedType));
            }


            // The model number must contain at least one '-', otherwise indexing [1] throws. The
            // flag is true when the DIN segment holds any character other than '0': -AB00 gives
            // true and -0000 gives false. The same flag also controls the punctuation step below.
            bool emptySlots = modelNumber.Split("-", StringSplitOptions.None)[1].Replace("0", "").Any();
            if (emptySlots)
            {
                strBuilder.Append(VisualIdManager.GetManager().GetString(I18NStringKey.EmptySlotsBlank));
            }

            // Decoding the number yields each component with its count, and repeated abbreviations
            // add up, so -AAB0 gives A with 2 and B with 1.
            var athenaComponents =
                    new DomesticAthenaPanelModelDescriptor(modelNumber, qsPanelSolution).AthenaComponents;

            foreach (var panelComponent in athenaComponents.Keys)
            {
                // DIN modules get the wording from GetModuleString for their count after the
                // description; other components show only count and description.
                if (panelComponent.ModelInfo.IsDINModuleForQSPanel())
                {
                    strBuilder.Append(athenaComponents[panelComponent].ToString() + " " + panelComponent.Description +
                                      " " +
                                      FullBelridorModelNumber.GetModuleString(athenaComponents[panelComponent]) + ", ");
                }
                else
                {
                    strBuilder.Append(athenaComponents[panelComponent].ToString() + " " + panelComponent.Description +
                                      ", ");
                }
            }

            // When the flag is set, the trailing ', ' is removed, the last remaining ', ' becomes
            // the localized 'and' in lower case, and a period ends the text; for example, '2 A, 1
            // X, 1 P, ' becomes '2 A, 1 X and 1 P.'. When the flag is false, the trailing ', '
            // stays.
            if (emptySlots)
            {
                int lastIndexOfCommaDelimiter = strBuilder.ToString().LastIndexOf(", ");
                strBuilder.Remove(lastIndexOfCommaDelimiter, 2);

                // The check for a position above 0 means a list with a single entry gets no 'and'.
                lastIndexOfCommaDelimiter = strBuilder.ToString().LastIndexOf(", ");
                if (lastIndexOfCommaDelimiter > 0)
                {
                    strBuilder.Replace(", ",
                        " " + VisualIdManager.GetManager().GetString(I18NStringKey.And).ToLower() +
                        " ", lastIndexOfCommaDelimiter, 2);
                }

                strBuilder.Append(".").ToString();
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Returns empty text when the enclosure or its solution is null. Three sizes have
        /// localized names, and any other size falls back to the enum member name.
        /// </summary>
        private static string GetPanelSize(Enclosure enclosure)
        {
            string size = string.Empty;
            if (enclosure?.QSPanelSolution != null)
            {
                switch (enclosure.QSPanelSolution.PanelSize)
                {
                    case PowerPanelSize.D02X20:
                        size = VisualIdManager.GetManager().GetString(I18NStringKey.PanelSize02X20);
                        break;
                    case PowerPanelSize.D02X30:
                        size = VisualIdManager.GetManager().GetString(I18NStringKey.PanelSize02X30);
                        break;
                    case PowerPanelSize.D04X20:
                        size = VisualIdManager.GetManager().GetString(I18NStringKey.PanelSize04X20);
                        break;
                    default:
                        size = enclosure.QSPanelSolution.PanelSize.ToString();
                        break;
                }
            }

            return size;
        }

        /// <summary>
        /// Reads QSPanelSolution without a null check and returns the display string of its panel
        /// type value.
        /// </summary>
        private static string GetPanelType(Enclosure enclosure)
        {
            return BelridorEnum.GetValueString(enclosure.QSPanelSolution.PanelType);
        }
    }

    /// <summary>
    /// Decodes a model number built by GetModelNumberForAthenaDomesticDinPanel into a map from
    /// compatible component to count. The constructor does all the work, so AthenaComponents is
    /// complete as soon as construction returns.
    /// </summary>
    internal class DomesticAthenaPanelModelDescriptor
    {
        readonly QSPanelSolution qsPanelSolution;
        /// <summary>
        /// Holds the hyphen-separated segments of the model number. Index 0 is the prefix, and the
        /// constants below name the later segments in the order the encoder writes them.
        /// </summary>
        string[] allComponents;
        const int dinModuleComponentIndex = 1;
        const int controlEquipmentComponentIndex = 2;
        const int wireLandingBoardComponentIndex = 3;
        const int linkPowerSupplydComponentIndex = 4;

        public Dictionary<PanelPositionTypeCompatibleModelInfo, int> AthenaComponents { get; }

        public DomesticAthenaPanelModelDescriptor(string modelNumber, QSPanelSolution qsPanelSolution)
        {
            this.AthenaComponents = new Dictionary<PanelPositionTypeCompatibleModelInfo, int>();
            this.qsPanelSolution = qsPanelSolution;
            PopulatePanelComponentModelInfos(modelNumber);
        }

        /// <summary>
        /// Numbers for panels that are not LinkLike have only two segments, so each Add method
        /// first checks that its segment exists. Zero padding is stripped, and each remaining
        /// character is looked up among the solution's DIN modules by abbreviation.
        /// </summary>
        private void AddDinModuleComponent()
        {
            if (allComponents.Length > dinModuleComponentIndex)
            {
                var dinComponentsModel = allComponents[dinModuleComponentIndex].Replace("0", "");

                for (int i = 0; i < dinComponentsModel.Length; i++)
                {
                    var char1 = dinComponentsModel[i];

                    // Every character must match a component of the solution; a missing match
                    // passes null on, and the dictionary does not accept null as a key.
                    var dinComponent = qsPanelSolution.PositionTypeAndCompatibleComponent.FirstOrDefault(
                        (component =>
                            (component.PanelModuleType == PanelModuleType.DINModule &&
                             component.Abbreviation.Equals(char1.ToString()))));

                    AddToAthenaPanelComponents(dinComponent);
                }
            }
        }

        private void AddControlEquipmentComponent()
        {
            if (allComponents.Length > controlEquipmentComponentIndex)
            {
                var controlEquipmentComponentModel = allComponents[controlEquipmentComponentIndex].Replace("0", "");

                for (int i = 0; i < controlEquipmentComponentModel.Length; i++)
                {
                    var char1 = controlEquipmentComponentModel[i];

                    var controlEquipmentComponent = qsPanelSolution.PositionTypeAndCompatibleComponent.FirstOrDefault(
                        (component =>
                            (component.PanelModuleType == PanelModuleType.ControlEquipment &&
                             component.Abbreviation.Equals(char1.ToString()))));

                    AddToAthenaPanelComponents(controlEquipmentComponent);
                }
            }
        }

        private void AddWireLandingBoardComponent()
        {
            if (allComponents.Length > wireLandingBoardComponentIndex)
            {
                var wireLandingBoardComponentModel = allComponents[wireLandingBoardComponentIndex].Replace("0", "");
                for (int i = 0; i < wireLandingBoardComponentModel.Length; i++)
                {
                    var char1 = wireLandingBoardComponentModel[i];

                    // This segment is a count, not abbreviations. The first wire landing board in
                    // the solution is used and each digit adds its value, so '-2' adds 2, and '-0'
                    // adds nothing once the zeros are stripped.
                    var wireLandingBoardComponent = qsPanelSolution.PositionTypeAndCompatibleComponent.FirstOrDefault(
                        (component => (component.ModelInfo.IsWireLandingBoard())));

                    AddToAthenaPanelComponents(wireLandingBoardComponent, Convert.ToInt32(char1.ToString()));
                }
            }
        }

        private void AddLinkPowerSupplydComponent()
        {
            if (allComponents.Length > linkPowerSupplydComponentIndex)
            {
                var powerSupplyComponentModel = allComponents[linkPowerSupplydComponentIndex].Replace("0", "");
                for (int i = 0; i < powerSupplyComponentModel.Length; i++)
                {
                    var char1 = powerSupplyComponentModel[i];

                    // Power supply characters are matched by abbreviation against components of
                    // any module type, taking the first match in the solution's list.
                    var powerSupplyComponent = qsPanelSolution.PositionTypeAndCompatibleComponent.FirstOrDefault(
                        (component => (component.Abbreviation.Equals(char1.ToString()))));

                    AddToAthenaPanelComponents(powerSupplyComponent);
                }
            }
        }

        /// <summary>
        /// Splits on '-' and decodes the segments in the order DIN, control, wire landing board,
        /// power supply, which is also the order in which new keys are added.
        /// </summary>
        private void PopulatePanelComponentModelInfos(string modelNumber)
        {
            allComponents = modelNumber.Split("-", StringSplitOptions.None);
            AddDinModuleComponent();
            AddControlEquipmentComponent();
            AddWireLandingBoardComponent();
            AddLinkPowerSupplydComponent();
        }

        /// <summary>
        /// Adds the count to an existing entry or creates a new one, so repeated abbreviations
        /// accumulate instead of creating duplicates.
        /// </summary>
        private void AddToAthenaPanelComponents(PanelPositionTypeCompatibleModelInfo panelComponent, int count = 1)
        {
            if (!this.AthenaComponents.ContainsKey(panelComponent))
            {
                this.AthenaComponents.Add(panelComponent, count);
            }
            else
            {
                this.AthenaComponents[panelComponent] += count;
            }
        }
    }
}

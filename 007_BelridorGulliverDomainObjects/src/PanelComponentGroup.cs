/*
 * Holds one kind of panel module with a fixed slot capacity and turns the components added to it
 * into display items. Callers create a group, call Add for each installed component, and then read
 * ComponentCollection. Its first read pads the front with 'None' placeholders up to the capacity
 * and numbers every item. GetResiObservablePanelComponentCollection uses four such groups to build
 * the slot list for residential DIN panels, in the DIN, control, power supply, wire landing board
 * order that GetModuleTypeSortOrder gives.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    public class PanelComponentGroup
    {
        private readonly PanelModuleType moduleGroup;
        private readonly IList<PanelComponentItem> componentCollection;
        private readonly int maximumComponentsAllowed;
        /// <summary>
        /// Set after the first padding pass. Items added after ComponentCollection has been read
        /// are not padded for and are not numbered.
        /// </summary>
        private bool collectionReady = false;

        public PanelModuleType ModuleGroup { get { return moduleGroup; } }

        public IEnumerable<PanelComponentItem> ComponentCollection
        {
            get
            {
                if (!collectionReady)
                {
                    InsertEmptyModules();
                }
                return componentCollection;
            }
        }

        public string Label
        {
            get
            {
                return BelridorEnum.GetValueString(moduleGroup, typeof(I18NInformationAttribute));
            }
        }

        public PanelComponentGroup(PanelModuleType moduleGroup, int maximumNumberOfComponentsAllowed)
        {
            componentCollection = new List<PanelComponentItem>();
            this.moduleGroup = moduleGroup;
            this.maximumComponentsAllowed = maximumNumberOfComponentsAllowed;
        }

        /// <summary>
        /// When IsLVResiDinPanel holds for the parent, the label comes from the matching compatible
        /// model of its residential solution, or is empty if none matches. Otherwise the label is
        /// the component's name for the parent's QS solution.
        /// </summary>
        public void Add(IPanelComponent panelComponent)
        {
            string label = string.Empty;
            if (panelComponent.ParentPanel.ModelInfo.IsLVResiDinPanel())
            {
                var componet = panelComponent.ParentPanel.ResiPanelSolution.CompatibleModelInfos.FirstOrDefault(compatibleModelInfo => compatibleModelInfo.ModelInfo == panelComponent.ComponentModelInfo);
                label = componet?.ResiPanelDescription ?? string.Empty;
            }
            else
            {
                label = panelComponent.ComponentModelInfo.GetQSPanelComponentName(panelComponent.ParentPanel.QSPanelSolution);
            }
            this.componentCollection.Add(new PanelComponentItem(panelComponent, label, this.ModuleGroup));
        }

        /// <summary>
        /// Inserts placeholders at the front until the count equals the capacity, so real items
        /// stay at the end; the capacity must be at least the number of added items. It then
        /// numbers items from Count down to 1. For example, capacity 4 with two items gives two
        /// placeholders indexed 4 and 3, and the items get 2 and 1.
        /// </summary>
        private void InsertEmptyModules()
        {
            while (maximumComponentsAllowed != componentCollection.Count)
            {
                this.componentCollection.Insert(0,
                   new PanelComponentItem(
                        null,
                        VisualIdManager.GetManager().GetString(I18NStringKey.None),
                        this.ModuleGroup));
            }

            for (int index = 0; index < componentCollection.Count; index++)
            {
                componentCollection[index].Index = (uint)(componentCollection.Count - index);
            }
            this.collectionReady = true;
        }

        /// <summary>
        /// The default board has no component, so it can be neither selected nor deleted, but it
        /// still takes one slot of the capacity.
        /// </summary>
        private void AddDefaultWireLandingBoard()
        {
            this.componentCollection.Add(
                   new PanelComponentItem(
                       null,
                       VisualIdManager.GetManager().GetString(I18NStringKey.WireLandingBoardText),
                       PanelModuleType.WireLandingBoard));
        }

        /// <summary>
        /// Throws InvalidOperationException for any module type other than the four group kinds.
        /// </summary>
        public static int GetModuleTypeSortOrder(PanelModuleType moduleType)
        {
            switch (moduleType)
            {
                case PanelModuleType.DINModule:
                    return 1;
                case PanelModuleType.ControlEquipment:
                    return 2;
                case PanelModuleType.PowerSupply:
                    return 3;
                case PanelModuleType.WireLandingBoard:
                    return 4;
                default:
                    throw new InvalidOperationException("Unknown module type");
            }
        }

        public static IList GetResiObservablePanelComponentCollection(Enclosure enclosure)
        {
            // Panels with a default board get one extra wire landing board slot, so the default
            // item fits alongside WLBModuleCount real boards. It is added before any real
            // component, so it stays ahead of them once placeholders go to the front.
            int wlbCount = enclosure.ModelInfo.IsDefaultWLBInResiDinPanel() ? 1 : 0;

            PanelComponentGroup dinModuleGroup = new PanelComponentGroup(PanelModuleType.DINModule, (int)enclosure.ResiPanelSolution.ESNModuleCount);
            PanelComponentGroup ctrlModuleGroup = new PanelComponentGroup(PanelModuleType.ControlEquipment, (int)enclosure.ResiPanelSolution.ControlModuleCount);
            PanelComponentGroup powerSupplyGroup = new PanelComponentGroup(PanelModuleType.PowerSupply, (int)enclosure.ResiPanelSolution.PSModuleCount);
            PanelComponentGroup wlbGroup = new PanelComponentGroup(PanelModuleType.WireLandingBoard, (int)enclosure.ResiPanelSolution.WLBModuleCount + wlbCount);

            //Add Default Wire Landing Board to wlbGroup
            if (enclosure.ModelInfo.IsDefaultWLBInResiDinPanel())
                wlbGroup.AddDefaultWireLandingBoard();

            // Components keep the enclosure's order here instead of being sorted by position, and
            // types outside the four groups are skipped.
            foreach (IPanelComponent panelComponent in enclosure.ObservablePanelComponents)
            {
                switch (PanelPositionTypeCompatibleModelInfo.GetPanelModuleType(panelComponent.ComponentModelInfo))
                {
                    case PanelModuleType.DINModule:
                        dinModuleGroup.Add(panelComponent);
                        break;

                    case PanelModuleType.ControlEquipment:
                        ctrlModuleGroup.Add(panelComponent);
                        break;

                    case PanelModuleType.PowerSupply:
                        powerSupplyGroup.Add(panelComponent);
                        break;

                    case PanelModuleType.WireLandingBoard:
                        wlbGroup.Add(panelComponent);
                        break;
                }
            }
            // Groups are sorted by GetModuleTypeSortOrder and flattened, and reading each
            // ComponentCollection pads and numbers that group.
            return
                    new List<PanelComponentGroup> { dinModuleGroup, ctrlModuleGroup, powerSupplyGroup, wlbGroup }.OrderBy(g => GetModuleTypeSortOrder(g.ModuleGroup)).SelectMany(g => g.ComponentCollection).ToList();
        }
    }
}

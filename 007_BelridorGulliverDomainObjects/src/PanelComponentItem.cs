/*
 * Represents one row of a panel's slot list: either an installed component or a placeholder whose
 * component is null, together with its label, its module type and the index its group assigns.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public class PanelComponentItem
    {
        public IPanelComponent PanelComponent
        {
            get;
            private set;
        }

        public string Label
        {
            get;
            private set;
        }

        public uint Index
        {
            get;
            internal set;
        }

        public PanelModuleType ModuleType
        {
            get;
            private set;
        }

        /// <summary>
        /// Placeholders are never selectable. When the configured ProductType fails its
        /// IsQuantumResiOrRadioRa3 check, a real component is also rejected if its model has
        /// ProcessorInfo or is a QS power supply or a wire landing board; otherwise any real
        /// component can be selected.
        /// </summary>
        public bool CanSelect
        {
            get
            {
                bool canSelect = (this.PanelComponent != null);
                if (canSelect && !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    canSelect = (this.PanelComponent.ComponentModelInfo.ProcessorInfo == null && !this.PanelComponent.ComponentModelInfo.IsPowerSupplyForQSPanel() && !this.PanelComponent.ComponentModelInfo.IsWireLandingBoard());
                }
                return canSelect;
            }
        }

        /// <summary>
        /// Any real component can be deleted, including those that CanSelect rejects; only
        /// placeholders cannot.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                bool canDelete = (this.PanelComponent != null);
                return canDelete;
            }
        }

        internal PanelComponentItem(IPanelComponent panelComponent, string label, PanelModuleType moduleType)
        {
            this.PanelComponent = panelComponent;
            this.Label = label;
            this.ModuleType = moduleType;
        }
    }
}

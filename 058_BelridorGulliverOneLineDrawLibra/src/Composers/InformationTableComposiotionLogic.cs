/*
 * Supplies the drawing for table items on the one-line page. For the services table, and for the
 * power requirements table on D-size pages, the table is generated from data by a composer and
 * turned into a block by DxfDrawFactory. In every other case the item goes through the base
 * class's block lookup.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class InformationTableComposiotionLogic : CompositionLogic
    {
        private PageSizeType pageSize;

        public InformationTableComposiotionLogic(IOneLineItem oneLineItem, PageSizeType pageSize)
            : base(oneLineItem)
        {
            this.oneLineItem = oneLineItem;
            this.pageSize = pageSize;
        }

        /// <summary>
        /// Tables have no child symbols, so the list is always empty.
        /// </summary>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            return new List<ComponentLocation>().AsReadOnly();
        }

        /// <summary>
        /// Names a stored block only for PowerRequirementsTable. Every other type gets an empty
        /// string.
        /// </summary>
        protected override string GetBaseComponentName()
        {
            string componentName = string.Empty;

            switch (oneLineItem.OneLineItemType)
            {
                case OneLineItemType.PowerRequirementsTable:
                    componentName = "PowerRequirementsLSize";
                    break;
            }

            return componentName;
        }

        /// <summary>
        /// Overrides block creation itself, not just the name, because these tables are built from
        /// project data instead of being looked up. Types not handled here return null.
        /// </summary>
        public override IDxfPageComponent GetBaseComponent(IDxfPageModel model)
        {
            IDxfPageComponent baseCompnonent = null;
            switch (oneLineItem.OneLineItemType)
            {
                case OneLineItemType.PowerRequirementsTable:
                    // Only D-size pages get the generated table, sized to the composer's bound
                    // width. Other page sizes use the base implementation, and for this type the
                    // only block name supplied in this file is "PowerRequirementsLSize".
                    if (pageSize == PageSizeType.D)
                    {
                        PowerRequirementsTableComposer composer = new PowerRequirementsTableComposer();
                        baseCompnonent = DxfDrawFactory.GetInstance().GetBelridorTableBlock(composer.PowerRequirementsTable, model, composer.Bound.Width, TableStyle.PowerRequirementTable);
                    }
                    else
                    {
                        baseCompnonent = base.GetBaseComponent(model);
                    }
                    break;
                // The services table is always generated, whatever the page size, from the
                // configuration returned for the one-line drawing.
                case OneLineItemType.BelridorServicesTable:
                    BelridorServicesTableConfiguration config = BelridorServicesTableConfiguration.GetConfigurationForOneLine();
                    BelridorServicesTableComposer composerBelridorServices = new BelridorServicesTableComposer(config);
                    baseCompnonent = DxfDrawFactory.GetInstance().GetBelridorTableBlock(composerBelridorServices.BelridorServicesTable, model, composerBelridorServices.Bound.Width, TableStyle.BelridorServicesTable);
                    break;
            }
            return baseCompnonent;
        }
    }
}

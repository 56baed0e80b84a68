/*
 * Composes the whole vacation mode screen from its view model. It places the properties panel and
 * the tree-and-grid panel into named regions of VacationModeView and gives each a view name.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Marks QTRI and QSNAP as the product types this composer is valid for.
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.QTRI, ProductType.QSNAP })]
    public class VacationModeViewComposer : CompositeViewComposer<VacationModeView>
    {
        public VacationModeViewComposer(
            VacationModeViewModel vacationModeViewModel,
            VacationModePropertiesViewComposer vacationModePropertiesViewComposer,

            //This is to avoid drag and drop object issues related to 
            //PresetAssignmentGridViewComposer part of PresetAssignmentTreeAndGridViewComposer
            VacationModeTreeAndGridViewComposer vacationModeTreeAndGridViewComposer)
            : base(vacationModeViewModel)
        {
            // When the configuration does not support vacation mode time clocks, no sub views are
            // added and the sub composers keep the names they already had.
            if (GulliverConfiguration.Instance.IsVacationModeTimeClockSupported())
            {
                AddViewComposerToRegion("VacationModePropertiesRegion", vacationModePropertiesViewComposer);
                AddViewComposerToRegion("PresetAssignmentTreeAndGridRegion", vacationModeTreeAndGridViewComposer);

                //Assign view names to sub view composers
                vacationModeTreeAndGridViewComposer.ViewName = "VacationModeAssignmentTreeAndGridView";
                vacationModePropertiesViewComposer.ViewName = "VacationModePropertiesView";
            }
        }
    }
}

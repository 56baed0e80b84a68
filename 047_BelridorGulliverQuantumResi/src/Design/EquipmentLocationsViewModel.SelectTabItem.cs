/*
 * Changes the selected enclosure and equipment tab only when the parameter passes every check; any
 * other input is ignored without an error.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Microsoft.Practices.Composite.Events;
using Unity;
using System.Collections.Generic;
using System.Windows;
using EventAggregator = Microsoft.Practices.Composite.Events.EventAggregator;
using IEventAggregator = Microsoft.Practices.Composite.Events.IEventAggregator;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region --Commands --

        /// <summary>
        /// Expects a List&lt;object&gt; with item 0 as the tab choice and item 1 as the enclosure;
        /// null, a non-list or a list of any other length does nothing.
        /// </summary>
        private void SelectTabItem(object parameters)
        {
            if (parameters != null)
            {
                if (parameters is List<object>)
                {
                    List<object> Values = parameters as List<object>;
                    // EnclosureTag is null unless there are exactly two items and item 1 is an
                    // EnclosureModelView.
                    var EnclosureTag = Values.Count == 2 ? Values[1] as EnclosureModelView : null;
                    // Deleted enclosures and enclosures with no devices are skipped, so neither
                    // the enclosure nor the tab changes.
                    if (Values.Count == 2 && EnclosureTag != null && !EnclosureTag.IsDeleted && EnclosureTag.DeviceModelViewCollection.Count != 0)
                    {
                        // This is a reference comparison, so SelectEnclosure runs only when a
                        // different enclosure is passed.
                        if (SelectedEnclosureModelView != Values[1] && Values[1] is EnclosureModelView)
                        {
                            SelectEnclosure(Values[1] as EnclosureModelView);
                        }
                        // Null clears the tab; any other type keeps the previous tab, even if the
                        // enclosure was just changed above.
                        if (Values[0] == null || Values[0] is InputOutputAccessor || Values[0] is InputOutputOptionType)
                        {
                            SelectedEquipmentTabItem = Values[0];
                        }
                    }
                }

            }

        }

        #endregion
    }
}

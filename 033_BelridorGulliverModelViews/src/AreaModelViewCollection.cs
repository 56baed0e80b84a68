/*
 * Keeps each AreaModelView's CustomSortOrder equal to its current index whenever the collection
 * changes and its owner is a region area. For any other owner the handler changes nothing. This
 * part of the partial class declares only the change handler and the logger.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using System.Collections.Specialized;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public partial class AreaModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<Area, AreaModelView> 
	{
        // The constructor the area, group and processor model views call; it hooks up the sort-order handler below.
        public AreaModelViewCollection(BelridorObservableReadOnlyCollection<Area> areaCollection, DomainObjectModelViewBase ownerModelView)
            : base(areaCollection, ownerModelView)
        {
            CollectionChanged += AreaModelViewCollection_CollectionChanged;
        }

        // PS-9812 : Updates Custom Sort order to the newly added item in Region
        private void AreaModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Renumbering happens only when the owner is an AreaModelView whose IsRegion is true.
            // Lists under other owners keep whatever CustomSortOrder values they already have.
            if (OwnerOfCollection is AreaModelView && (OwnerOfCollection as AreaModelView).IsRegion)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                    case NotifyCollectionChangedAction.Move:
                        // On Add and Move, each new item takes its new index first. NewItems is
                        // cast to AreaModelView item by item.
                        foreach (AreaModelView increasedModelView in e.NewItems)
                        {
                            increasedModelView.CustomSortOrder = IndexOf(increasedModelView);
                        }

                        break;
                }
                // Every change ends with a full pass, including Remove, Replace and Reset, which
                // the switch ignores. For example, removing B from A, B, C gives A 0 and C 1.
                // Moving C to the front gives C 0, A 1 and B 2.
                foreach (AreaModelView item in Items)
                {
                    item.CustomSortOrder = IndexOf(item);
                }
            }
        }
        /// <summary>
        /// Static logger for this class, read from BelridorLogging on each access.
        /// </summary>
        private static ILogger<AreaModelViewCollection> Log => BelridorLogging<AreaModelViewCollection>.Log;
    }
}

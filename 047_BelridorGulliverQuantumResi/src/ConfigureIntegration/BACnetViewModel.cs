/*
 * Written for the build: the BACnet id page of the BACnet integration screen (BACnetViewComposer, in
 * ConfigureBACnetIntegrationMainViewComposer's BACnetRegion) is composed with this view model, and the first commit
 * lacks it. It offers the kinds of object that take BACnet ids (BACnetIdAssignableObjectType), keeps the one chosen,
 * and says whether that kind takes a base address (DoesSupportBaseAddress). It lists the objects of the chosen kind
 * as their model views, whose BACNetId the view edits (BACnetIdValidationRule; the model view's setter checks the id
 * and writes it through 007's BACNetIdManager): the areas, time clocks, variables, time clock events and processor
 * systems that hold a BACnet id in the manager's table, as the BACnet report reads them, and the HVAC zones, whose ids
 * the manager computes. The base address (the domain's, BaseAddressValidationRule) renumbers the ids when it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ConfigureIntegration
{
    public class BACnetViewModel : ViewModelBase
    {
        private BACnetIdAssignableObjectType selectedBACnetIdAssignableObjectType;

        public IEnumerable<BACnetIdAssignableObjectType> BACnetIdAssignableObjectTypes
        {
            get { return Enum.GetValues(typeof(BACnetIdAssignableObjectType)).Cast<BACnetIdAssignableObjectType>(); }
        }

        public BACnetIdAssignableObjectType SelectedBACnetIdAssignableObjectType
        {
            get { return selectedBACnetIdAssignableObjectType; }
            set
            {
                if (selectedBACnetIdAssignableObjectType != value)
                {
                    selectedBACnetIdAssignableObjectType = value;
                    RaisePropertyChangedEvent("SelectedBACnetIdAssignableObjectType");
                    RaisePropertyChangedEvent("IsBaseAddressSupported");
                    RaisePropertyChangedEvent(nameof(BACnetIdAssignableObjects));
                }
            }
        }

        public bool IsBaseAddressSupported
        {
            get { return SelectedBACnetIdAssignableObjectType.DoesSupportBaseAddress(); }
        }

        public IList<DomainObjectModelViewBase> BACnetIdAssignableObjects
        {
            get
            {
                Dictionary<uint, ObjectType> objectsWithBACnetIds = BACNetIdManager.GetManager().GetDomainObjectList();
                IEnumerable<uint> IdsOf(ObjectType objectType) => objectsWithBACnetIds.Where(entry => entry.Value == objectType).Select(entry => entry.Key);

                IEnumerable<DomainObjectModelViewBase> objects = SelectedBACnetIdAssignableObjectType switch
                {
                    BACnetIdAssignableObjectType.Areas => IdsOf(ObjectType.Area).Select(id => ModelViewCache.GetModelView<AreaModelView>(Area.Fetch(id))),
                    BACnetIdAssignableObjectType.TimeClocks => IdsOf(ObjectType.TimeClock).Select(id => ModelViewCache.GetModelView<TimeClockModelView>(TimeClock.Fetch(id))),
                    BACnetIdAssignableObjectType.Variables => IdsOf(ObjectType.Variable).Select(id => ModelViewCache.GetModelView<VariableModelView>(Variable.Fetch(id))),
                    BACnetIdAssignableObjectType.TimeClockEvent => IdsOf(ObjectType.TimeClockEvent).Select(id => ModelViewCache.GetModelView<TimeClockEventModelView>(TimeClockEvent.Fetch(id))),
                    BACnetIdAssignableObjectType.ProcessorSystem => IdsOf(ObjectType.ProcessorSystem).Select(id => ModelViewCache.GetModelView<ProcessorSystemModelView>(ProcessorSystem.Fetch(id))),
                    BACnetIdAssignableObjectType.HvacZone => Project.Fetch().GetRootArea().GetAllZones().Where(zone => zone.ObjectType == ObjectType.HVACZone).Select(zone => ModelViewCache.GetModelView<HVACZoneModelView>(zone)),
                    _ => Enumerable.Empty<DomainObjectModelViewBase>(),
                };
                return objects.Where(modelView => modelView != null).ToList();
            }
        }

        public int BaseAddress
        {
            get { return Project.Fetch().GetDomains()[0].BaseAddress; }
            set
            {
                if (BaseAddress != value)
                {
                    ModelViewCache.GetModelView<DomainModelView>(Project.Fetch().GetDomains()[0]).BaseAddress = value;
                    DomainModelView.UpdateBACnetIDsOnBaseAddressChange();
                    RaisePropertyChangedEvent(nameof(BaseAddress));
                    RaisePropertyChangedEvent(nameof(BACnetIdAssignableObjects));
                }
            }
        }
    }
}

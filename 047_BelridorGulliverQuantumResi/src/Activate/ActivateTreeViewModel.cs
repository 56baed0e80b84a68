/*
 * Builds the activation tree's view model, whose filtered view of the selected root area's
 * instance and non-templated areas keeps only areas with at least one descendant processor. It
 * also exposes a predicate that applies the same area test plus an enclosure test. The filtered
 * view is built on first read and dropped whenever ShowActivationRequiringLinks changes, so the
 * next binding read rebuilds it. Initialize sets that flag from the product type. A subscription
 * to the communication-mode-changed event re-raises IsCommunicationModeOffline, which reads
 * configuration on every get.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Windows.Data;
using System.Windows.Threading;
using Autofac;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Controls;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class ActivateTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// Null means the view has not been built yet or was reset; FilteredAreasCollectionView
        /// rebuilds it on the next read.
        /// </summary>
        private CollectionViewSource filteredAreasCollectionView;
        /// <summary>
        /// Built once on the first read of IsNonPegasusProcessorAvailable and reused after that.
        /// </summary>
        private Predicate<object> isNonPegasusProcessorAvailable;
        private Boolean showActivationRequiringLinks;

        public override void Initialize()
        {
            base.Initialize();

            Boolean isQuantumProductType = GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();

            // The setter acts only on a change, so when the product check gives false and the
            // field is already false, no reset, selection or notification happens here.
            ShowActivationRequiringLinks = isQuantumProductType;
        }

        public Predicate<Object> IsNonPegasusProcessorAvailable
        {
            get
            {
                // The lambda reads the feature flag on each call, so a flag change takes effect
                // without rebuilding the cached predicate.
                if (isNonPegasusProcessorAvailable == null)
                {
                    GetNonPegasusProcessorAvailablePredicate();
                }

                return isNonPegasusProcessorAvailable;
            }
        }
        public Boolean ShowActivationRequiringLinks
        {
            get { return showActivationRequiringLinks; }
            set
            {
                // An equal value skips the view reset, the node selection and the change
                // notification.
                if (value != showActivationRequiringLinks)
                {
                    showActivationRequiringLinks = value;

                    OnShowActivationRequiringLinksChanged();

                    RaisePropertyChangedEventAsync("ShowActivationRequiringLinks", DispatcherPriority.Render);
                }
            }
        }

        protected virtual void OnShowActivationRequiringLinksChanged()
        {
            // The view is dropped before the first node is selected, so selection works against a
            // view that will be rebuilt with the current setting; the base SelectFirstNode does
            // nothing, and subclasses supply the selection.
            ResetFilteredAreasCollectionView();
            SelectFirstNode();
        }

        protected void ResetFilteredAreasCollectionView()
        {
            // Bindings are notified only when a view existed; otherwise nothing bound to it can be
            // out of date.
            if (filteredAreasCollectionView != null)
            {
                filteredAreasCollectionView = null;

                RaisePropertyChangedEventAsync("FilteredAreasCollectionView", DispatcherPriority.Render);
            }
        }

        protected virtual void SelectFirstNode()
        {
            // do nothing.
        }

        public AreaModelView RootAreaModelView
        {
            // Read through the application singleton on every get, so it follows whichever root
            // area parent is currently selected.
            get { return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView; }
        }

        public override ICollection SourceCollection
        {
            get { return RootAreaModelView.InstanceAndNonTemplatedAreaCollection; }
        }

        public bool IsCommunicationModeOffline
        {
            get
            {
                // Case-insensitive comparison with the enum name, so a configured value such as
                // "offline" or "OFFLINE" counts as offline.
                return (string.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Offline.ToString(), StringComparison.OrdinalIgnoreCase) == 0);
            }
        }
        public ListCollectionView FilteredAreasCollectionView
        {
            get
            {
                if (filteredAreasCollectionView == null)
                {
                    filteredAreasCollectionView = new CollectionViewSource();
                    // Layered on AreasCollectionView from the base class, so this filter applies
                    // on top of that view.
                    filteredAreasCollectionView.Source = AreasCollectionView;

                    filteredAreasCollectionView.IsLiveFilteringRequested = true;
                    // Live filtering re-runs the filter when this property changes on an item, so
                    // an area appears as soon as a processor is added beneath it, without
                    // rebuilding the view.
                    filteredAreasCollectionView.LiveFilteringProperties.Add("DescendantProcessorsCountForInstanceAndNormalAreas");
                    filteredAreasCollectionView.View.Filter = (areaModelView) =>
                    {
                        return FilterAreas((AreaModelView)areaModelView);
                    };

                    // Removing before adding keeps the handler attached only once; removing a
                    // handler that is not attached does nothing.
                    filteredAreasCollectionView.View.CollectionChanged -= new NotifyCollectionChangedEventHandler(DummyEvent);

                    filteredAreasCollectionView.View.CollectionChanged += new NotifyCollectionChangedEventHandler(DummyEvent);
                }

                // The cast throws InvalidCastException if the view is of another collection view
                // type.
                return (ListCollectionView)filteredAreasCollectionView.View;
            }
        }

        public Boolean IsNewCcaCcxDeviceActivationScreenEnabled
        {
            get
            {
                // Not cached; every get reads the flag's current state.
                return FeatureFlagType.NewCcaCcxDeviceActivationScreen.IsFeatureFlagEnabled();
            }
        }

        protected void DummyEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            // Only a view that was built has the handler to detach.
            if (filteredAreasCollectionView != null)
            {
                filteredAreasCollectionView.View.CollectionChanged -= new NotifyCollectionChangedEventHandler(DummyEvent);
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only events whose UIContext is Application reach OnCommunicationModeChange.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange, QuantumResiUICommunicationType.CommunicationModePropertyChanged, (args) => args.UIContext == UIContext.Application, false);
        }

        protected virtual void OnCommunicationModeChange(UIEventArgs args)
        {
            // A null argument is ignored and raises no notification.
            if (args != null)
            {
                RaisePropertyChangedEvent("IsCommunicationModeOffline");
            }
        }

        protected virtual Boolean FilterAreas(AreaModelView areaModelView)
        {
            // For example, an area with 0 descendant processors is filtered out, and one with 2 is
            // kept.
            return areaModelView.DescendantProcessorsCountForInstanceAndNormalAreas > 0;
        }

        private void GetNonPegasusProcessorAvailablePredicate()
        {
            isNonPegasusProcessorAvailable =
                (Object modelView) =>
                {
                    // Items that are not DomainObjectModelViewBase make this cast throw
                    // InvalidCastException.
                    DomainObjectModelViewBase modelViewBase = ((DomainObjectModelViewBase)modelView);
                    switch (modelViewBase.ObjectType)
                    {
                        case ObjectType.Area:
                            {
                                return FilterAreas((AreaModelView)modelViewBase);
                            }
                        case ObjectType.Enclosure:
                            {
                                // With the flag on, an enclosure counts if any processor is not a
                                // ClearConnect gateway and has some link that is not a CCA
                                // connection. All returns true on an empty link collection, so a
                                // processor with no links never counts.
                                if(IsNewCcaCcxDeviceActivationScreenEnabled)
                                {
                                    return ((EnclosureModelView)modelViewBase).ProcessorModelViewCollection.Any(
                                        proc=> (!proc.EnclosureDeviceType.IsClearConnectGateway() &&
                                                !proc.LinkNodeModelViewCollection.All(x=> x.LinkType.IsCcaLinkConnection())));
                               }

                               // With the flag off, an enclosure counts if any processor is not a
                               // Phoenix wireless hub; an enclosure with no processors gives
                               // false.
                               return ((EnclosureModelView)modelViewBase).ProcessorModelViewCollection.Any(proc => !proc.EnclosureDeviceType.IsPhoenixWirelessHub());

                            }
                        default:
                            {
                                // Any object type other than Area and Enclosure is always
                                // excluded.
                                return false;
                            }
                    }
                };
        }
    }
}

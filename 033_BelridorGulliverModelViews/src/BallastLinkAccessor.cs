/*
 * Lists the loads assigned to one ballast link as bindable rows and publishes the link's zone and
 * load counts and limits. The row list is filled on first read by PopulateLoadAssignments. After
 * that, link-node collection changes insert rows for an added enclosure's switch legs and emitters
 * ahead of the blank row, or remove a removed enclosure's rows and restore the blank row. A blank
 * row is one whose LoadModelView is null; one is kept only while the row count is below the link's
 * MaximumNumberOfDevices. Changes to NumberOfAssignedZones on the link are forwarded as
 * AssignedZonesCount.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    public partial class BallastLinkAccessor : InputOutputAccessor
    {
        /// <summary>
        /// The link whose limits and counts this accessor reports; its PropertyChanged is
        /// subscribed in the constructor.
        /// </summary>
        private readonly LinkModelView ballastLinkModelView;

        private ObservableCollection<ILoadLinkAssignment> loadLinkAssignments;

        /// <summary>
        /// The label comes from a static method because it is passed to the base constructor before
        /// any instance member can be used.
        /// </summary>
        public BallastLinkAccessor(DeviceModelViewBase device, InputOutputOptionType inputOutputOptionType, LinkModelView ballastLink)
            : base(inputOutputOptionType, GetCustomLabel(ballastLink))
        {
            Data = device;
            ballastLinkModelView = ballastLink;
            ballastLinkModelView.PropertyChanged += BallastLinkModelView_PropertyChanged;
        }

        private void BallastLinkModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NumberOfAssignedZones")
            {
                RaisePropertyChangedEvent("AssignedZonesCount");
            }
        }

        private static string GetCustomLabel(LinkModelView ballastLink)
        {
            string customLabel;
            // An owning enclosure with exactly one digital link gets the fixed ballast label.
            // Otherwise the label is numbered with the owner link node's NumberInGroup, so that
            // branch needs OwnerLinkNode to be set.
            if (ballastLink.OwnerLinkNode?.ParentModelView is EnclosureDeviceModelView enclosureDeviceModelView && enclosureDeviceModelView.DigitalLinks.Count() == 1)
            {
                customLabel = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.STR_BALLASTLINKLABEL);
            }
            else
            {
                customLabel = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.STR_LINK_CUSTOM_LABEL, ballastLink.OwnerLinkNode.LinkNodeInfo.NumberInGroup);
            }
            return customLabel;
        }

        public override object Data
        {
            get;
            protected set;
        }

        public ObservableCollection<ILoadLinkAssignment> LoadLinkAssignmentCollection
        {
            get
            {
                if (loadLinkAssignments == null)
                {
                    // The list stays null until first read and is filled once here; the
                    // collection-change handlers below use the field directly.
                    PopulateLoadAssignments();
                }
                return loadLinkAssignments;
            }
        }

        public virtual int MaximumZones
        {
            get
            {
                // Data must be an EnclosureDeviceModelView here; any other device type makes this
                // cast throw.
                return ((EnclosureDeviceModelView)this.Data).EnclosureDevice.GetMaximumZoneCountOnEachLoop();
            }
        }

        public int AssignedZonesCount
        {
            get
            {
                return this.ballastLinkModelView.NumberOfAssignedZones;
            }
        }

        public uint MaximumLoads
        {
            get
            {
                return ballastLinkModelView.MaximumNumberOfDevices;
            }
        }

        public int AssignedLoadCount
        {
            get
            {
                return ballastLinkModelView.NumberOfAssignedLoads;
            }
        }

        protected override void InitializeInputOutputOptions()
        {
        }

        private void AddLoadLinkAssignmentObject(EnclosureDeviceModelView ballastDevice)
        {
            // Appends one row per switch-leg controller and then one per emitter controller, in
            // that order, and leaves blank-row handling to the caller.
            ballastDevice.SwitchLegControllerModelViewCollection.ToList().ForEach(swlc =>
            {
                loadLinkAssignments.Add(new SwitchLegLinkAssignment(swlc.AssignedSwitchLeg, ballastLinkModelView));
            });
            ballastDevice.EmitterControllerModelViews.ToList().ForEach(ec =>
            {
                loadLinkAssignments.Add(new EmitterLinkAssignment(ec.AssignedEmitterModelView, ballastLinkModelView));
            });
        }

        private void LinkNodeModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // The new items are copied to a list and filtered to link nodes; each parent
                    // is passed on as an EnclosureDeviceModelView.
                    e.NewItems.OfType<LinkNodeModelView>().ToList().ForEach(ln =>
                    {
                        AddLoadLinkAssignmentObjectOnLoadAssignment(ln.ParentModelView as EnclosureDeviceModelView);
                    });
                    RaisePropertyChangeForAssignedCountProperties();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.OfType<LinkNodeModelView>().ToList().ForEach(ln =>
                    {
                        RemoveLoadLinkAssignmentObject(ln.ParentModelView as EnclosureDeviceModelView);
                    });

                    RaisePropertyChangeForAssignedCountProperties();
                    break;
            }
        }

        private void RaisePropertyChangeForAssignedCountProperties()
        {
            OnPropertyChanged("AssignedLoadCount");
            OnPropertyChanged("AssignedZonesCount");
            // Besides its own counts, the owning device's parent is told that
            // AssignedLoadsCountOnThirdPartyPanel changed, but only when the link has an owner
            // node.
            if (ballastLinkModelView.OwnerLinkNode != null)
            {
                ballastLinkModelView.OwnerLinkNode.DeviceModelView.ParentModelView.OnPropertyChanged("AssignedLoadsCountOnThirdPartyPanel");
            }
        }

        private void AddLoadLinkAssignmentObjectOnLoadAssignment(EnclosureDeviceModelView ballastDevice)
        {
            // The blank row is looked up once, and its index is read again before each insert, so
            // new rows go in order ahead of it and it stays last.
            var emptyRow = loadLinkAssignments.FirstOrDefault(la => la.LoadModelView == null);
            ballastDevice.SwitchLegControllerModelViewCollection.ToList().ForEach(swlc =>
            {
                loadLinkAssignments.Insert(emptyRow == null ? loadLinkAssignments.Count : loadLinkAssignments.IndexOf(emptyRow), new SwitchLegLinkAssignment(swlc.AssignedSwitchLeg, ballastLinkModelView));
            });
            ballastDevice.EmitterControllerModelViews.ToList().ForEach(ec =>
            {
                loadLinkAssignments.Insert(emptyRow == null ? loadLinkAssignments.Count : loadLinkAssignments.IndexOf(emptyRow), new EmitterLinkAssignment(ec.AssignedEmitterModelView, ballastLinkModelView));
            });
            // With a limit of 4, rows A and blank plus new loads B and C give A, B, C, blank,
            // which is 4 rows, so the blank stays. Adding D next gives 5 rows, so the blank is
            // removed.
            if (loadLinkAssignments.Count > ballastLinkModelView.MaximumNumberOfDevices)
            {
                loadLinkAssignments.Remove(emptyRow);
            }
        }

        private void RemoveLoadLinkAssignmentObject(EnclosureDeviceModelView ballastDevice)
        {
            if (ballastDevice.SwitchLegControllerModelViewCollection.Any())
            {
                // Rows are matched by Equals against each controller's assigned load. The matches
                // are copied with ToList first, so the collection is not changed while it is being
                // enumerated.
                loadLinkAssignments.Where(la => ballastDevice.SwitchLegControllerModelViewCollection.Any(swlc => swlc.AssignedSwitchLeg.Equals(la.LoadModelView))).ToList().ForEach(la =>
                {
                    loadLinkAssignments.Remove(la);
                });
            }
            if (ballastDevice.EmitterControllerModelViews.Any())
            {
                loadLinkAssignments.Where(la => ballastDevice.EmitterControllerModelViews.Any(ec => ec.AssignedEmitterModelView.Equals(la.LoadModelView))).ToList().ForEach(la =>
                {
                    loadLinkAssignments.Remove(la);
                });
            }
            AddBlankRow();
        }

        private void AddBlankRow()
        {
            // With a limit of 4 and three load rows but no blank, a blank is appended. With four
            // rows, or with a blank already present, nothing changes.
            if (loadLinkAssignments.FirstOrDefault(la => la.LoadModelView == null) == null && ballastLinkModelView.MaximumNumberOfDevices > loadLinkAssignments.Count)
            {
                loadLinkAssignments.Add(new SwitchLegLinkAssignment(ballastLinkModelView));
            }
        }
    }
}

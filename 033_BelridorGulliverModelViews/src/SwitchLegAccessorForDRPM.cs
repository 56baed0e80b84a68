/*
 * Tracks the enclosure assignments that belong to one loop of a DRPM enclosure device, keeping
 * that device alongside the enclosure held in Data. Both constructors hand the loop details to the
 * base class and then subscribe to the device. When the device reports IsDeleted, the accessor
 * drops every enclosure-assignment subscription it holds. Additions and removals reach
 * UpdateEnclosureAssignments, which acts only on assignments whose link is owned by this loop's
 * link node.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
	public class SwitchLegAccessorForDRPM : SwitchLegAccessor
	{
		EnclosureDeviceModelView enclosureDeviceMV;

		public SwitchLegAccessorForDRPM(EnclosureDeviceModelView enclosureDeviceModelView, EnclosureModelView enclosure, InputOutputOptionType optionType, int loopNumber, params int[] loopNumbers) :
			base(enclosure, optionType, loopNumber, loopNumbers)
		{
            InitializeAccessor(enclosureDeviceModelView);
		}

		public SwitchLegAccessorForDRPM(EnclosureDeviceModelView enclosureDeviceModelView, EnclosureModelView enclosure, InputOutputOptionType optionType, LinkModelView link, int loopNumber, params int[] loopNumbers) :
			base(enclosure, optionType, link, loopNumber, loopNumbers)
		{
            InitializeAccessor(enclosureDeviceModelView);
		}

        void InitializeAccessor(EnclosureDeviceModelView enclosureDeviceModelView)
        {
            // The base class Data property holds the enclosure; the enclosure device is kept here
            // because it is needed for the DRPM loop assignments.
            enclosureDeviceMV = enclosureDeviceModelView;

			// Subscribing here means a later IsDeleted notice reaches this accessor, which then
			// tears down the handlers it added.
			enclosureDeviceMV.PropertyChanged += enclosureDeviceMV_PropertyChanged;
            SetEnclosureAssignmentForDRPM(enclosureDeviceModelView);
        }

        private void enclosureDeviceMV_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			// Only deletion triggers teardown; other property changes are ignored. The handler
			// removes itself last, so the teardown runs once per deletion.
			if (e.PropertyName == "IsDeleted")
			{
				UnsubscribeEnclosureAssignmentPropertyChanges();

				enclosureDeviceMV.PropertyChanged -= enclosureDeviceMV_PropertyChanged;
			}
        }

		/// <summary>
		/// Detaches from the enclosure's assignment collection and from every assignment now in it,
		/// so the accessor of a deleted device stops reacting to them. Data is expected to hold an
		/// EnclosureModelView.
		/// </summary>
		void UnsubscribeEnclosureAssignmentPropertyChanges()
		{
			EnclosureModelView enclosure = Data as EnclosureModelView;
			enclosure.EnclosureAssignmentCollection.CollectionChanged -= EnclosureAssignmentCollection_CollectionChanged;
            foreach (EnclosureAssignment enclosureAssignment in enclosure.EnclosureAssignmentCollection)
            {
                enclosureAssignment.PropertyChanged -= EnclosureAssignment_PropertyChanged;
                enclosureAssignment.UnSubscribeSensorModelViewCollectionPropertyChanged(this);
            }
		}

        public EnclosureDeviceModelView EnclosureDeviceMV
        {
            get { return enclosureDeviceMV; }
        }

        /// <summary>
        /// The zone limit comes from the enclosure device's per-loop maximum, not from the
        /// enclosure.
        /// </summary>
        public override int MaximumZones
        {
            get { return enclosureDeviceMV.EnclosureDevice.GetMaximumZoneCountOnEachLoop(); }
        }

        /// <summary>
        /// Treats LoopIndex as 1-based: loop 2 matches the second link node that owns its link, and
        /// the assignment qualifies only if its LinkModelView is that node's link. When the device
        /// has fewer owner nodes than LoopIndex, the result is false.
        /// </summary>
        private bool IsValidForSelectedAccessor(EnclosureAssignment enclosureAssignment)
        {
            bool isValid = false;
            List<LinkNodeModelView> linkNodes = enclosureDeviceMV.LinkNodeModelViewCollection.Where(t => t.IsLinkOwner).ToList();
            if (linkNodes.Count > LoopIndex - 1 && enclosureAssignment.LinkModelView == linkNodes[LoopIndex - 1].LinkAssignedTo)
            {
                isValid = true;
            }
            return isValid;
        }

        protected override void UpdateEnclosureAssignments(EnclosureAssignment enclosureAssignment, NotifyCollectionChangedAction action)
        {
            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Skipping assignments already listed keeps an assignment from appearing
                        // twice when it is announced more than once.
                        if (!ObservableEnclosureAssignment.Contains(enclosureAssignment) && IsValidForSelectedAccessor(enclosureAssignment))
                        {
                            AddEnclosureAssignmentAndUpdateProperties(enclosureAssignment);
                        }
                    }
                    break;
                // Removal checks only the loop match; any other action, such as Replace or Reset,
                // changes nothing here.
                case NotifyCollectionChangedAction.Remove:
                    {
                        if (IsValidForSelectedAccessor(enclosureAssignment))
                        {
                            RemoveEnclosureAssignmentAndUpdateProperties(enclosureAssignment);
                        }
                    }
                    break;
            }

        }
    }
}

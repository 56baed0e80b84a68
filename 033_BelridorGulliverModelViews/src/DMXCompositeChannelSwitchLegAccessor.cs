/*
 * Keeps one flat list of switch-leg controller rows for an enclosure that holds several DMX
 * interfaces, grouped by interface slot with a divider row between groups. When a DMX interface
 * device model view is added to or removed from the device collection, a per-interface
 * DMXChannelSwitchLegAccessor is created or dropped and its PropertyChanged is hooked or unhooked.
 * Those collection changes, and any ChannelSwitchLegController change on an accessor, call
 * PopulateChannelSwitchLegControllers. That method edits the shared
 * channelSwitchLegControllerConnections list in place rather than replacing it, so bound views see
 * only inserts and removals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class DMXCompositeChannelSwitchLegAccessor : InputOutputAccessor
    {
        /// <summary>
        /// Backing list for ChannelSwitchLegController; it mixes controller rows and divider rows
        /// and is only changed in place.
        /// </summary>
        private ObservableCollection<SwitchLegControllerModelView> channelSwitchLegControllerConnections;

        public ObservableCollection<DMXChannelSwitchLegAccessor> DMXChannelSwitchLegAccessors { get; set; }

        /// <summary>
        /// One channel accessor for each DMX interface device of the enclosure, their rows joined in slot
        /// order; DMX interfaces added to or removed from the enclosure join or leave it.
        /// </summary>
        public DMXCompositeChannelSwitchLegAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType)
            : base(optionType)
        {
            Data = enclosure;
            channelSwitchLegControllerConnections = new ObservableCollection<SwitchLegControllerModelView>();
            DMXChannelSwitchLegAccessors = new ObservableCollection<DMXChannelSwitchLegAccessor>();
            foreach (DeviceModelViewBase deviceModelView in enclosure.DeviceModelViewCollection.Where(device => device.DeviceClassType == DeviceClass.DEVICE_CLASS_DMX_INTERFACE))
            {
                DMXChannelSwitchLegAccessor dmxChannelSwitchLegAccessor = new DMXChannelSwitchLegAccessor(enclosure, deviceModelView, optionType);
                dmxChannelSwitchLegAccessor.PropertyChanged += dmxChannelSwitchLegAccessor_PropertyChanged;
                DMXChannelSwitchLegAccessors.Add(dmxChannelSwitchLegAccessor);
            }
            PopulateChannelSwitchLegControllers();
            enclosure.DeviceModelViewCollection.CollectionChanged += DeviceModelViewCollection_CollectionChanged;
        }

        private void DeviceModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DMXChannelSwitchLegAccessor dmxChannelSwitchLegAccessor = null;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first new item is examined, and only devices of class DMXInterface
                    // get an accessor; other devices are ignored.
                    if ((e.NewItems[0] as DeviceModelViewBase).DeviceClassType == DeviceClass.DEVICE_CLASS_DMX_INTERFACE)
                    {
                        dmxChannelSwitchLegAccessor = new DMXChannelSwitchLegAccessor(Data as EnclosureModelView, e.NewItems[0] as DeviceModelViewBase, Type);
                        dmxChannelSwitchLegAccessor.PropertyChanged += dmxChannelSwitchLegAccessor_PropertyChanged;
                        DMXChannelSwitchLegAccessors.Add(dmxChannelSwitchLegAccessor);
                        PopulateChannelSwitchLegControllers();
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // The accessor is found by the device model view it was built for; if none
                    // matches, the removal changes nothing.
                    dmxChannelSwitchLegAccessor = DMXChannelSwitchLegAccessors.Where(accessor => accessor.DeviceModelView.Equals(e.OldItems[0])).FirstOrDefault();
                    if (dmxChannelSwitchLegAccessor != null)
                    {
                        dmxChannelSwitchLegAccessor.PropertyChanged -= dmxChannelSwitchLegAccessor_PropertyChanged;
                        foreach (SwitchLegControllerModelView model in dmxChannelSwitchLegAccessor.ChannelSwitchLegController.ToList())
                        {
                            channelSwitchLegControllerConnections.Remove(model);
                        }
                        DMXChannelSwitchLegAccessors.Remove(dmxChannelSwitchLegAccessor);
                        PopulateChannelSwitchLegControllers();
                    }
                    break;
            }
        }

        private void dmxChannelSwitchLegAccessor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Rebuild only when an accessor reports its controller list changed; other property
            // changes are ignored.
            if (e.PropertyName == "ChannelSwitchLegController")
            {
                PopulateChannelSwitchLegControllers();
            }
        }

        protected override void InitializeInputOutputOptions()
        {
            //No options to be configured.
        }

        public override object Data { get; protected set; }

        public ObservableCollection<SwitchLegControllerModelView> ChannelSwitchLegController
        {
            get
            {
                return channelSwitchLegControllerConnections;
            }
        }


        private void PopulateChannelSwitchLegControllers()
        {

            // Groups follow slot order, so accessors in slots 3 and 1 put slot 1's rows first.
            List<DMXChannelSwitchLegAccessor> dmxChannelSwitchLegAccessorList = DMXChannelSwitchLegAccessors.OrderBy(accessor => accessor.SlotNumber).ToList();
            int DMXChannelSwitchLegAccessorCount = dmxChannelSwitchLegAccessorList.Count;
            int GeneralInsertIndex = 0;

            // Iterate a copy because rows are removed from the live list; any row without an
            // assigned switch leg, or whose ChannelSwitchLegController is null, is dropped before
            // rebuilding.
            foreach (var item in channelSwitchLegControllerConnections.ToList())
            {
                var dmxLegItem = item as ChannelSwitchLegControllerModelView;
                var channelListItem = item as SwitchLegControllerModelView;
                if ((dmxLegItem != null && (dmxLegItem.ChannelSwitchLegController == null || dmxLegItem.ChannelSwitchLegController.AssignedSwitchLeg == null)) || (channelListItem != null && channelListItem.AssignedSwitchLeg == null))
                {
                    channelSwitchLegControllerConnections.Remove(item);
                }
            }


            if (DMXChannelSwitchLegAccessorCount > 0)
            {
                foreach (SwitchLegControllerModelView model in dmxChannelSwitchLegAccessorList[0].ChannelSwitchLegController)
                {
                    if (!channelSwitchLegControllerConnections.Contains(model))
                    {
                        // GeneralInsertIndex advances even when the model is already present; a
                        // row already in the list is moved to where it would have been inserted.
                        channelSwitchLegControllerConnections.Insert(GeneralInsertIndex, model);
                    }
                    else if (channelSwitchLegControllerConnections.IndexOf(model) != GeneralInsertIndex)
                    {
                        channelSwitchLegControllerConnections.Move(channelSwitchLegControllerConnections.IndexOf(model), GeneralInsertIndex);
                    }
                    GeneralInsertIndex++;
                }
            }

            for (int index = 1; index < DMXChannelSwitchLegAccessorCount; index++)
            {
                // A divider goes before each group after the first, unless the row at that
                // position is already a divider. Example: slots 1 and 2 with two and three
                // controllers give rows 0-1, a divider at 2 and rows 3-5.
                if ((channelSwitchLegControllerConnections.Count > GeneralInsertIndex && (channelSwitchLegControllerConnections[GeneralInsertIndex] as ChannelSwitchLegControllerModelView).IsDivider == false) || channelSwitchLegControllerConnections.Count == GeneralInsertIndex)
                {
                    AddEmptyRow(GeneralInsertIndex);
                }
                GeneralInsertIndex++;
                foreach (SwitchLegControllerModelView model in dmxChannelSwitchLegAccessorList[index].ChannelSwitchLegController)
                {
                    if (!channelSwitchLegControllerConnections.Contains(model))
                    {
                        channelSwitchLegControllerConnections.Insert(GeneralInsertIndex, model);
                    }
                    else if (channelSwitchLegControllerConnections.IndexOf(model) != GeneralInsertIndex)
                    {
                        channelSwitchLegControllerConnections.Move(channelSwitchLegControllerConnections.IndexOf(model), GeneralInsertIndex);
                    }
                    GeneralInsertIndex++;
                }
            }
        }

        private void AddEmptyRow(int index)
        {
            ChannelSwitchLegControllerModelView channelSwitchLegControllerModelView = new ChannelSwitchLegControllerModelView();
            channelSwitchLegControllerModelView.IsDivider = true;
            channelSwitchLegControllerConnections.Insert(index, channelSwitchLegControllerModelView);
        }
    }
}

/*
 * Summarises whether the processors and wireless devices under the dashboard's current selection
 * respond, returning a DeviceResponseStateEnum. The first bound value is the selected area,
 * enclosure, processor or link, and the second is the selected processor system. Each kind of
 * selection is narrowed to a list of processors and the links on them. GetDevices turns those
 * links into the activated two-way devices they carry, and GetDeviceResponse combines the
 * processors' own response states with those devices' states. Unset inputs, a missing processor
 * system or any other kind of selection give None.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsLeapDeviceResponseConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            DeviceResponseStateEnum retStatus = DeviceResponseStateEnum.None;

            if (values.Count() == 2 && values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {
                var selectedPSM = values[1] as ProcessorSystemModelView;
                if (selectedPSM != null)
                { 
                    if (values[0] is AreaModelView)
                    {
                        // All leaf areas are searched, keeping only processors that belong to the
                        // selected system and have at least one assigned LEAP-capable link.
                        var navigatedProcessorList = ((AreaModelView)values[0]).GetAllLeafAreas(true).SelectMany(p => p.EnclosureModelViewCollection).SelectMany(p => p.ProcessorModelViewCollection)
                            .Where(processorModelView => processorModelView.AssignedProcessorSystemModelView == selectedPSM)
                            .Where(p => p.LinkNodeModelViewCollection.Any(l => l.LinkAssignedTo != null && l.IsLinkNodeSupportsLEAP()));

                        var linkNodeModelViewCollection = navigatedProcessorList.SelectMany(p => p.LinkNodeModelViewCollection);

                        retStatus = GetDeviceResponse(GetDevices(linkNodeModelViewCollection), navigatedProcessorList.ToList());
                    }
                    else if (values[0] is ProcessorModelView)
                    {
                        var selectedProcessor = (ProcessorModelView)values[0];
                        LinkNodeModelViewCollection linkNodeModelViewCollection = selectedProcessor.LinkNodeModelViewCollection;
                        // A single selected processor is used as is, without checking it against
                        // the selected system.
                        retStatus = GetDeviceResponse(GetDevices(linkNodeModelViewCollection), new List<ProcessorModelView> { selectedProcessor });
                    }
                    else if (values[0] is EnclosureModelView)
                    {
                        var navigatedProcessorList = ((EnclosureModelView)values[0]).ProcessorModelViewCollection
                                                            .Where(processorModelView => processorModelView.AssignedProcessorSystemModelView == selectedPSM);

                        var linkNodeModelViewCollection = navigatedProcessorList.SelectMany(p => p.LinkNodeModelViewCollection);

                        retStatus = GetDeviceResponse(GetDevices(linkNodeModelViewCollection), navigatedProcessorList.ToList());
                    }
                    else if (values[0] is LinkModelView)
                    {
                        var selectedLink = (LinkModelView)values[0];

                        // A link is judged together with the one processor that owns it.
                        retStatus = GetDeviceResponse(GetDevices(selectedLink.AssignedDeviceNodes), new List<ProcessorModelView> { selectedLink.ProcessorModelView });
                    }
                }
            }

            return retStatus;
        }

        /// <summary>
        /// Links must support LEAP and be assigned. One-way devices are dropped, and only activated
        /// firmware-upgradable parents are kept, so unactivated devices never affect the result.
        /// </summary>
        private List<IFirmwareUpgradableObject> GetDevices(IEnumerable<LinkNodeModelView> linkNodeModelViews)
        {
            return linkNodeModelViews.Where(p => p.IsLinkNodeSupportsLEAP() && p.LinkAssignedTo != null)
                                        .SelectMany(p => p.DeviceNodesOnAssignedLinkFiltered)
                                        .Where(d => d.ParentModelView as DeviceModelViewBase is not { IsOneWayDevice: true }) //Exclude one-way devices
                                        .Select(d => d.ActivatableParentModelView).OfType<IFirmwareUpgradableObject>().Where(device => device.IsActivated).ToList();
        }

        /// <summary>
        /// Processors decide first: if all are Responding the result is RespondingToLeap, and an
        /// empty processor list also counts as all responding. If all processors are not
        /// responding, any device with a communication error gives DeviceNotResponding. A mix with
        /// at least one responding processor gives DeviceNotResponding, and any other mix gives
        /// None. For example, with one processor Responding and one NoResponse, both
        /// All checks fail and the Any branch gives DeviceNotResponding.
        /// </summary>
        private DeviceResponseStateEnum GetDeviceResponse(List<IFirmwareUpgradableObject> devices, List<ProcessorModelView> procs)
        {
            var status = DeviceResponseStateEnum.None;

            if (procs.All((proc) => proc.ProcessorResponseState == DeviceResponseStateEnum.Responding))
            {
                status = DeviceResponseStateEnum.RespondingToLeap;
            }
            else if (procs.All((proc) => proc.ProcessorResponseState == DeviceResponseStateEnum.NoResponse))
            {
                if (devices.Any((device) => device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.NotResponding))
                {
                    status = DeviceResponseStateEnum.DeviceNotResponding;
                }
                else if (devices.All((device) => device.IsResponding))
                {
                    // Reached only when no device has a communication error and every device is
                    // responding. Otherwise the status stays None.
                    status = DeviceResponseStateEnum.NotRespondingToLeap;
                }
            }
            else if (procs.Any((proc) => proc.ProcessorResponseState == DeviceResponseStateEnum.Responding))
            {
                status = DeviceResponseStateEnum.DeviceNotResponding;
            }
            return status;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

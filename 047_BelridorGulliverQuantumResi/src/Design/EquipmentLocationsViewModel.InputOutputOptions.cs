/*
 * Builds the list of wiring options an installer may assign for one enclosure. Options come either
 * from the enclosure's own accessors or, failing that, from a preset for KeypadEco2dBox enclosures
 * plus whatever each contained device contributes. A pruning pass then strips the Input option
 * according to the product type, the first device's class and the device kinds present. A null
 * enclosure yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Whether the enclosure's input/output options are its accessors. No enclosure does for
        /// every product; the product view models (Quantum, standalone QS) name the ones that do.
        /// </summary>
        public virtual bool IsEnclosureSupportAccesors(EnclosureModelView enclosure)
        {
            return false;
        }

        public IList<InputOutputOptionType> GetInputOutputOptions(
            EnclosureModelView enclosure)
        {
            // Starts empty and is filled in place by the helper calls below, so every branch
            // returns the same list instance.
            IList<InputOutputOptionType> ret = new List<InputOutputOptionType>();

            if (enclosure != null)
            {
                // Accessor types are copied as they are, one entry per accessor, and the
                // device-based sources below are then skipped entirely.
                if (IsEnclosureSupportAccesors(enclosure) == true)
                {
                    foreach (var accessor in enclosure.Accessors)
                    {
                        ret.Add(accessor.Type);
                    }
                }
                else
                {
                    // KeypadEco2dBox takes either the default set or only SwitchLegOutput,
                    // depending on CanAddDefaultOptionType.
                    if (enclosure.EnclosureType == EnclosureType.KeypadEco2dBox)
                    {
                        if (CanAddDefaultOptionType(enclosure))
                        {
                            AddDefaultOptionTypes(ret);
                        }
                        else
                        {
                            AddOptionToList(ret, InputOutputOptionType.SwitchLegOutput);
                        }
                    }

                    if ((enclosure.DeviceModelViewCollection.Count > 0))
                    {
                        // Each device adds to the same list, so options from several devices
                        // accumulate.
                        foreach (var device in enclosure.DeviceModelViewCollection)
                        {
                            AddOptionsFromDevice(ret, device);
                        }
                    }
                }

                // Pruning runs after both branches, so accessor-derived options can lose Input
                // too; with no devices nothing is pruned.
                if (enclosure.DeviceModelViewCollection.Count > 0)
                {
                    // Only the first device's class is consulted by the next two checks; later
                    // devices do not affect them.
                    DeviceClass devType = enclosure.DeviceModelViewCollection[0].DeviceClassType;

                    // Example: a QuantumResi or RadioRa3 project, a non-KeypadEco2dBox enclosure
                    // and a first device whose class hides input lose Input here.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
                        && enclosure.EnclosureType != EnclosureType.KeypadEco2dBox
                        && devType.IsInputOptionHiddenForHWQS()
                        && ret.Contains(InputOutputOptionType.Input))
                    {
                        ret.Remove(InputOutputOptionType.Input);
                    }
                    
                    if (enclosure.EnclosureType != EnclosureType.KeypadEco2dBox)
                    {
                        if (devType == DeviceClass.RoomController || devType == DeviceClass.RC_ECO_6_WIRE)
                        {
                            if (ret.Contains(InputOutputOptionType.Input))
                            {
                                ret.Remove(InputOutputOptionType.Input);
                            }
                        }
                    }

                    // Unlike the checks above, this one inspects every device and applies to
                    // KeypadEco2dBox as well; List.Remove returns false when Input is absent.
                    if (enclosure.DeviceModelViewCollection.Any(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CrestronDevice ||
                                                                          device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GeneralTypeMain ||
                                                                          device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.KeypadTypeMain))
                    {
                        ret.Remove(InputOutputOptionType.Input);
                    }

                }

            }

            return ret;
        }

	}
}

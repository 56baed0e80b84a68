/*
 * Spreads third-party network devices evenly across a processor system's assigned processors
 * during a compile. A static map from each assigned processor to the number of devices given to it
 * so far starts at zero. Each device then goes to the processor with the lowest count, and the map
 * is dropped after the compile.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    public class ThirdPartyDeviceCompiler : CompilerProcessorBase
    {
        private static readonly ThirdPartyDeviceCompiler instance = new ThirdPartyDeviceCompiler();
        private static Dictionary<Processor, int> processorAddressMap;
        private ThirdPartyDeviceCompiler()
        {
        }

        public static ThirdPartyDeviceCompiler Instance
        {
            get { return instance; }
        }

        private static void PopulateProcessorAddressMap(ProcessorSystem processorSystem)
        {
            ReadOnlyCollection<Processor> processors = processorSystem.GetAssignedProcessors();
            processorAddressMap = new Dictionary<Processor, int>();
            foreach (Processor processor in processors)
            {
                processorAddressMap.Add(processor, 0);
            }
        }

        private static void SetProcessorAddress(ProcessorSystem processorSystem)
        {
            IEnumerable<EnclosureDevice> enclosureDevices = processorSystem.RootArea.GetAllEnclosureDevices()
                .Where(p => p is ThirdPartyDevice);

            foreach (ThirdPartyDevice thirdPartyDevice in enclosureDevices.Cast<ThirdPartyDevice>())
            {
                Processor currentProcessor = thirdPartyDevice.ProcessorAssignedTo;
                // The count rises even when the device stays where it is, so every device counts
                // toward the balance; with three processors and five devices the counts end at 2,
                // 2 and 1.
                Processor nextProcessor = GetNextProcessor();
                if (currentProcessor != null && currentProcessor != nextProcessor)
                {
                    currentProcessor.UnassignEthernetDevice(thirdPartyDevice);
                }

                // Assigns only when the device has no processor at this point, so a device already
                // on the chosen processor is left in place.
                if (thirdPartyDevice.ProcessorAssignedTo == null)
                {
                    nextProcessor.AssignEthernetDevice(thirdPartyDevice);
                }
            }
        }

        private static Processor GetNextProcessor()
        {
            // The map must be populated first: a null map throws, and Min throws on an empty one.
            // Among processors tied at the lowest count, the first one enumerated wins.
            int minDeviceCountProcessor = processorAddressMap.Values.Min();
            Processor processor = processorAddressMap.First(p => p.Value == minDeviceCountProcessor).Key;
            processorAddressMap[processor]++;
            return processor;
        }

        #region Overrides of CompilerProcessorBase

        public override void OnBeforeCompile()
        {
        }

        public override void OnAfterCompile()
        {
            processorAddressMap = null;
        }

        #endregion
    }
}

/*
 * Spreads advanced programming across processors during a compile by choosing, from a given set of
 * processor ids, the one picked least often so far. Processors with a verified serial number are
 * preferred. OnBeforeCompile seeds a static count of zero for every processor assigned under the
 * first domain's processor systems. Each GetMinCountProcessor call filters that map, takes the
 * lowest count and increments it, so repeated calls rotate across processors. OnAfterCompile
 * discards the map, so calls outside a compile return null.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Compiler
{
	public class AdvancedConditionalProgrammingModelCompiler : CompilerProcessorBase
	{
		private static readonly AdvancedConditionalProgrammingModelCompiler instance = new AdvancedConditionalProgrammingModelCompiler();

		/// <summary>
		/// Maps each processor to the number of times it has been chosen in the current compile; it
		/// is null outside a compile.
		/// </summary>
		private static Dictionary<Processor, int> processorAddressMap;

		public static AdvancedConditionalProgrammingModelCompiler Instance
		{
			get
			{
				return instance;
			}
		}

		private AdvancedConditionalProgrammingModelCompiler()
		{
		}

		internal Processor GetMinCountProcessor(ReadOnlyCollection<uint> listProcessors)
		{
			if (processorAddressMap == null || listProcessors == null)
			{
				return null;
			}
			Dictionary<Processor, int> activatedProcessorIfExists = GetActivatedProcessorIfExists(listProcessors);
			Processor processor = null;
			// An empty result, when none of the listed ids are in the map, returns null and
			// changes no count.
			if (activatedProcessorIfExists.Count > 0)
			{
				int minDeviceCountProcessor = activatedProcessorIfExists.Values.Min();
				// A tie goes to the first minimal entry in enumeration order. With counts A=2, B=1
				// and C=1, one of B or C is returned and its count becomes 2, so the next call
				// picks the other.
				processor = activatedProcessorIfExists.First((KeyValuePair<Processor, int> p) => p.Value == minDeviceCountProcessor).Key;
				processorAddressMap[processor]++;
			}
			return processor;
		}

		private Dictionary<Processor, int> GetActivatedProcessorIfExists(ReadOnlyCollection<uint> listProcessors)
		{
			Dictionary<Processor, int> dictionary = null;
			Dictionary<Processor, int> dictionary2 = processorAddressMap.Where((KeyValuePair<Processor, int> p) => listProcessors.Contains(p.Key.Id)).ToDictionary((KeyValuePair<Processor, int> p) => p.Key, (KeyValuePair<Processor, int> p) => p.Value);
			// If any listed processor is verified, the unverified ones are dropped entirely.
			// Otherwise all listed processors compete.
			if (dictionary2.Keys.Any((Processor k) => k.SerialNumberState == SerialNumberState.Verified))
			{
				dictionary = dictionary2.Where((KeyValuePair<Processor, int> p) => p.Key.SerialNumberState == SerialNumberState.Verified).ToDictionary((KeyValuePair<Processor, int> p) => p.Key, (KeyValuePair<Processor, int> p) => p.Value);
			}
			return dictionary ?? dictionary2;
		}

		public override void OnBeforeCompile()
		{
			processorAddressMap = new Dictionary<Processor, int>();
			foreach (ProcessorSystem childProcessorSystem in Project.Fetch().GetDomains()[0].GetChildProcessorSystems())
			{
				foreach (Processor assignedProcessor in childProcessorSystem.GetAssignedProcessors())
				{
					// Dictionary.Add throws if the same processor is listed under two processor
					// systems.
					processorAddressMap.Add(assignedProcessor, 0);
				}
			}
		}

		public override void OnAfterCompile()
		{
			processorAddressMap = null;
		}
	}
}

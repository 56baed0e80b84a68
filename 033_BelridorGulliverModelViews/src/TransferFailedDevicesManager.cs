/*
 * Keeps, per processor id, the hrefs of devices whose transfer failed, in one instance shared
 * through Singleton. Add and Remove match hrefs without regard to case. Remove drops a processor's
 * entry once its last href is gone, and MergeTo folds the current entries into a dictionary the
 * caller passes in. Stored values can be deferred LINQ sequences built on earlier values, so they
 * are evaluated again each time they are enumerated.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class TransferFailedDevicesManager : Singleton<TransferFailedDevicesManager>
	{
		/// <summary>
		/// Key is the processor id and value is that processor's failed device hrefs. Add and
		/// Remove never leave a key with an empty sequence.
		/// </summary>
		private readonly ConcurrentDictionary<uint, IEnumerable<string>> processorToFailedDeviceHrefsMap;

		private TransferFailedDevicesManager()
		{
			processorToFailedDeviceHrefsMap = new ConcurrentDictionary<uint, IEnumerable<string>>();
		}

		#region Public Methods

		/// <summary>
		/// The wrapper reads the live dictionary, so later Add or Remove calls show through it.
		/// </summary>
		public IReadOnlyDictionary<uint, IEnumerable<string>> GetMappingDataAsReadOnly()
		{
			return new ReadOnlyDictionary<uint, IEnumerable<string>>(processorToFailedDeviceHrefsMap);
		}

		public void MergeTo(ConcurrentDictionary<uint, IEnumerable<string>> dictionaryToMerge)
		{
			foreach (KeyValuePair<uint, IEnumerable<string>> map in processorToFailedDeviceHrefsMap)
			{
				// For a processor the target already holds, Union keeps the target's hrefs and
				// adds the missing ones, comparing with default string equality.
				dictionaryToMerge.AddOrUpdate(map.Key, map.Value, (_, list) => list.Union(map.Value));
			}
		}

		public void Remove(uint processorId, string deviceHref)
		{
			IEnumerable<string> currentFailedHrefs;
			while (processorToFailedDeviceHrefsMap.TryGetValue(processorId, out currentFailedHrefs))
			{
				Log.LogInformation("{ClassName}: Removing data {ProcessorId}, {DeviceHref}", nameof(TransferFailedDevicesManager), processorId, deviceHref);
				// Example: with hrefs ["A", "b"], removing "B" leaves ["A"]; removing "a" next
				// gives an empty sequence, and the key is dropped.
				IEnumerable<string> updatedFailedHrefs =
					currentFailedHrefs.Where(href => !string.Equals(href, deviceHref, System.StringComparison.InvariantCultureIgnoreCase));
				if (updatedFailedHrefs.Any())
				{
					if (processorToFailedDeviceHrefsMap.TryUpdate(processorId, updatedFailedHrefs, currentFailedHrefs))
					{
						return;
					}
				}
				else
				{
					if (((ICollection<KeyValuePair<uint, IEnumerable<string>>>)processorToFailedDeviceHrefsMap).Remove(new KeyValuePair<uint, IEnumerable<string>>(processorId, currentFailedHrefs)))
					{
						return;
					}
				}
			}
		}

		public void Add(uint processorId, string deviceHref)
		{
			Log.LogInformation("{ClassName}: Adding data {ProcessorId}, {DeviceHref}", nameof(TransferFailedDevicesManager), processorId, deviceHref);
			// A new processor gets a one-item list. An href already present in any casing leaves
			// the value unchanged.
			processorToFailedDeviceHrefsMap.AddOrUpdate(processorId, new List<string> { deviceHref }, (_, list) => list.Contains(deviceHref, System.StringComparer.InvariantCultureIgnoreCase) ? list : list.Append(deviceHref));
		}

		public void Clear()
		{
			processorToFailedDeviceHrefsMap?.Clear();
		}

		protected override void OnCleanUp()
		{
			Clear();
			base.OnCleanUp();
		}

		private static ILogger<TransferFailedDevicesManager> Log
		{
			get
			{
				return BelridorLogging<TransferFailedDevicesManager>.Log;
			}
		}

		#endregion
	}
}

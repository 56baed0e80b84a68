/*
 * Decides which processors in an area can go to a subsystem and how far an area's processors are
 * assigned to the selected subsystem. Every check first turns the area into its leaf areas through
 * GetLeafAreaList, then walks each leaf's non-deleted processors, testing IsAssignableProcessor
 * and AssignedProcessorSystemModelView. The methods share no state and can be called in any order.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public static class SubsystemAssignableProcessorFilterHelper
	{
		/// <summary>
		/// A leaf area stands for itself as a one-item list, and any other area gives its child
		/// leaf list, so callers only ever iterate leaf areas.
		/// </summary>
		public static ReadOnlyCollection<AreaModelView> GetLeafAreaList(AreaModelView areaModelView)
		{
			List<AreaModelView> leafAreaList = null;

			if (areaModelView.IsLeaf)
			{
				leafAreaList = new List<AreaModelView>();
				leafAreaList.Add(areaModelView);
			}
			else
			{
				leafAreaList = areaModelView.ChildLeafAreaModelViewList;
			}

			return leafAreaList.AsReadOnly();
		}

		/// <summary>
		/// Returns on the first non-deleted processor whose enclosure type passes IsAthenaProcessor
		/// and that IsDevicePassFilter accepts; an area with no leaves or no such processor gives
		/// false.
		/// </summary>
		public static bool IsAnyProcessorInAreaAvailableForSubsystemAssignment(AreaModelView areaModelView, bool includeAssignedItems)
		{
			foreach (var leafAreaModelView in GetLeafAreaList(areaModelView))
			{
				var processorList = leafAreaModelView.AllProcessors
														.Where(p => !p.IsDeleted && p.EnclosureType.IsAthenaProcessor())
														.ToList();

				foreach (var processorModelView in processorList)
				{
					if (IsDevicePassFilter(processorModelView, includeAssignedItems))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Anything that is not an assignable ProcessorModelView fails, even when
		/// includeAssignedItems is true.
		/// </summary>
		public static bool IsDevicePassFilter(DeviceModelViewBase deviceModelViewBase, bool includeAssignedItems)
		{
			if (deviceModelViewBase.IsAssignableProcessor)
			{
				var processorModelView = deviceModelViewBase as ProcessorModelView;
				if (processorModelView != null)
				{
					// If we want to include already assigned items, just return true
					// If we don't want to include assigned items yet the processor has not been assigned, return true
					if (includeAssignedItems || processorModelView.AssignedProcessorSystemModelView == null)
					{
						return true;
					}
				}
			}

			return false;
		}

		#region AssignAllButton 

		/// <summary>
		/// True as soon as one assignable processor is either unassigned or already in the selected
		/// subsystem; false when every one belongs to another subsystem or there are none.
		/// </summary>
		public static bool IsAnyProcessorNotAssignedToOtherSubsystem(AreaModelView areaModelView, ProcessorSystemModelView selectedProcessorSystemModelView)
		{
			foreach (var leafAreaModelView in GetLeafAreaList(areaModelView))
			{
				var assignableProcessorList = leafAreaModelView.AllProcessors
																.Where(p => !p.IsDeleted)
																.ToList();
				foreach (var assignableProcessor in assignableProcessorList)
				{
					if (assignableProcessor.IsAssignableProcessor)
					{
						var processorModelView = (ProcessorModelView)assignableProcessor;
						if (processorModelView.AssignedProcessorSystemModelView == null)
						{
							return true;
						}
						else if (processorModelView.AssignedProcessorSystemModelView == selectedProcessorSystemModelView)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Three-way result: true when no assignable processor is unassigned, which includes
		/// processors held by other subsystems and an area with none; null when some are unassigned
		/// but at least one is in the selected subsystem; false otherwise. Example: A in the
		/// selected subsystem and B unassigned gives null, while B unassigned alone gives false.
		/// </summary>
		public static bool? AreAllProcessorsAssigned(AreaModelView areaModelView, ProcessorSystemModelView selectedProcessorSystemModelView)
		{
			var leafAreaList = GetLeafAreaList(areaModelView);

			var areNotOtherProcessorSystemMod = true;
			var areAllAssigned = false;

			foreach (var leafAreaModelView in leafAreaList)
			{
				var assignableProcessorList = leafAreaModelView.AllProcessors
																.Where(p => !p.IsDeleted)
																.ToList();

				foreach (var assignableProcessor in assignableProcessorList)
				{
					if (assignableProcessor.IsAssignableProcessor)
					{
						var processorModelView = (ProcessorModelView)assignableProcessor;
						if (processorModelView.AssignedProcessorSystemModelView != null)
						{
							if (processorModelView.AssignedProcessorSystemModelView == selectedProcessorSystemModelView)
							{
								areAllAssigned = true;
							}
						}
						else
						{
							areNotOtherProcessorSystemMod = false;
						}
					}
				}
			}

			if (areNotOtherProcessorSystemMod)
			{
				return true;
			}
			else if (areAllAssigned)
			{
				return null;
			}
			else
			{
				return false;
			}
		}

		#endregion AssignAllButton 
	}
}

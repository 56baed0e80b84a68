/*
 * Holds a lighting item's daylighting state: a lazily loaded gain group reference, a design type
 * and the item's own gain. Association callbacks route group changes to SetAssociatedGainGroup,
 * which adjusts the design type before storing the group. Gain uses the region's calibration type
 * to choose between the group's gain and the stored one. Setters raise PropertyChanged only on an
 * actual change.
 */
using System.Linq;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
#nullable enable

namespace Belridor.Gulliver.DomainObjects
{
	internal class DaylightValueObject : INotifyPropertyChanged
	{
		/// <summary>
		/// Null until a group id is given or a group is assigned; while null, both
		/// GainGroupAssignedTo and Gain return null.
		/// </summary>
		ReferenceLazyLoad<uint, ObjectType, GainGroup>? gainGroupAssignedTo;

		DaylightingDesignType daylightingDesignType = DaylightingDesignType.NoDaylighting;
		private uint? gain;

		internal DaylightValueObject()
		{ }

		internal DaylightValueObject(uint gainGroupId)
		{
			// GainGroup.Fetch loads the group by id only when Value is first read.
			this.gainGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, GainGroup>(gainGroupId, GainGroup.Fetch);
		}

		internal GainGroup? GainGroupAssignedTo
		{
			get { return this.gainGroupAssignedTo?.Value; }

			private set
			{
				if (this.gainGroupAssignedTo != null)
				{
					this.gainGroupAssignedTo.Value = value;
				}
				else
				{
					this.gainGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, GainGroup>(value);
				}
			}
		}

		internal DaylightingDesignType DaylightingDesignType
		{
			get
			{
				return this.daylightingDesignType;
			}

			set
			{
				if (this.daylightingDesignType != value)
				{
					this.daylightingDesignType = value;
					this.RaisePropertyChange(nameof(DaylightingDesignType));
				}
			}
		}

		/// <summary>
		/// Uses either this.gain or the GainGroup's gain
		/// </summary>
		public uint? Gain
		{
			get
			{
				if (this.GainGroupAssignedTo == null)
					return null;

				// The group's parent must be a DaylightingRegion for this cast to succeed.
				DaylightingSetPointGainCalibrationType calibrationType = ((DaylightingRegion)this.GainGroupAssignedTo.BelridorParent!).DaylightingSetPointGainCalibrationType;
				// A SwitchLeg region returns this item's stored gain, FixtureManager or Balanced
				// return the group's gain even when this.gain is set, and any other type yields
				// null.
				switch(calibrationType)
				{
					case DaylightingSetPointGainCalibrationType.FixtureManager:
					case DaylightingSetPointGainCalibrationType.Balanced:
						return this.GainGroupAssignedTo.Gain;
					case DaylightingSetPointGainCalibrationType.SwitchLeg:
						return this.gain;
					default:
						return null;
				}
			}

			// Stores the item's own gain in every mode, so the value only shows through Gain under
			// SwitchLeg.
			internal set
			{
				if (this.gain != value)
				{
					this.gain = value;
					this.RaisePropertyChange(nameof(Gain));
				}
			}
		}

		internal void SetAssociationCallback(AssociationCallbackMethods<IDaylightable, GainGroup> callbackMethods)
		{
			AssociationBase<IDaylightable, GainGroup>.SetAssignedObjectMethod setMethod = SetAssociatedGainGroup;

			// The unassign delegate is chosen once, from the group assigned at this call.
			AssociationBase<IDaylightable, GainGroup>.UnassignObjectMethod unassignMethod =
				this.GainGroupAssignedTo == null
					? callbackMethods.NullUnassignDelegate
					: this.GainGroupAssignedTo.UnassignDaylightable;

			callbackMethods.SetCallbackMethods(
				() => this.GainGroupAssignedTo,
				setMethod,
				unassignMethod,
				gainGroup => { this.GainGroupAssignedTo = gainGroup; });
		}

		private void SetAssociatedGainGroup(GainGroup? gainGroup)
		{
			// CanSetNoDaylighting reads the current group, so it must run before the new group is
			// stored; listeners see the design type change first.
			if (this.GainGroupAssignedTo != gainGroup)
			{
				if (gainGroup == null)
				{
					if (this.CanSetNoDaylighting())
					{
						this.DaylightingDesignType = DaylightingDesignType.NoDaylighting;
					}
				}
				else
				{
					this.DaylightingDesignType = DaylightingDesignType.ExternalSensor;
				}
				this.GainGroupAssignedTo = gainGroup;
				this.RaisePropertyChange(nameof(GainGroupAssignedTo));
			}
		}

		private bool CanSetNoDaylighting()
		{
			// Is no daylighting, always a possible option whether assigned to something already or knot.
			bool canSetNoDaylighting = true;

			// For this group that it's assigned to ( but not the assinged to gain group ),
			// we need to check it if contained any emitters or switchlegs that are assigned to a gain group
			if (this.GainGroupAssignedTo != null)
			{
				// False when another gain group in this region lists an emitter or switch leg
				// whose DaylightValueObject is this instance, compared by reference since Equals
				// isn't overridden.
				canSetNoDaylighting = !this.GainGroupAssignedTo.
												ParentDaylightingRegion.
													ObservableGainGroups.
														Where(gg => gg != this.GainGroupAssignedTo).
															Cast<GainGroup>().
																Where(gainGroup =>
																	gainGroup.ObservableAssignedDaylightables.
																		Any(d =>
																			((d as Emitter)?.DaylightValueObject.Equals(this) ?? false) ||
																			((d as SwitchLeg)?.DaylightValueObject.Equals(this) ?? false))).
																				Select(gainGroup => new { gainGroup }).
																					Any();
			}
			return canSetNoDaylighting;
		}

		public event PropertyChangedEventHandler? PropertyChanged;

		private void RaisePropertyChange(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}

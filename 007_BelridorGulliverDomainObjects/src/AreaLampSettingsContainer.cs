/*
 * Rolls lamp life expectancy and lamp pre-warning time up through the area tree. An area's value
 * is read lazily: when unset, the getter recomputes it from the child areas and lighting switch
 * legs, giving their common value, or MixedValue when they differ. It also tracks the smallest
 * life and the largest pre-warning time among them. A recalculation that changes anything can walk
 * up the chain of parents, each recomputing in turn. Setting a value on an area works the other
 * way, pushing it down to every child area and switch leg.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The Area variation of Lamp Settings which will internally propogate the Lamp settings calculated to increment the global values maintained by Projects and areas higher than this area in the hierarchy.
    /// </summary>
    public class AreaLampSettingsContainer : LampSettingsContainer
    {
        /// <summary>
        /// The minimum Lamp Life Expectancy in all the child switch legs.
        /// </summary>
        uint? minLampLifeExpectancyInChildSwitchLegs;

        /// <summary>
        /// The maximum Pre-Warning Time in all the child switch legs.
        /// </summary>
        uint? maxPreWarningTimeInChildSwitchLegs;

        /// <summary>
        /// Marker stored as the area's value when its children disagree; at 65535 it also fits the
        /// ushort pre-warning time.
        /// </summary>
        public const ushort MixedValue = 0xFFFF;

        public override uint? LampLifeExpectancy
        {
            get 
            {
                // Null means not yet computed, so the first read triggers a recalculation that
                // does not notify the parent.
                if (!lampLifeExpectancy.HasValue)
                {
                    RecalculateLampLifeExpectancy(false);
                }
                return lampLifeExpectancy;
            }
        }

        public override ushort? LampPreWarningTime
        {
            get 
            {
                if (!lampPreWarningTime.HasValue)
                {
                    RecalculateLampPreWarningTime(false);
                }
                return lampPreWarningTime;
            }
        }

        public uint? MinLampLifeExpectancyInChildSwitchLegs
        {
            get
            {
                return minLampLifeExpectancyInChildSwitchLegs;
            }
        }

        public uint? MaxPreWarningTimeInChildSwitchLegs
        {
            get
            {
                return maxPreWarningTimeInChildSwitchLegs;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AreaLampSettingsContainer"/> class for a specified owner area.
        /// </summary>
        public AreaLampSettingsContainer(Area ownerArea) : base(ownerArea) 
        {
            // Both values start unset so the first read of each property computes it from the
            // children.
            lampLifeExpectancy = null;

            lampPreWarningTime = null;
        }

        /// <summary>
        /// Internal Method to Set Property.
        /// </summary>
        /// <param name="propertyValue">The property value.</param>
        /// <param name="propertyName">The property name of the type whose property is to be set.</param>
        /// <returns>The previous property value.</returns>
        internal override object SetPropertyInternal(string propertyName, object propertyValue, bool recursiveUpdate)
        {
            // The base call stores the new value and returns the previous one.
            object oldValue = base.SetPropertyInternal(propertyName, propertyValue, recursiveUpdate);

            // Both sides are compared as uint; a null old value converts to 0, so writing 0 over
            // an unset value counts as no change and nothing is pushed down.
            uint newValue = Convert.ToUInt32(propertyValue, I18NManager.InvariantCulture);
            if (Convert.ToUInt32(oldValue, I18NManager.InvariantCulture) != newValue)
            {
                switch (propertyName)
                {
                    case "LampLifeExpectancy":
                        // Every child is about to receive this same value, so it is also the new
                        // extreme among the children.
                        minLampLifeExpectancyInChildSwitchLegs = newValue;
                        break;
                    case "LampPreWarningTime":
                        maxPreWarningTimeInChildSwitchLegs = newValue;
                        break;
                }

                // Each child area's own SetPropertyInternal pushes the value further down, so one
                // call on an area reaches every area and switch leg beneath it.
                UpdateLampSettingAtLowerLevels(propertyName, newValue);
            }

            return oldValue;
        }
        
        /// <summary>
        /// Updates the lamp setting at lower levels for Areas and SwitchLegs owned by owner Area.
        /// </summary>
        private void UpdateLampSettingAtLowerLevels(string propertyName, uint value)
        {
            foreach (Area childArea in ((Area)Owner).GetAreas())
            {
                // The push continues through child areas regardless of the false flag, because a
                // changed value is always forwarded downward.
                childArea.LampSettingsContainer.SetPropertyInternal(propertyName, value, false);
            }

            foreach (SwitchLeg sl in ((Area)Owner).GetLightingSwitchLegs())
            {
                sl.LampSettingsContainer.SetPropertyInternal(propertyName, value, false);
            }

        }

        /// <summary>
        /// <para>
        /// This method is utilized to recalculate the Lamp Life Expectency of an area. 
        /// The value of lamp life expectencies of all the child switch legs and areas are utilized to calculate the life expectency of the current area.
        /// </para>
        /// <para>
        /// The Lamp Life Expectency of an area is equal to the minimum lamp life expectency among all the child switch legs and areas excluding the unassigned values.
        /// The Unassigned lamp life expectencies has a value of 0. So, When we retrive all unassigned values, then the value 0 will be deemed as a lamp life expectency irrespective of other assigned values.
        /// Hence the unassigned is handled separately.
        /// </para>
        /// <para>
        /// In cases, the lamp life expectency of areas and switch legs within an area are same, the current area should also provide this same value.
        /// Howeber if there are different values, the mixed value for lamp life expectency should be send to the current area.
        /// </para>
        /// </summary>
        internal override void RecalculateLampLifeExpectancy(bool recursivelyUpdateParent)
        {
            uint? oldValue = lampLifeExpectancy;
            uint? oldMinLampLifeExpectancyInChildSwitchLegs = minLampLifeExpectancyInChildSwitchLegs;
            minLampLifeExpectancyInChildSwitchLegs = null;
            uint? minLampLifeExpectancy = null;

            foreach (Area childArea in ((Area)Owner).GetAreas())
            {
                AreaLampSettingsContainer lampSettings = childArea.LampSettingsContainer as AreaLampSettingsContainer;
                // Reading the child's value first makes the child recompute if it is unset, which
                // also fills in the child's MinLampLifeExpectancyInChildSwitchLegs checked next.
                uint? childAreaMinLampLifeExpectancy = lampSettings.LampLifeExpectancy;
                
                // A child area whose subtree has contributed no life value is skipped, so it
                // cannot affect the minimum or cause the mixed marker.
                if(lampSettings.MinLampLifeExpectancyInChildSwitchLegs.HasValue)
                {
                    if (!minLampLifeExpectancy.HasValue)
                    {
                        // The first contributing child sets both the area value and the running
                        // minimum.
                        minLampLifeExpectancy = childArea.LampSettingsContainer.LampLifeExpectancy;
                        minLampLifeExpectancyInChildSwitchLegs = lampSettings.MinLampLifeExpectancyInChildSwitchLegs;
                    }
                    else
                    {
                        if (minLampLifeExpectancyInChildSwitchLegs > lampSettings.MinLampLifeExpectancyInChildSwitchLegs)
                        {
                            minLampLifeExpectancyInChildSwitchLegs = lampSettings.MinLampLifeExpectancyInChildSwitchLegs;
                        }
                        // Once the marker is set it stays; otherwise any differing child turns the
                        // value into the marker. Example: legs at 2000 and 3000 give MixedValue
                        // with minimum 2000, while two legs at 2000 give 2000 and 2000.
                        if (minLampLifeExpectancy != (uint)MixedValue && minLampLifeExpectancy.Value != lampSettings.LampLifeExpectancy)
                        {
                            minLampLifeExpectancy = MixedValue;
                        }
                    }
                }
            }
            // Switch legs always contribute, unlike child areas, which must first pass the
            // HasValue check.
            foreach (SwitchLeg childSwitchLeg in ((Area)Owner).GetLightingSwitchLegs())
            {
                if (!minLampLifeExpectancy.HasValue)
                {
                    minLampLifeExpectancy = childSwitchLeg.LampSettingsContainer.LampLifeExpectancy;
                    minLampLifeExpectancyInChildSwitchLegs = childSwitchLeg.LampSettingsContainer.LampLifeExpectancy.Value;
                }
                else
                {
                    if (minLampLifeExpectancyInChildSwitchLegs > childSwitchLeg.LampSettingsContainer.LampLifeExpectancy)
                    {
                        minLampLifeExpectancyInChildSwitchLegs = (uint)childSwitchLeg.LampSettingsContainer.LampLifeExpectancy;
                    }
                    if (minLampLifeExpectancy != (uint)MixedValue && minLampLifeExpectancy.Value != childSwitchLeg.LampSettingsContainer.LampLifeExpectancy)
                    {
                        minLampLifeExpectancy = MixedValue;
                    }
                }
            }
            // Nothing happens when neither the value nor the tracked minimum changed, which also
            // ends the upward walk at the first level left unaffected.
            if (oldValue != minLampLifeExpectancy || oldMinLampLifeExpectancyInChildSwitchLegs != MinLampLifeExpectancyInChildSwitchLegs)
            {
                // Listeners are told only when the value itself changed; a change in the minimum
                // alone still updates the parent, but without an event.
                if (oldValue != minLampLifeExpectancy)
                {
                    // If no child contributed, null is stored, and the getter will try again on
                    // its next read.
                    lampLifeExpectancy = minLampLifeExpectancy;
                    RaisePropertyChange("LampLifeExpectancy");


                }

                if (recursivelyUpdateParent)
                {
                    CalculateLampLifeExpectancyForParent();
                }
            }

        } 

        /// <summary>
        /// Calculates the lamp life expectancy for parent of the current Area.
        /// </summary>
        private void CalculateLampLifeExpectancyForParent()
        {
            // The walk ends at an owner with no parent container; each parent recomputes with
            // recursion on, so it keeps climbing while values change.
            if (Owner.LampSettingsContainerParent != null)
            {
                Owner.LampSettingsContainerParent.LampSettingsContainer.RecalculateLampLifeExpectancy(true);
            }
        }

        /// <summary>
        /// <para>
        /// This method is utilized to recalculate the Lamp Pre Warning Time of an area. 
        /// The value of max pre warning time of all the child switch legs and areas are utilized to calculate the pre warning time of the current area.
        /// </para>
        /// <para>
        /// The Pre Warning Time of an area is equal to the max pre warning time among all the child switch legs and areas excluding the unassigned values.
        /// The Unassigned Pre Warning time has a value of 0. So, When we retrive all unassigned values, then the value 0 will be deemed as a Pre Warning Time irrespective of other assigned values. 
        /// Hence the unassigned is handled separately.
        /// </para>
        /// <para>
        /// In cases, the pre warning time of areas and switch legs within an area are same, the current area should also provide this same value.
        /// Howeber if there are different values, the mixed value for pre warning time should be send to the current area.
        /// </para>
        /// </summary>
        internal override void RecalculateLampPreWarningTime(bool recursivelyUpdateParent)
        {
            // Mirrors the life calculation with a maximum instead of a minimum: the largest
            // pre-warning time is tracked, and differing children turn the value into MixedValue.
            ushort? oldValue = lampPreWarningTime;
            uint? oldMaxPreWarningTimeInChildSwitchLegs = maxPreWarningTimeInChildSwitchLegs;
            maxPreWarningTimeInChildSwitchLegs = null;
            ushort? maxPreWarningTime = null;

            foreach (Area childArea in ((Area)Owner).GetAreas())
            {
                AreaLampSettingsContainer lampSettings = childArea.LampSettingsContainer as AreaLampSettingsContainer;
                ushort? childAreaMaxPreWarningTime = lampSettings.LampPreWarningTime;

               // A child area with no tracked maximum has no contributing switch legs beneath it
               // and is skipped.
               if(lampSettings.MaxPreWarningTimeInChildSwitchLegs.HasValue )
                {
                    if (!maxPreWarningTime.HasValue)
                    {
                        maxPreWarningTime = childArea.LampSettingsContainer.LampPreWarningTime;
                        maxPreWarningTimeInChildSwitchLegs = lampSettings.MaxPreWarningTimeInChildSwitchLegs;


                    }
                    else
                    {
                        if (maxPreWarningTimeInChildSwitchLegs < lampSettings.MaxPreWarningTimeInChildSwitchLegs)
                        {
                            maxPreWarningTimeInChildSwitchLegs = lampSettings.MaxPreWarningTimeInChildSwitchLegs;
                        }

                        // Example: legs at 10 and 30 give a value of MixedValue and a tracked
                        // maximum of 30; two legs at 10 give 10 and 10.
                        if (maxPreWarningTime != MixedValue && maxPreWarningTime != childArea.LampSettingsContainer.LampPreWarningTime)
                        {
                            maxPreWarningTime = MixedValue;
                        }
                    }
                }
               
            }
            foreach (SwitchLeg childSwitchLeg in ((Area)Owner).GetLightingSwitchLegs())
            {
                if (!maxPreWarningTime.HasValue)
                {
                    maxPreWarningTime = childSwitchLeg.LampSettingsContainer.LampPreWarningTime;
                    maxPreWarningTimeInChildSwitchLegs = childSwitchLeg.LampSettingsContainer.LampPreWarningTime.Value;
                }
                else
                {
                    if (maxPreWarningTimeInChildSwitchLegs < childSwitchLeg.LampSettingsContainer.LampPreWarningTime)
                    {
                        maxPreWarningTimeInChildSwitchLegs = childSwitchLeg.LampSettingsContainer.LampPreWarningTime;
                    }

                    if (maxPreWarningTime != MixedValue && maxPreWarningTime != childSwitchLeg.LampSettingsContainer.LampPreWarningTime)
                    {
                        maxPreWarningTime = MixedValue;
                    }
                }
            }

            // As in the life calculation, the upward walk runs only when the value or the tracked
            // maximum changed.
            if (oldValue != maxPreWarningTime || oldMaxPreWarningTimeInChildSwitchLegs != MaxPreWarningTimeInChildSwitchLegs)
            {
                if (oldValue != maxPreWarningTime)
                {
                    lampPreWarningTime = maxPreWarningTime;
                    RaisePropertyChange("LampPreWarningTime");
                }

                if (recursivelyUpdateParent)
                {
                    CalculateLampPreWarningTimeForParent();
                }
            }

        } 

        /// <summary>
        /// Calculates the Lamp Pre Warning Time for parent of the current Area.
        /// </summary>
        internal void CalculateLampPreWarningTimeForParent()
        {
            // Stops at the top of the tree, where no parent container exists.
            if (Owner.LampSettingsContainerParent != null)
            {
                Owner.LampSettingsContainerParent.LampSettingsContainer.RecalculateLampPreWarningTime(true);
            }
        }
        
    }
}

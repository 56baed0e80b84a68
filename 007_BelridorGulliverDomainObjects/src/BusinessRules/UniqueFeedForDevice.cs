/*
 * Decides whether a feed change or an assignment keeps circuit feeds consistent, either across the
 * switch legs driven by one device or across all loads in an enclosure. The command-level
 * ValidateRule reads the command parameters and hands off to one of four private overloads: a feed
 * edit on a switch leg, a power-panel property change, a QS-panel property change, or an item
 * assignment. Switch-leg checks end in ValidateFeedForDevice and panel feed-type checks end in
 * CanChangeFeedType, and both compare feeds through CompareFeedValues. A failure either returns
 * false or throws PreValidationException carrying this rule's error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class UniqueFeedForDevice : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Matched against the string form of the changed property, so this text must equal that
        /// property's name exactly.
        /// </summary>
        private const string PanelFeedType = "PowerPanelFeedType";

        #region Constructor

        private UniqueFeedForDevice(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            ((BusinessRuleBase)this).businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.PRE_TRIAC_SWITCH_LEG_ERROR_CODE_7;
        }

        #endregion Constructor

        #region Internal Function

        /// <summary>
        /// Takes the command type first, in the same order the base constructor expects.
        /// </summary>
        public static UniqueFeedForDevice Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new UniqueFeedForDevice(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion Internal Function

        #region Override Function

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // A feed edit carries the new feed text as its first parameter; if that is not a
            // string, the method falls through to the panel checks instead of returning.
            if (command is UpdateFeedToSwitchLegCommand)
            {
                Object commandParameter = ((System.Object[])(command.CommandParameters))[0];
                string newFeed = commandParameter as string;
                if (newFeed != null)
                {
                    return ValidateRule(target, newFeed);
                }
            }

            
            // The second parameter is probed for panel property-change arguments. The power-panel
            // form is tried before the QS-panel form, and an assignment command is considered only
            // when neither matches.
            object commandParam2 = ((System.Object[])(command.CommandParameters))[1];
            PowerPanelPropertyChangeArguments? pd = commandParam2 as PowerPanelPropertyChangeArguments?;
            if (pd != null)
            {
                return ValidateRule(pd.Value, target);
            }

            QSPanelPropertyChangeArguments qspd = ((System.Object[])(command.CommandParameters))[1] as QSPanelPropertyChangeArguments;
            if (qspd != null)
            {
                return ValidateRule(qspd, target);
            }

            AssignItemCommand assignItemCommand = command as AssignItemCommand;
            if (assignItemCommand != null)
            {
                return ValidateRule(assignItemCommand, target);
            }

            // Any other command passes.
            return true;
        }

        #endregion Override Function

        #region Private Functions

        /// <summary>
        /// Only a change away from SINGLE triggers the scan. SINGLE to any other feed type checks
        /// the enclosure, while a change into SINGLE or between non-single types passes. Targets
        /// other than an Enclosure always pass.
        /// </summary>
        private bool ValidateRule(PowerPanelPropertyChangeArguments args, IDomainObject domainObject)
        {
            Enclosure Enclosure = domainObject as Enclosure;
            if (Enclosure != null)
            {
                if (args.ChangedProperty.ToString() == PanelFeedType &&
                        (Belridor.Gulliver.InfoObjects.ModelInfo.PowerPanelFeedType)args.OldValueForChangedProperty == Belridor.Gulliver.InfoObjects.ModelInfo.PowerPanelFeedType.Single &&
                            (Belridor.Gulliver.InfoObjects.ModelInfo.PowerPanelFeedType)args.NewValueForChangedProperty != Belridor.Gulliver.InfoObjects.ModelInfo.PowerPanelFeedType.Single)
                {
                    return CanChangeFeedType(Enclosure);
                }
            }

            return true;
        }

        private bool ValidateRule(QSPanelPropertyChangeArguments args, IDomainObject domainObject)
        {
            Enclosure Enclosure = domainObject as Enclosure;
            if (Enclosure != null)
            {
                // Same SINGLE-to-other transition as the power-panel case, but here the feed type
                // is read from the breaker-size value objects.
                if (args.ChangedProperty == QSPanelProperty.BreakerSize &&
                        ((Belridor.Gulliver.InfoObjects.ModelInfo.BreakerSizeBreakerTypeAndFeedType)args.OldValueForChangedProperty).PanelFeedType == Belridor.Gulliver.InfoObjects.ModelInfo.PowerPanelFeedType.Single &&
                            ((Belridor.Gulliver.InfoObjects.ModelInfo.BreakerSizeBreakerTypeAndFeedType)args.NewValueForChangedProperty).PanelFeedType != Belridor.Gulliver.InfoObjects.ModelInfo.PowerPanelFeedType.Single)
                {
                    return CanChangeFeedType(Enclosure);
                }

                if (args.ChangedProperty == QSPanelProperty.PanelType)
                {
                    // Collects the distinct feed values of every switch leg assigned to the
                    // enclosure's devices; a null or empty feed is kept as a value of its own.
                    var switchlegsCopy = Enclosure.GetEnclosureDevices().
                                         SelectMany(item => item.ObservableSwitchLegControllers).
                                         Where(sc => sc.AssignedSwitchLeg != null).
                                         Select(sc => sc.AssignedSwitchLeg).
                                         Select(sl => sl.Feed).Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();

                    AthenaDinPanelType PanelType = (AthenaDinPanelType)args.NewValueForChangedProperty;

                    // A one-pole panel accepts only one feed. With loads on feeds L1 and L2 the
                    // count is 2, and the change is rejected by throwing rather than by returning
                    // false.
                    if (PanelType == AthenaDinPanelType.ONE_POLE && switchlegsCopy.Count > 1)
                    {
                        throw new PreValidationException(I18NStringKey.MULTIPLE_FEED_PANEL_RAW_TO_SINGLE_FEED_PANEL, ((BusinessRuleBase)this).businessRulesErrorCodeEnum);
                    }

                    // For other panel types, a switch leg without a feed is allowed only if every
                    // device that drives an assigned switch leg is a multi-feed device; a single
                    // such device that is not multi-feed blocks the change.
                    if (PanelType != AthenaDinPanelType.ONE_POLE && switchlegsCopy.Exists(feed => string.IsNullOrEmpty(feed)))
                    {
                        //validate same feed required panels
                        if (!Enclosure.GetEnclosureDevices().ToList().Where(item => item.ObservableSwitchLegControllers.Count > 0 &&
                                                    item.ObservableSwitchLegControllers.Any(sc => sc.AssignedSwitchLeg != null)).All(d => d.DeviceClassType.IsMultiFeedDevice()))
                        {
                            throw new PreValidationException(I18NStringKey.CANNOT_CREATE_SINGLE_FEED_PANEL, ((BusinessRuleBase)this).businessRulesErrorCodeEnum);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Applies only when the target is a switch leg with feed rules enabled, assigned to a
        /// triac controller whose parent is a device; everything else passes.
        /// </summary>
        private bool ValidateRule(IDomainObject target, string newFeed)
        {
            SwitchLeg assignedSwitchLeg = target as SwitchLeg;
            if (assignedSwitchLeg != null)
            {
                SwitchLegController switchLegController = assignedSwitchLeg.SwitchLegControllerAssignedTo;
                if (assignedSwitchLeg.AreFeedCircuitRulesApplicable && switchLegController != null && switchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController)
                {
                    DomainDeviceBase domainDeviceBase = switchLegController.BelridorParent as DomainDeviceBase;
                    if (domainDeviceBase != null)
                    {
                        // The device supplies both whether an empty feed is allowed and the
                        // controllers whose switch legs must share the feed.
                        return ValidateFeedForDevice(switchLegController, assignedSwitchLeg, newFeed, domainDeviceBase.IsEmptyFeedAllowed, domainDeviceBase.GetSwitchLegControllersForWhichSameFeedIsRequired());
                    }
                }
            }

            return true;
        }

        private bool ValidateRule(AssignItemCommand assignItemCommand, IDomainObject target)
        {
            // Assignments made without full pre-validation skip this rule.
            if (!assignItemCommand.PreValidateAllRules) return true;

            SwitchLegController sls;
            SwitchLeg SwitchLeg = null;
            // Direct assignment of a switch leg to a controller: the switch leg is the command's
            // second parameter.
            if (target is SwitchLegController)
            {
                sls = target as SwitchLegController;
                SwitchLeg = ((System.Object[])(assignItemCommand.CommandParameters))[1] as SwitchLeg;
            }
            else if (target is Zone && assignItemCommand.Child is ZoneControlUI)
            {
                // Assigning a zone control to a zone: the controller comes from the control, and
                // the switch leg is the first one already assigned to the zone in the first
                // parameter. A zone without switch legs therefore yields null and passes.
                sls = (assignItemCommand.Child as ZoneControlUI).AssociatedSwitchLegController;
                SwitchLeg = (((System.Object[])(assignItemCommand.CommandParameters))[0] as Zone).GetAssignedSwitchLegs().FirstOrDefault();
            }
            else 
            {
                return true;
            }

            if (sls != null && sls.SwitchLegControllerInfo.IsTriacSwitchLegController && SwitchLeg != null && SwitchLeg.AreFeedCircuitRulesApplicable)
            {
                DomainDeviceBase domainDeviceBase = sls.BelridorParent as DomainDeviceBase;
                if (domainDeviceBase != null)
                {
                    // Validates with the switch leg's current feed, since the assignment does not
                    // change it.
                    return ValidateFeedForDevice(sls, SwitchLeg, SwitchLeg.Feed, domainDeviceBase.IsEmptyFeedAllowed, domainDeviceBase.GetSwitchLegControllersForWhichSameFeedIsRequired());
                }
            }

            return true;
        }
        /// <summary>
        /// Throws when an empty or whitespace feed is not allowed. Otherwise it compares the new
        /// feed with one other switch leg in the same-feed group and returns that comparison, or
        /// returns true when no comparison applies.
        /// </summary>
        private bool ValidateFeedForDevice(SwitchLegController swlc, SwitchLeg assignedSwitchLeg, string newFeed, bool isEmptyFeedAllowed, List<SwitchLegController> swlcListForDevice)
        {
            bool result = true;
            
            if (!isEmptyFeedAllowed && string.IsNullOrWhiteSpace(newFeed))
            {
                throw new PreValidationException(I18NStringKey.FEED_CANNOT_BE_EMPTY, ((BusinessRuleBase)this).businessRulesErrorCodeEnum);
            }

            if (swlcListForDevice != null)
            {
                bool validate = true;
                // When exactly one controller in the group has a switch leg and that controller is
                // this one, there is nothing else to match, so the comparison is skipped.
                if (swlcListForDevice.Count(p => p.AssignedSwitchLeg != null) == 1)
                {
                    int index = swlcListForDevice.IndexOf(swlc);
                    if (swlcListForDevice[index].AssignedSwitchLeg != null)
                    {
                        validate = false;
                    }
                }
                if (validate)
                {
                    // Only the first other switch leg that qualifies is compared, and then the
                    // loop stops. A switch leg is skipped when it is the one being changed
                    // (matched by Id) or when its feed rules are turned off.
                    foreach (SwitchLegController swlcSwitchLegForCurrentDevice in swlcListForDevice)
                    {
                        DomainDeviceBase domainDeviceBase = swlcSwitchLegForCurrentDevice.BelridorParent as DomainDeviceBase;
                        if (swlcSwitchLegForCurrentDevice.AssignedSwitchLeg != null && 
                                swlcSwitchLegForCurrentDevice.AssignedSwitchLeg.AreFeedCircuitRulesApplicable &&
                                    swlcSwitchLegForCurrentDevice.AssignedSwitchLeg.Id != assignedSwitchLeg.Id)
                        {
                            Enclosure enclosure = domainDeviceBase.BelridorParent as Enclosure;
                            // The comparison applies on domestic breaker or residential DIN
                            // panels, or for a device that neither supports loads of the same
                            // voltage nor is multi-feed; otherwise the loop moves on.
                            if ((enclosure != null && (enclosure.IsDomesticAthenaBreakerPanel || ModelInfoExtensionMethods.IsResiBreakerDinPanel(enclosure.ModelInfo)))
                                || (!domainDeviceBase.SupportsLoadsOfSameVoltage() && (!domainDeviceBase.DeviceClassType.IsMultiFeedDevice())))
                            {
                                result = CompareFeedValues(swlcSwitchLegForCurrentDevice.AssignedSwitchLeg.Feed, newFeed);
                                break;
                            }

                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Compare two the feed values 
        /// </summary>
        /// <param name="firstValue">first value</param>
        /// <param name="secondValue">second value</param>
        /// <returns>Returns bool if fields are equal </returns>
        private bool CompareFeedValues(string firstValue, string secondValue)
        {
            // Null and empty are treated as the same missing feed, so null against empty returns
            // true, while empty against a real feed returns false.
            if (string.IsNullOrEmpty(firstValue) && string.IsNullOrEmpty(secondValue))
            {
                return true;
            }

            // Real feeds match case-insensitively under the invariant culture; for example, "L1"
            // equals "l1".
            if (!String.Equals(firstValue , secondValue , StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
        

            return true;
        }

	      /// <summary>
	      /// Returns true when every assigned switch leg in the enclosure has the same feed as the
	      /// first one, and also when there are none. For example, feeds L1, l1 and L1 pass, while
	      /// L1 and L2 fail.
	      /// </summary>
	      private bool CanChangeFeedType(Enclosure enclosure)
        {
            SwitchLeg firstSwitchleg=null;
            bool result = true;
		        List<SwitchLeg> switchlegsCopy;
			      // On a QS DIN rail panel only devices that require the same feed are considered;
			      // on other enclosures the switch legs of every device are.
			      if (enclosure.IsQSDinRailPanel)
			      {
		              switchlegsCopy = enclosure.GetEnclosureDevices().Where(ed => ed.SameFeedRequired).SelectMany(ed => ed.GetAssignedSwitchLegs()).ToList();
			      }
			      else
			      {
			          switchlegsCopy = enclosure.GetEnclosureDevices().SelectMany(ed => ed.GetAssignedSwitchLegs()).ToList();
			      }

            if (switchlegsCopy.Any())
            {
                firstSwitchleg = switchlegsCopy[0];
                result = !switchlegsCopy.Exists(item => !CompareFeedValues(item.Feed, firstSwitchleg.Feed));
            }
                
          
          return result;
        }


        #endregion
    }
}

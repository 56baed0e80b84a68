/*
 * Refuses a channel number that collides with a channel already used by another switch-leg
 * controller on the same device. A non-dimmer controller is compared on the value being set alone.
 * A dimmer controller is treated as occupying three consecutive channels, so ValidateRule works
 * out the first of those three from whichever property is changing. It then tests the whole block
 * against every channel of every sibling, returning false on the first clash and true otherwise.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// ChannelNumberUniqueInSameDevice Validate rule
    /// </summary>
    class ChannelNumberUniqueInSameDevice : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Holds the property name this instance guards; it places the new value within a dimmer's
        /// three-channel block.
        /// </summary>
        string propertyName = string.Empty;
        /// <summary>
        /// Constructor for rule object
        /// </summary>
        /// <param name="domainObjectType">Domain Object type to cover</param>
        /// <param name="propertyName">Name of property to cover</param>
        /// <param name="errorMessageStringKey">Message string key</param>
        private ChannelNumberUniqueInSameDevice(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Create ChannelNumberUniqueInSameDevice with RuleRange
        /// </summary>
        /// <param name="domainObjectType">Doamin Object type to cover</param>
        /// <param name="propertyName">Name of property to cover</param>
        /// <param name="errorMessageStringKey">Message string key</param>
        /// <returns>ChannelNumberUniqueInSameDevice rule object</returns>
        public static ChannelNumberUniqueInSameDevice Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ChannelNumberUniqueInSameDevice(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true if target switchleg channel number is not used in the same switching device
        /// </summary>
        /// <param name="target">Target to validate the rule against.</param>
        /// <param name="propertyValue">The value representing the property to validate</param>
        /// <returns>Validation result</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Clearing a channel (null) never clashes.
            if (propertyValue != null)
            {
                ChannelSwitchLegController swController = (ChannelSwitchLegController)target;
                EnclosureDevice device = (EnclosureDevice)(swController.BelridorParent);

                // Only dimmer legs are treated as a block; every other leg is compared value for
                // value.
                bool isTrackingSWController = (swController.AssignedSwitchLeg != null && swController.AssignedSwitchLeg.ControlType == ControlType.Dimmer);
                ushort topSWLegchannelNumber = 0;
                if (isTrackingSWController)
                {
                    // Example: setting BChannel to 20 gives a block start of 19, so channels 19,
                    // 20 and 21 are tested. Setting CChannel to 20 gives a start of 18, so 18, 19
                    // and 20 are tested.
                    switch (propertyName)
                    {
                        case "AChannel":
                            topSWLegchannelNumber = Convert.ToUInt16(propertyValue);
                            break;
                        case "BChannel":
                            topSWLegchannelNumber = Convert.ToUInt16(Convert.ToUInt16(propertyValue) - 1);
                            break;
                        case "CChannel":
                            topSWLegchannelNumber = Convert.ToUInt16(Convert.ToUInt16(propertyValue) - 2);
                            break;
                    }
                }

                // compare with other switch legs channel numbers within this device
                foreach (ChannelSwitchLegController swLeg in device.ChildSwitchLegControllers)
                {
                    if (isTrackingSWController && !swController.Equals(swLeg))
                    {
                        // Each assigned channel of the sibling is checked against the three block
                        // channels. Any match returns false, so which chained test hits makes no
                        // difference. Example: for block 19..21, a sibling with BChannel 21
                        // refuses the change.
                        if (    swLeg.AChannel.HasValue 
                             && (    topSWLegchannelNumber == swLeg.AChannel
                                  || topSWLegchannelNumber + 1 == swLeg.AChannel 
                                  || topSWLegchannelNumber + 2 == swLeg.AChannel
                                )
                           )
                        {
                            return false;
                        }
                        else if (      swLeg.BChannel.HasValue
                                    && (   topSWLegchannelNumber == swLeg.BChannel
                                        || topSWLegchannelNumber + 1 == swLeg.BChannel
                                        || topSWLegchannelNumber + 2 == swLeg.BChannel
                                       )
                            )
                        {
                            return false;
                        }
                        else if (      swLeg.CChannel.HasValue
                                    && (   topSWLegchannelNumber == swLeg.CChannel
                                        || topSWLegchannelNumber + 1 == swLeg.CChannel
                                        || topSWLegchannelNumber + 2 == swLeg.CChannel
                                       )
                            )
                        {
                            return false;
                        }
                    }
                    else if (    !swController.Equals(swLeg) 
                              && (    (swLeg.AChannel.HasValue && propertyValue.Equals(swLeg.AChannel)) 
                                   || (swLeg.BChannel.HasValue && propertyValue.Equals(swLeg.BChannel))
                                   || (swLeg.CChannel.HasValue && propertyValue.Equals(swLeg.CChannel))
                                 )
                            ) 
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}

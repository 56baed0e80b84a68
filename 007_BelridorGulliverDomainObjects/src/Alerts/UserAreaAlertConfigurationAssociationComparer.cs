/*
 * Two links are equal when their UserAlertConfigurationAssignedTo values compare equal with ==,
 * and the hash comes from that configuration. HashSet or Distinct therefore keep one link per
 * assigned configuration.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    public class UserAreaAlertConfigurationAssociationComparer : IEqualityComparer<UserAreaAlertConfigurationAssociation>
    {
        #region IEqualityComparer<AreaAlertConfigurationAssociation> Members

        public bool Equals(UserAreaAlertConfigurationAssociation x, UserAreaAlertConfigurationAssociation y)
        {
            return (x.UserAlertConfigurationAssignedTo == y.UserAlertConfigurationAssignedTo); //we need to alert user only oncew
        }

        public int GetHashCode(UserAreaAlertConfigurationAssociation obj)
        {
            return obj.UserAlertConfigurationAssignedTo.GetHashCode();
        }

        #endregion
    }
}

/*
 * Maps an alert type to its scope by reading the AlertScopeAttribute on the matching enum field.
 */
namespace Belridor.Gulliver.Infrastructure.AlertFramework
{
    public static class AlertTypeExtensions
    {
        #region Public methods
        
        /// <summary>
        /// Returns the AlertScopeType for an AlertType
        /// </summary>
        /// <param name="alertType"></param>
        /// <returns></returns>
        public static AlertScopeType GetAlertScope(this AlertTypes alertType)
        {
            // The field is found by the value's name, so a value with no named member, such as an
            // undefined number, finds no field and falls through to AreaWide, as does a member
            // without the attribute.
            var member = typeof(AlertTypes).GetField(alertType.ToString());
            var attributes = member?.GetCustomAttributes(typeof(AlertScopeAttribute), false);
            if(attributes !=null && attributes.Length > 0)
            {
                var alertScopeAttribute = (AlertScopeAttribute)attributes[0];
                return alertScopeAttribute.Scope;
            }
            return AlertScopeType.AreaWide;
        }
        #endregion
    }
}

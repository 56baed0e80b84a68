/*
 * Attribute placed once on an enum field to record the AlertScopeType of that value; GetAlertScope
 * reads it back through reflection and the Scope property.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.AlertFramework
{
    [AttributeUsage(validOn: AttributeTargets.Field, AllowMultiple = false)]
    public class AlertScopeAttribute : Attribute
    {
        #region Member Variables

        private AlertScopeType type;

        #endregion

        #region Constructor

        public AlertScopeAttribute(AlertScopeType t)
        {
            this.type = t;
        }

        #endregion

        #region Public Properties

        public AlertScopeType Scope => type;

        #endregion
    }
}

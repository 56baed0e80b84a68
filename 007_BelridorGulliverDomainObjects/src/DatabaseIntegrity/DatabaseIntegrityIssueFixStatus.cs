using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity
{
    /// <summary>
    /// Lists the action taken on the issue.
    /// </summary>
    public enum DatabaseIntegrityIssueFixStatus
    {
        /// <summary>
        /// Issue found is fixed by the rule/action taken by GUI.
        /// </summary>
        Fixed,

        /// <summary>
        /// Issue found is not fixed by the rule.
        /// </summary>
        NotFixed,

        /// <summary>
        /// Issue found is not fixed by the rule/action taken by GUI, it needs to be fixed Areatabular report only.
        /// </summary>
        FixRecommended,

        /// <summary>
        /// Issue found is not fixed by the rule/action taken by GUI, it needs to be fixed.
        /// </summary>
        FixAndNotify
    }
}

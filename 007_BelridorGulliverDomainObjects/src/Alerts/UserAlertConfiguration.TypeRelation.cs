/*
 * Written here from its one caller, UserAlertConfiguration.WriteProperties, which leaves the sort order
 * out for a type relation. Inferred: a configuration that is no item of its user's ordered child list has no sort
 * position of its own.
 */
namespace Belridor.Gulliver.DomainObjects.Alerts
{
    public partial class UserAlertConfiguration
    {
        private bool IsTypeRelation => this.ParentList == null;
    }
}

/*
 * Exposes a zone button group template: its template button-group info as an ID and the zones it
 * controls as a number.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    public class ZoneButtonGroupTemplateData : DataObjectBase
    {
        private DomainObjects.ZoneButtonGroupTemplate zoneButtonGroupTemplate;

        public ZoneButtonGroupTemplateData(Infrastructure.DomainObjectFramework.IDomainObject zoneButtonGroupTemplate) : base(zoneButtonGroupTemplate)
        {
            // Unlike the as casts in the other adapters, this is a direct cast, so passing another
            // type throws InvalidCastException at construction.
            this.zoneButtonGroupTemplate = (DomainObjects.ZoneButtonGroupTemplate)zoneButtonGroupTemplate;
        }

        public long TemplateButtonGroupInfoID => GetDefaultID(zoneButtonGroupTemplate.TemplateButtonGroupInfo);

        public long ZonesToControl => (int)zoneButtonGroupTemplate.ZonesToControl;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    zoneButtonGroupTemplate = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}

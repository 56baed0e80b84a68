/*
 * Base for a chosen desktop or server model, holding the model number, model info id, row id and
 * description key. Description resolves the key on every read with a null culture, and
 * GetReportDescription uses the report culture. Equality and hash code use only
 * DesktopServerInfoId, so two solutions with the same row id compare equal whatever their other
 * values.
 */
using System.Globalization;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class HardwareModelSolution
    {
        public string ModelNumber { get; set; }
        public uint ModelInfoId { get; set; }
        public int DesktopServerInfoId { get; set; }
        public I18NStringKey DescriptionStringKey { get; set; }
        public string Description => BelridorI18NReader.GetReader().GetInstance().GetString(DescriptionStringKey, (CultureInfo)null);

        public string GetReportDescription()
        {
            return BelridorI18NReader.GetReader().GetInstance().GetString(DescriptionStringKey, ReportUtilities.ReportCultureInfo);
        }
        
        public override bool Equals(object obj)
        {
            HardwareModelSolution desktopModel = obj as HardwareModelSolution;
            return desktopModel != null && DesktopServerInfoId == desktopModel.DesktopServerInfoId;
        }
        
        public override int GetHashCode()
        {
            return DesktopServerInfoId.GetHashCode();
        }
    }
}

/*
 * Supplies the default general-notes text, looked up by its string key through VisualIdManager for
 * whichever culture the caller passes.
 */
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class GeneralNotesInformation : GraphicsNoticeBase
{
    public override string GetCultureSpecificName(CultureInfo cultureInfo)
    {
        return VisualIdManager.GetManager().GetString(I18NStringKey.GeneralNotesInformationDefaultText, cultureInfo);
    }
}

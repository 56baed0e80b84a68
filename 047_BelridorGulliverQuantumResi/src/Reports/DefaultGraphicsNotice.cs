/*
 * Supplies the default graphics notice text by looking up its localized string key through
 * VisualIdManager for the culture passed in.
 */
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class DefaultGraphicsNotice : GraphicsNoticeBase
{
    public override string GetCultureSpecificName(CultureInfo cultureInfo)
    {
        return VisualIdManager.GetManager().GetString(I18NStringKey.DefaultGraphicsNoticeText, cultureInfo);
    }
}

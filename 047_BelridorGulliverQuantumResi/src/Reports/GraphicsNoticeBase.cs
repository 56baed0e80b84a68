/*
 * Base for report notices. Name resolves the text for the culture currently selected in
 * CustomCultureInfoManager, and subclasses supply the lookup itself through
 * GetCultureSpecificName.
 */
using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports;

public abstract class GraphicsNoticeBase : IGraphicsNotice
{
    public string Name => GetCultureSpecificName(Singleton<CustomCultureInfoManager>.Instance.SelectedCustomCultureInfo.CultureInfo);

    public abstract string GetCultureSpecificName(CultureInfo cultureInfo);
}

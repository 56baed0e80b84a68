/*
 * Exposes a colour swatch template's CIE 1931 x and y, vibrancy, auto-vibrancy flag and colour
 * temperature for export.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects {
  public class ColorSwatchTemplateData : DataObjectBase {
    ColorSwatchTemplate colorSwatchTemplate;

    public ColorSwatchTemplateData(IDomainObject domainObject)
        : base(domainObject) {
      colorSwatchTemplate = domainObject as ColorSwatchTemplate;
    }

    public long? CIE1931X {
      // Each coordinate is converted twice, first by Utilities.GetCIE1931DatabaseFriendlyValue and
      // then by GetSqliteFriendlyValue, and the Y property repeats the same chain in the same
      // order.
      get { return GetSqliteFriendlyValue(Utilities.GetCIE1931DatabaseFriendlyValue(colorSwatchTemplate.CIE1931X)); }
    }

    public long? CIE1931Y {
      get { return GetSqliteFriendlyValue(Utilities.GetCIE1931DatabaseFriendlyValue(colorSwatchTemplate.CIE1931Y)); }
    }

    public long Vibrancy { get { return colorSwatchTemplate.Vibrancy; } }

    /// <summary>
    /// Convert.ToUInt32 maps the auto-vibrancy bool to 1 or 0.
    /// </summary>
    public long GUIAutoVibrancy { get { return Convert.ToUInt32(colorSwatchTemplate.IsAutoVibrancyOn); } }

    public long? CCT { get { return GetSqliteFriendlyValue(colorSwatchTemplate.CCTColor); } }

    protected override void Dispose(bool disposing) {
      if (!isDisposed) {
        if (disposing) {
          colorSwatchTemplate = null;
        }
        //Must call base class Dispose
        base.Dispose(disposing);
      }
    }
  }
}

/*
 * A contract for objects that supply coverage drawing settings: the shape, the coverage alignment
 * as an OriginPosition, and whether the coverage depends on floor height.
 */
#region Using Directives Region

using System.Collections.Concurrent;
using System.Drawing;
using System.Xml.Serialization;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

#endregion

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  public interface ICoverageDrawingData
  {
    ShapeType ShapeType { get; set; }
    OriginPosition CoverageAlignment { get; set; }
    bool DependsOnFloorHeight { get; set; }
  }
}

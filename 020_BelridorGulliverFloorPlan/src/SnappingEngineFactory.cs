/*
 * Hands out snapping engines by SnappingType, creating each kind on its first request and caching
 * it in a field. Every later request for the same type gets that same instance for the life of the
 * singleton. MiddleCenterSnapping is served by a PointSnappingEngine, and NoSnapping yields null,
 * so callers must handle a missing engine.
 */
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.FloorPlan;

public class SnappingEngineFactory : Singleton<SnappingEngineFactory>
{
    #region Private Fields

    /// <summary>
    /// One cached engine per snapping type; each stays null until its type is first requested and
    /// is never replaced afterwards.
    /// </summary>
    private ISnappingEngine edgeSnappingEngine = null;
    private ISnappingEngine middleCenterSnappingEngine = null;
    private ISnappingEngine angularSnappingEngine = null;
    private ISnappingEngine lengthSnappingEngine = null;

    #endregion Private Fields

    #region Constructor

    private SnappingEngineFactory()
        : base()
    {

    }

    #endregion Constructor

    #region Public APIs

    public ISnappingEngine CreateSnappingEngine(SnappingType engineType)
    {
        // Starting at null makes null the result both for NoSnapping and for any SnappingType
        // value the switch does not list.
        ISnappingEngine returnEngine = null;

        switch (engineType)
        {
            case SnappingType.EdgeSnapping:
                if (edgeSnappingEngine == null)
                {
                    edgeSnappingEngine = new EdgeSnappingEngine();
                }

                returnEngine = edgeSnappingEngine;
                break;

            case SnappingType.MiddleCenterSnapping:
                if (middleCenterSnappingEngine == null)
                {
                    middleCenterSnappingEngine = new PointSnappingEngine();
                }

                returnEngine = middleCenterSnappingEngine;
                break;

            case SnappingType.AngularSnapping:
                if (angularSnappingEngine == null)
                {
                    angularSnappingEngine = new AngularSnappingEngine();
                }

                returnEngine = angularSnappingEngine;
                break;

            case SnappingType.LengthSnapping:
                if (lengthSnappingEngine == null)
                {
                    lengthSnappingEngine = new LengthSnappingEngine();
                }

                returnEngine = lengthSnappingEngine;
                break;

            case SnappingType.NoSnapping:
                returnEngine = null;
                break;
        }

        return returnEngine;
    }

    #endregion Public APIs
}

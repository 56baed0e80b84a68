/*
 * Exposes faceplate engravings keyed by a uint id, together with the text colour used for them.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface exposes faceplate functionality.
    /// </summary>
    public interface IFaceplateEngraving
    {
        IDictionary<uint, EngravingData> FaceplateEngravings { get; }

        ColorInfo FaceplateEngravingTextColor { get; }
    }
}

/*
 * Describes one white tuning dimension, such as colour temperature or intensity, by an id, a code
 * and its dimension type, all fixed at construction.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents a white tuning dimension, i.e. colortemperature, intensity
    /// </summary>
    public class WhiteTuningFixtureDimension
    {
        #region CTOR
        /// <summary>
        /// the constructor for white tuning fixture dimension
        /// </summary>
        /// <param name="id">id for white tuning fixture dimension</param>
        /// <param name="code">code for white tuning fixture dimension</param>
        /// <param name="dimensionType">dimension type for white tuning fixture dimension</param>
        public WhiteTuningFixtureDimension(int id,
                                           string code,
                                           WhiteTuningFixtureDimensionType dimensionType)
        {
            // Values are stored as given with no checks, so a null code or any id is accepted; the
            // private setters keep them unchanged afterwards.
            ID = id;
            Code = code;
            DimensionType = dimensionType;
        }
        #endregion CTOR

        #region Properties
        /// <summary>
        /// Gets the dimension type of the whitetuning
        /// </summary>
        public WhiteTuningFixtureDimensionType DimensionType { get; private set; }

        /// <summary>
        /// Gets the id of dimension id   
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Gets the code of the dimension
        /// </summary>
        public string Code { get; private set; }
        #endregion Properties
    }
}

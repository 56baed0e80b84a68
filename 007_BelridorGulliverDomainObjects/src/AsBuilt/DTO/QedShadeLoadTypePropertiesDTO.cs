/*
 * Stores the two as-built jog settings of a QED shade load, distance and time, each as a byte from
 * 0 to 255.
 */
namespace AsBuilt.DTO
{
    /// <summary>
    /// As-built properties of a QED shade load type
    /// </summary>
    public class QedShadeLoadTypePropertiesDTO : LoadTypePropertiesBaseDTO
    {
        public byte JogTypeDistance { get; set; }

        public byte JogTime { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QedShadeLoadTypePropertiesDTO"/> class.
        /// </summary>
        public QedShadeLoadTypePropertiesDTO()
        {
        }
    }
}

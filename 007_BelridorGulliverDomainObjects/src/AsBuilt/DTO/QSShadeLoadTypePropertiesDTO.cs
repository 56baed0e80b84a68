/*
 * Describes an as-built QS shade load. It records closure and draw side, side channels, top
 * treatment, window size and count, and drive, power and communication types, plus jog, speed and
 * fabric values. It holds data only, and the constructor sets nothing.
 */
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    /// <summary>
    /// As-built properties of a QS shade load type
    /// </summary>
    public class QSShadeLoadTypePropertiesDTO : LoadTypePropertiesBaseDTO
    {
        public Belridor.Gulliver.InfoObjects.ModelInfo.ShadeClosureType ClosureType { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ShadeDrawSide DrawSide { get; set; }

        public SideChannelTypes SideChannels { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.TopTreatment TopTreatment { get; set; }

        /// <summary>
        /// Other shade details and the mount type are free strings, so unlike the enum fields they
        /// may be null or hold any text.
        /// </summary>
        public string OtherShadeDetails { get; set; }

        public int WindowCount { get; set; }

        public string MountType { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.DriveType DriveType { get; set; }

        /// <summary>
        /// Window width and height are doubles, while the jog, speed, fabric and tube values that
        /// follow are whole ushort numbers.
        /// </summary>
        public double WindowWidth { get; set; }

        public double WindowHeight { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.PowerType PowerType { get; set; }

        public ushort ShadeJogDistance { get; set; }

        public ushort ShadeJogTime { get; set; }

        public ushort ShadeSize { get; set; }

        public ushort CurrentSpeed { get; set; }

        public ushort DefaultSpeed { get; set; }

        public ushort FabricThickness { get; set; }

        public ushort TubeRadius { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType ShadeType { get; set; }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ShadeCommunicationType ShadeCommunicationType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QSShadeLoadTypePropertiesDTO"/> class.
        /// </summary>
        public QSShadeLoadTypePropertiesDTO()
        {
        }
    }
}

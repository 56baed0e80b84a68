/*
 * Describes one desktop computer option for a project: its desktop type, whether it is supplied by
 * others, and the model details inherited from HardwareModelSolution.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class DesktopModelSolution : HardwareModelSolution
    {
        public DesktopType DesktopType { get; set; }

        public bool ByOthers { get; set; }

        /// <summary>
        /// Returns a new instance carrying only the six properties set here; any other property of
        /// the source stays at its default.
        /// </summary>
        public DesktopModelSolution CloneIternal()
        {
            return new DesktopModelSolution
            {
                DesktopServerInfoId = DesktopServerInfoId,
                DesktopType = this.DesktopType,
                ModelInfoId = ModelInfoId,
                ModelNumber = ModelNumber,
                ByOthers = ByOthers,
                DescriptionStringKey = DescriptionStringKey
            };
        }
    }
}

/*
 * Counts vertical wiring lanes on the left, right and processor sides of a cell. Each call
 * advances that side's counter and returns it, so the first call gives 1, while an unknown side
 * returns 0 and changes nothing.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class VerticalWiringPipes
    {
        public int LeftPipes { get; set; }
        public int ProcessorPipes { get; set; }
        public int RightPipes { get; set; }

        /// <summary>
        /// PathFinder divides margins by this value to space lanes.
        /// </summary>
        public static int TotalPipes
        {
            get
            {
                return 10;
            }
        }

        public int GetWiringPipeIndex(VerticalWiringLocation location)
        {
            switch (location)
            {
                case VerticalWiringLocation.Left:
                    LeftPipes++;
                    return LeftPipes;

                case VerticalWiringLocation.Right:
                    RightPipes++;
                    return RightPipes;

                case VerticalWiringLocation.Processor:
                    ProcessorPipes++;
                    return ProcessorPipes;

                default:
                    return 0;
            }
        }
    }
}

/*
 * Counts horizontal wiring lanes above and below a cell. Each call advances that side's counter
 * and returns it, starting at 1, while an unknown side returns 0. Counts only grow, so lane
 * numbers follow the routing order.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class HorizontalWiringPipes
    {
        public int TopPipes { get; set; }
        public int BottomPipes { get; set; }

        public static int TotalPipes
        {
            get
            {
                return 13;
            }
        }

        public int GetWiringPipeIndex(HorizontalWiringLocation location)
        {
            switch (location)
            {
                case HorizontalWiringLocation.Top:
                    TopPipes++;
                    return TopPipes;

                case HorizontalWiringLocation.Bottom:
                    BottomPipes++;
                    return BottomPipes;

                default:
                    return 0;
            }
        }
    }
}

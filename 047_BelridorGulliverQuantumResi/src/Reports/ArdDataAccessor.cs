/*
 * Tweaks report data accessor named "ARD" that never asks for a column header, whatever the
 * grouping, and gives its text the color red.
 */
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ArdDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        public override string Name => "ARD";

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            return false;
        }

        public override string GetTextColor(object parameter)
        {
            return Colors.Red.ToString();
        }
    }
}

/*
 * Area filters numbered from 1; only SelectedFilterArea has no I18NInformation display id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum AreaFilterType
    {
        [I18NInformation(10457)]
        AllArea = 1,

        [I18NInformation(10458)]
        CurrentArea = 2,

        [I18NInformation(10459)]
        ParentArea = 3,

        SelectedFilterArea = 4
    }
}

/*
 * Marks a ShadeRollerType as drapery when it is DraperyD105 or DraperyD145; every other roller
 * type returns false.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class ShadeRollerTypeExtensionMethods
    {
        public static bool IsDraperyType(this ShadeRollerType shadeRollerType)
        {
            if (shadeRollerType == ShadeRollerType.DraperyD105 || shadeRollerType == ShadeRollerType.DraperyD145)
            {
                return true;
            }

            return false;
        }
    }
}

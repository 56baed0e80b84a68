/*
 * Chooses the validation input provider for a shade type. Roller types get the roller provider and
 * three drapery types get the drapery provider. Every other type gets null, which callers must
 * check before use.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ShadeValidationInputProviderFactory : Singleton<ShadeValidationInputProviderFactory>
    {
        private ShadeValidationInputProviderFactory()
        {
        }

        /// <summary>
        /// A new provider is created on every call; none is cached.
        /// </summary>
        internal IShadeValidationInputProvider GetShadeValidationProvider(ShadeType shadeType)
        {
            switch (shadeType)
            {
                case ShadeType.ClearconnectRoller:
                case ShadeType.ClearconnectRstRoller:
                    return new RollerShadeValidationInputProvider();
                case ShadeType.BelridorDrapery:
                case ShadeType.BelridorLimarisDraperyMotor:
                case ShadeType.BelridorSingleDrapery:
                    return new DraperyShadeValidationInputProvider();
                default:
                    return null;
            }
        }
    }
}

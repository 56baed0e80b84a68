/*
 * The start-up check that the application's bootstrapper runs before anything else
 * (Bootstrapper.Init: ICheckSystem envChecker = new EnvironmentChecker(); envChecker.Check()).
 * The first commit names it there but holds no declaration; EnvironmentChecker implements it.
 */
namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    public interface ICheckSystem
    {
        EnvironmentCheckStatus Check();
    }
}

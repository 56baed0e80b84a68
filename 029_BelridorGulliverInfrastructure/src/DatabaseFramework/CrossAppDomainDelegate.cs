/*
 * Declares a parameterless callback type that returns nothing.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public delegate void CrossAppDomainDelegate();
}

/*
 * Marks the parameter objects a LAP message body carries.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public interface IParameters
    {
    }
}

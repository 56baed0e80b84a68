/*
 * IOneLineGrafikEyeCabinet: a GRAFIK Eye in a cabinet, as LetterSizeConnectionHelper tests a QS link's source against
 * it (beside IOneLineESN and IOneLineGrafikEye). Declared nowhere in the first commit, in the namespace the file names;
 * no one-line object of the first commit is one.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine.Interfaces
{
    public interface IOneLineGrafikEyeCabinet : IOneLineGrafikEye
    {
    }
}

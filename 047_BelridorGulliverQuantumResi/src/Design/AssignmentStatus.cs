/*
 * Internal assignment result; failures are split by whether they carry an error message or a
 * confirmation message.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    enum AssignmentStatus
    {
        Unknown = 0,
        Successful = 1,
        UnSuccessful = 2,
        UnSuccessfulWithErrorMessage = 3,
        UnSuccessfulWithConfirmationMessage = 4
    }
}

/*
 * Outcome of creating an export package: Success carries no step or message, while Failure records
 * which step failed and why.
 */
namespace Belridor.PCDesigner.OnPremSupport
{
    public record OnPremPackageCreateResult(bool IsSuccess, OnPremPackageCreationStep? FailedStep, string ErrorMessage)
    {
        public static OnPremPackageCreateResult Success() => new(true, null, null);

        public static OnPremPackageCreateResult Failure(OnPremPackageCreationStep failedStep, string errorMessage)
            => new(false, failedStep, errorMessage);
    }
}

/*
 * Builds a package for one place and hands it to the given uploader, optionally reporting
 * progress.
 */
using System.Threading.Tasks;

namespace Belridor.PCDesigner.OnPremSupport
{
    public interface IOnPremPackageCreator
    {
        Task<OnPremPackageCreateResult> CreatePackage(string packagePath, string placeXid, IOnPremPackageUploader uploader, PackageCreationProgressCallback progressCallback = null);
    }
}

/*
 * Contract of the shade validation service. Absent from the first commit; written from
 * ShadeValidationServiceManager, which implements it, with the members that its callers reach
 * through ShadeValidationServiceManager.Instance.
 */
using Belridor.Common.DTO;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.Services
{
    public interface IShadeValidationServiceManager : INotifyPropertyChanged
    {
        ServiceStatus Status { get; set; }

        Dictionary<string, Fabric> FabricModelNumbers { get; }

        ObservableCollection<Fabric> ObservablePopularFabrics { get; }

        bool IsValidationSuspended { get; }

        DisposableHandle SuspendValidationsBlock();

        DisposableHandle ForceValidationsBlock();

        void Validate(uint shadeId, ShadeValidationInput shadeParameters, Action<ShadeValidationResultDetail>? validationCallback);

        Fabric ValidateFabricModelNumber(string modelNumber);

        ShadeValidationResult GetDefaultProductModel(string productType);

        void LoadFabricModelNumbers();

        bool IsServiceAvailable();
    }
}

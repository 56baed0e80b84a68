using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;
using CatalogueModel = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// The list the device toolbox editor's picker asks the catalogue for (047's DevicePickerViewModel:
/// the control-station devices and the sensors; its view model is WPF's, so the list type is written here as it
/// names it). ProductInfo files each model under the lists its row holds; the lists come from SQL Server, so they
/// are handed to the catalogue as its loader leaves them.
/// </summary>
public class DeviceToolboxListTests
{
    private static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void TheDeviceToolboxListsTheCataloguesControlStationDevicesAndSensors()
    {
        CatalogueModel keypad = (CatalogueModel)RuntimeHelpers.GetUninitializedObject(typeof(CatalogueModel));
        CatalogueModel sensor = (CatalogueModel)RuntimeHelpers.GetUninitializedObject(typeof(CatalogueModel));
        CatalogueModel panel = (CatalogueModel)RuntimeHelpers.GetUninitializedObject(typeof(CatalogueModel));
        var lists = new Dictionary<ModelInfoListType, ReadOnlyCollection<CatalogueModel>>
        {
            [ModelInfoListType.ControlStationDevices] = new[] { keypad }.AsReadOnly(),
            [ModelInfoListType.Sensors] = new[] { sensor }.AsReadOnly(),
            [ModelInfoListType.Equipment] = new[] { panel }.AsReadOnly(),
        };
        var catalogue = (ProductInfo)RuntimeHelpers.GetUninitializedObject(typeof(ProductInfo));
        Type stateType = typeof(ProductInfo).GetNestedType("InternalState", BindingFlags.NonPublic)!;
        object state = RuntimeHelpers.GetUninitializedObject(stateType);
        stateType.GetField("modelInfoListForModelInfoListType", Private)!.SetValue(state, lists);
        typeof(ProductInfo).GetField("state", Private)!.SetValue(catalogue, state);

        // the device picker's two lists together, and the equipment picker's own
        Assert.Equal(new[] { keypad, sensor }, catalogue.GetModelInfoList(ModelInfoListType.ControlStationDevices | ModelInfoListType.Sensors));
        Assert.Equal(new[] { panel }, catalogue.GetModelInfoList(ModelInfoListType.Equipment));
    }
}

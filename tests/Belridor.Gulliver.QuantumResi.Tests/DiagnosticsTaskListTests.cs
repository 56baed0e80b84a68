using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Diagnostics;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The Diagnostics tasks: the task list (ActionSelectorViewModel and the hot key start from
/// TypeSafeEnum.GetValuesForCurrentProduct) offers DMX loads to the product whose toolbox holds DMX output links,
/// Quantum (029's "Athena"), which the DMX loads tree lists.
/// </summary>
[Collection("Cloud")]
public class DiagnosticsTaskListTests
{
    [Fact]
    public void DmxLoadsAreOfferedToQuantumAndNotToHomeworks()
    {
        ProductType product = GulliverConfiguration.Instance.ProductType;
        try
        {
            GulliverConfiguration.Instance.SetProductType(ProductType.Quantum);
            Assert.Contains(DiagnosticsAction.DiagnoseDMXLoads, TypeSafeEnum.GetValuesForCurrentProduct<DiagnosticsAction>());

            GulliverConfiguration.Instance.SetProductType(ProductType.QuantumResi);
            IList<DiagnosticsAction> offered = TypeSafeEnum.GetValuesForCurrentProduct<DiagnosticsAction>();
            Assert.DoesNotContain(DiagnosticsAction.DiagnoseDMXLoads, offered);
            Assert.Contains(DiagnosticsAction.DiagnoseBallasts, offered);
        }
        finally
        {
            GulliverConfiguration.Instance.SetProductType(product);
        }
    }
}

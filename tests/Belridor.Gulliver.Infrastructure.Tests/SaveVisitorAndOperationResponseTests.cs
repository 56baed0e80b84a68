using System.Reflection;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// The save's visitor hands each object type to its writer once, and a quote's operation response goes
/// through the data contract serializer.
/// </summary>
public class SaveVisitorAndOperationResponseTests
{
    /// <summary>The save's writer as the visitor sees it: only the types it is set up for are recorded.</summary>
    public class TypesWritten : DispatchProxy
    {
        public List<ObjectType> Initialized { get; } = new();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (targetMethod!.Name == nameof(IWriter.Initialize))
                Initialized.Add((ObjectType)args![0]!);
            return null;
        }
    }

    [Fact]
    public void TheSaveVisitsDeviceSensorAssociationsOnce()
    {
        var writer = DispatchProxy.Create<IWriter, TypesWritten>();
        new DataVisitor(writer).Visit();

        Assert.Single(((TypesWritten)(object)writer).Initialized, type => type == ObjectType.DeviceSensorAssociation);
    }

    [Fact]
    public void AnOperationResponseGoesThroughTheDataContractSerializer()
    {
        var serializer = new DataContractSerializer(typeof(OperationResponseDto));
        using var stream = new MemoryStream();
        serializer.WriteObject(stream, new OperationResponseDto { ServiceOperationResponseType = ServiceOperationResponseType.InvalidProduct, Message = "KP-6B" });
        stream.Position = 0;

        var read = (OperationResponseDto)serializer.ReadObject(stream)!;
        Assert.Equal((ServiceOperationResponseType.InvalidProduct, "KP-6B"), (read.ServiceOperationResponseType, read.Message));
    }
}

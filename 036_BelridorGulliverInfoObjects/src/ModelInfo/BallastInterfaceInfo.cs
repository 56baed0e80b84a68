/*
 * Describes one interface a ballast supports: its load type and the id of the interface's model,
 * read from one row of the interface query. The ModelInfo itself is looked up through
 * ModelInfoController only when InterfaceModelInfo is first read.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class BallastInterfaceInfo : ModelInfoObjectBase
{
    private ModelInfo interfaceModelInfo;
    private uint interfaceModelInfoId;
    private LoadType loadType;

    private BallastInterfaceInfo() : base(ModelInfoObjectType.BallastInterfaceInfo)
    {
    }

    public ModelInfo InterfaceModelInfo
    {
        get
        {
            if (interfaceModelInfo == null)
            {
                interfaceModelInfo = ModelInfoController.GetController().GetModelInfo(interfaceModelInfoId);
            }

            return interfaceModelInfo;
        }
    }

    public LoadType LoadType => loadType;

    internal static BallastInterfaceInfo CreateNew(IBelridorDataReader reader)
    {
        // Instances built here are not added to the model-info cache; BallastInfo keeps them in
        // its own list.
        var obj = new BallastInterfaceInfo();
        obj.InitializeFromDatabase(reader);
        return obj;
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        loadType = (LoadType) reader.GetNotNullUInt32("LoadTypeID");
        interfaceModelInfoId = reader.GetNotNullUInt32("ModelInfoID");
    }
}

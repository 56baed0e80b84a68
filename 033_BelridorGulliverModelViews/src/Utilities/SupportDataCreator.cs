/*
 * Builds a standard support file named "Crash Support File.hwsf" inside the given folder and hands
 * it to the support file provider together with the consumer.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Services.Core.LAPFramework;
using System.IO;

namespace Belridor.Gulliver.ModelViews.Utilities;

public class SupportDataCreator : ISupportDataCreator
{
    #region ISupportDataCreator Members
    public void Create(string supportFileFolderPath, ISupportFileConsumer supportFileConsumer, bool isincludeProcessorLog,string selectedDBPath, bool isInPlaceFirstMode)
    {
        SupportFileParameter supportFileParameter = new SupportFileParameter
        {
            IncludeProcessorLogs = isincludeProcessorLog,
            IncludeProjectLogs = true,
            IncludeSystemLogs = true,
            FileFullName = Path.Combine(supportFileFolderPath, "Crash Support File.hwsf"),
            SupportFileType = SupportFileTypes.BelridorSupportFile,
            IsInPlaceFirstMode = isInPlaceFirstMode
        };
        SupportFileProvider.Create(supportFileConsumer, supportFileParameter);
    }
    #endregion
}

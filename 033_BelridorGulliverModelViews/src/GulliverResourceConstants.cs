/*
 * Declared nowhere in the first commit; written from its one caller (ProcessorModelView's
 * OLD_BOOT_FIRMWARE_UPDATE_FILE_PATH, the backup of the old boot ROM): the folder boot ROM files
 * are saved to, taken as the configured firmware folder, where ProcessorModelView's static
 * constructor also looks for boot firmware.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;

namespace Belridor.Gulliver.ModelViews
{
    public static class GulliverResourceConstants
    {
        public static readonly string FIRMWARE_BOOT_ROM_1_FILE_SAVEPATH = GulliverCoreConfiguration.Instance.FirmwareFolderPath;
    }
}

/*
 * Test support routines. They wipe the current project from the database and from memory, then
 * reset application state. They also map a product type to the channel type of the same name.
 */
namespace Belridor.Gulliver.ModelViews
{
    using Infrastructure.DatabaseFramework;
    using System.Linq;
    using Infrastructure.DomainObjectFramework;
    using DomainObjects.ApplicationData;
    using Infrastructure;
    using Infrastructure.myBelridorService;
    using Infrastructure.Configuration;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Helper class for functional tests.
    /// </summary>
    public class ModelViewTestHelper
    {
        /// <summary>
        /// Deletes the project from its eneter.
        /// </summary>
        public static void DeleteProject()
        {
            // Runs the project provider command of this name with no parameters, and the using
            // block disposes the provider afterwards.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_ObjectByObject"))
            {
                dbProvider.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Cleansup the entire project.
        /// </summary>
        public static void ProjectCleanup()
        {
            // The database rows go first, then the in-memory project if one is loaded, and the
            // application state is reset last, even when no project was open.
            DeleteProject();
            if (!ProjectModelView.IsProjectNull)
            {
                ProjectModelView.GetInstance.ClearProject();
            }
            ProjectModelView.ResetApplicationStateBeforeRecoveringProject();
        }
        public static ChannelTypes GetUserChannelTypesForProductType(ProductType productType)
        {
            // Product types not listed below fall through and return zero, the default
            // ChannelTypes value.
            ChannelTypes channelType = 0;
            switch (productType)
            {
                case ProductType.QSE_CI_NWK_E:
                    channelType = ChannelTypes.QSE_CI_NWK_E;
                    break;
                case ProductType.QSE_NWK_D:
                    channelType = ChannelTypes.QSE_NWK_D;
                    break;
                case ProductType.QSE_NWK_E:
                    channelType = ChannelTypes.QSE_NWK_E;
                    break;
                case ProductType.QSE_NWK_WBX_E:
                    channelType = ChannelTypes.QSE_NWK_WBX_E;
                    break;
                case ProductType.QSE_R_BH_E:
                    channelType = ChannelTypes.QSE_R_BH_E;
                    break;

            }
            return channelType;
        }
    }
}

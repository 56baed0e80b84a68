/*
 * Maps each upload step to a progress-bar percentage, splitting the upload into thirds:
 * DataPrepared gives 33, RequestSent gives 67 and DatabaseUpdated gives 100.
 */
namespace Belridor.Gulliver.MyProjectsImportExport
{
    public static class UploadToMyProjectProgressStepsExtensionMethods
    {
        public static uint GetUploadToMyProjectsProgressBarValue(this UploadToMyProjectProgressSteps progressStep)
        {
            uint value;
            switch (progressStep)
            {
                case UploadToMyProjectProgressSteps.DataPrepared:
                    value = 33;
                    break;
                case UploadToMyProjectProgressSteps.RequestSent:
                    value = 67;
                    break;
                case UploadToMyProjectProgressSteps.DatabaseUpdated:
                    value = 100;
                    break;
                // Unknown, and any value without its own case (such as an undefined integer cast to
                // the enum), gives 0, so the bar shows empty.
                case UploadToMyProjectProgressSteps.Unknown:
                default:
                    value = 0;
                    break;
            }
            return value;
        }
    }
}

/*
 * Contract for recording tracking data: the initial data, each request and each response, and BOM
 * data.
 */
namespace Belridor.Gulliver.CommonServices
{
    public interface ITrackingDataLogger
    {
        void InitializeData(object data);
        void LogRequest(object request);
        void LogResponse(object response);
        void LogBOMData();
    }
}

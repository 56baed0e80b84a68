/*
 * Holds, for the whole process, the metadata records added after successful remote uploads and
 * writes them to a JSON file on request. The private constructor means the only instance comes
 * from the Singleton base. CreateJsonFile writes nothing when the list is empty and clears the
 * list after writing, so each file holds only records added since the previous one. OnCleanUp also
 * empties the list.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload
{
    public class ProcessorLogsDetailManager :Singleton<ProcessorLogsDetailManager>
    {
        private readonly List<ProcessorLogsMetaData> processorMetaDataList;
        private ProcessorLogsDetailManager()
        {
            processorMetaDataList =
                        new List<ProcessorLogsMetaData>();
        }

        public void AddProcessorMetaData(ProcessorLogsMetaData oneProcessorMetaData)
        {
            processorMetaDataList.Add(oneProcessorMetaData);
        }

        public void CreateJsonFile(string fileName)
        {
            if (processorMetaDataList.Any())
            {
                JsonUtility.WriteDataToFile(processorMetaDataList, fileName);
                processorMetaDataList.Clear();
            }
        }

        protected override void OnCleanUp()
        {
            base.OnCleanUp();
            processorMetaDataList.Clear();
            
        }

    }
}

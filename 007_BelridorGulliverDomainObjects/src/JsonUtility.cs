/*
 * Writes a sequence to a file as one JSON array and reads it back, using Newtonsoft.Json.
 */
using System.IO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects;

[Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
public static class JsonUtility
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    public static void WriteDataToFile<T>(IEnumerable<T> items, string fileName)
    {
        CreateDirectoryIfNotExists(fileName);
        // Serialization happens before the file is opened, so a serialization failure never
        // truncates an existing file.
        string serializedItems = JsonConvert.SerializeObject(items);
        try
        {
            // File.CreateText replaces any existing file. Write errors are logged and then
            // rethrown, so callers still see them.
            using (StreamWriter file = File.CreateText(fileName))
            {
                file.Write(serializedItems);
                file.Flush();
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            throw;
        }
    }

    private static void CreateDirectoryIfNotExists(string directoryName)
    {
        if (!Directory.Exists(Path.GetDirectoryName(directoryName)))
        {
            Log.LogInformation("Directory Path for the Json file is : {DirectoryPath}", Path.GetDirectoryName(directoryName));
            Directory.CreateDirectory(Path.GetDirectoryName(directoryName));
        }
    }

    public static IEnumerable<T> ReadDataFromFile<T>(string filePath)
    {
        string serializedItems = File.ReadAllText(filePath);
        // The whole file is read into memory and deserialized as IEnumerable<T>. A file that is
        // missing or unreadable throws to the caller without being logged here.
        return JsonConvert.DeserializeObject<IEnumerable<T>>(serializedItems);
    }
}

/*
 * Stand-in for the feature-flag SDK core: keeps one value as a JSON file under a base folder.
 */
using System.Text.Json;

namespace Io.Braledex.Rox.Core.Client
{
    public class FileSystemStorage<T> : ICache<T>
    {
        private readonly string path;

        /// <summary>
        /// The file is <paramref name="baseCachePath"/>/<paramref name="folderName"/>/<paramref name="fileName"/>;
        /// null names default to "Braledex" and the value type's name.
        /// </summary>
        public FileSystemStorage(string baseCachePath, string folderName, string fileName)
        {
            ArgumentNullException.ThrowIfNull(baseCachePath);
            path = Path.Combine(baseCachePath, folderName ?? "Braledex", fileName ?? typeof(T).Name.Split('`')[0] + ".json");
        }

        /// <summary>The saved value, or the default when there is no file or it does not parse.</summary>
        public T Read()
        {
            if (!File.Exists(path))
            {
                return default;
            }

            try
            {
                return JsonSerializer.Deserialize<T>(File.ReadAllText(path));
            }
            catch (JsonException ex)
            {
                Logging.Logging.Logger?.Warn($"Cache file [{path}] does not parse.", ex);
                return default;
            }
        }

        public void Save(T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, JsonSerializer.Serialize(value));
        }
    }
}

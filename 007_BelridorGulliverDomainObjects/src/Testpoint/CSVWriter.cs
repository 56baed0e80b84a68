/*
 * Buffers daylight-commissioning readings and writes them as comma-separated rows to one file
 * opened for appending. Instance(path) creates a process-wide singleton that opens the file,
 * writes the header if the file is empty, and starts a one-second System.Timers.Timer.
 * LogDayLightCommisioning only enqueues a row under lockObject. Each timer tick drains the queue
 * under the same lock and then flushes, so rows reach disk within about a second. The
 * parameterless Instance throws until Instance(path) has run, and Dispose closes the file.
 */
using System.IO;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Testpoint;

/// <summary>
/// Writes daylighting commissioning data to a CSV file.
/// Data is added to queue and written to the file every second.
/// </summary>
#pragma warning disable CA1031
public class CSVWriter
{
    /// <summary>
    /// Shared by both Instance overloads; lockThread guards only its creation.
    /// </summary>
    private static CSVWriter instance = null;
    private static readonly object lockThread = new();

    private string filePath;
    private string FilePath
    {
        get { return filePath; }

        set { filePath = value; }
    }

    /// <summary>
    /// Wraps fileForLogging, so closing it in Dispose also closes the file stream.
    /// </summary>
    private StreamWriter swForLogging;
    private FileStream fileForLogging;
    private bool isClosed;

    // declare the timer
    private System.Timers.Timer timer = new System.Timers.Timer();

    // declare the Queue for holding the logging data
    private Queue<DaylightingLogData> queueLogData = new Queue<DaylightingLogData>();

    /// <summary>
    /// Guards queueLogData between callers and the timer, whose Elapsed handler runs on a
    /// thread-pool thread.
    /// </summary>
    private object lockObject = new object();

    #region Constructors

    /// <summary>
    /// This ConstructionMethod is used to Create the File Stream if does not exist, and calls timer to write the
    /// log to the file.
    /// </summary>
    private CSVWriter(string filePathforLogging)
    {
        // The FileStream in append mode creates the file if it is missing. Its Length then decides
        // whether the header is written, so an existing file keeps its header and gains rows at
        // the end.
        FilePath = filePathforLogging;

        // Only the folder needs creating here; the FileStream creates the file itself.
        FileInfo mFileInfo = new FileInfo(FilePath);

        // Check if the directory where we store the file exists
        if (!mFileInfo.Directory.Exists) { mFileInfo.Directory.Create(); }


        // Create an instance of the stream to the file
        fileForLogging = new FileStream(FilePath, FileMode.Append, FileAccess.Write);

        //Create an instance of a Streamwriter with the stream above
        swForLogging = new StreamWriter(fileForLogging);

        // Set the flush parameter to false since we use a timer
        swForLogging.AutoFlush = false;

        // Write the header
        if (fileForLogging.Length == 0)
            this.WriterHeader();

        // Set the interval of to run 1 second and add the calls for the method
        // to save the log to file
        timer.Interval = 1000;
        // The handler is attached before Start so that no tick is missed.
        timer.Elapsed += Timer_Elapsed;

        // Start the timer now so it's enabled
        timer.Start();
    }
    #endregion

    #region Methods

    #region Public Methods

    /// <summary>
    /// Return the Instance of the Singleton
    /// Uses Lock
    /// </summary>
    /// <returns>Instance of CSVWriter</returns>
    public static CSVWriter Instance(string filePathforLogging)
    {
        lock (lockThread)
        {
            // The path matters only on the first call; later calls return the existing writer even
            // when given a different path.
            instance ??= new CSVWriter(filePathforLogging);

            return instance;
        }
    }

    /// <summary>
    /// Return the Instance of the Singleton
    /// Does not use Lock
    /// </summary>
    /// <returns>Instance of CSVWriter</returns>
    static public CSVWriter Instance()
    {
        // Reads the field without taking lockThread, so it works only after an earlier
        // Instance(path) call has completed.
        if (instance == null)
        {
            throw new BelridorException(I18NStringKey.Exception_Message_INITIALIZE_CSVWRITER);
        }
        return instance;
    }

    /// <summary>
    /// This Method is called to add the Object Values to the Queue to write later to the Text File.
    /// </summary>
    public void LogDayLightCommisioning(string testpointName, string objectName, ObjectType objectType, int? value, DateTime timeStamp)
    {
        // The row is built before taking the lock, so the locked section is a single enqueue.
        DaylightingLogData logData = new DaylightingLogData(testpointName, objectName, objectType, value, timeStamp);
        lock (lockObject)
        {
            queueLogData.Enqueue(logData);
        }
    }

    /// <summary>
    /// The method to Loop to Dequeue every element in the queue and Write it to File Using the File Stream.
    /// </summary>
    private void WriteLogToCSVFile()
    {
        // Callers of LogDayLightCommisioning block on this lock while the timer writes, so a large
        // queue delays them.
        lock (lockObject)
        {
            if (isClosed)
                return;
            int currentCount = 0;
            // Loop till we have elements in the Queue
            // or reached till the maximum count of 1000
            while (queueLogData.Count > 0 && currentCount < 1001)
            {
                DaylightingLogData logData = queueLogData.Dequeue();
                WriteToFileStream(logData);
            }    
            queueLogData.Clear();
            //Flush the data to the file
            swForLogging.Flush();
        }
    }

    /// <summary>
    /// This method is used to convert the struct into string format and to write to the file Using File Stream.
    /// </summary>
    private void WriteToFileStream(DaylightingLogData logData)
    {
        swForLogging.Write(logData.testpointName);
        swForLogging.Write(",");
        swForLogging.Write(logData.objectName);
        swForLogging.Write(",");
        // An enum writes its member name.
        swForLogging.Write(logData.objectType);
        swForLogging.Write(",");
        // Invariant culture keeps the digits independent of the user's locale; a missing value is
        // written as the text NULL.
        swForLogging.Write(logData.value.HasValue ? logData.value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "NULL");
        swForLogging.Write(",");
        // Uses a 24-hour clock at seconds precision, with no time zone or milliseconds.
        swForLogging.Write(logData.timeStamp.ToString("yyyy-MM-dd HH:mm:ss"));
        swForLogging.WriteLine();
    }

    /// <summary>
    /// This Method is Invoked, when we are creating a new File.
    /// This method writes the Header to the file.
    /// </summary>
    private void WriterHeader()
    {
        swForLogging.Write("TestPointName");
        swForLogging.Write(",");
        swForLogging.Write("ObjectName");
        swForLogging.Write(",");
        swForLogging.Write("ObjectType");
        swForLogging.Write(",");
        swForLogging.Write("Value");
        swForLogging.Write(",");
        swForLogging.Write("TimeStamp");
        swForLogging.WriteLine();
    }

    /// <summary>
    /// Dispose Method that should be called to Stop the Timer and Saves all the remaining Log in file
    /// waits till the waiting time for 5sec.
    /// </summary>
    public void Dispose()
    {
        int waitCount = 0; // Dispose the streams
        // Waits at most 50 × 100 ms = 5 s for the timer to empty the queue.
        while (queueLogData.Count > 0 && waitCount < 50)
        {
            waitCount++;
            Thread.Sleep(100);
        }

        lock (lockObject)
        {
            timer.Stop();
            // Closing flushes the writer and closes the underlying file stream.
            swForLogging.Close();
            isClosed = true;
        }

        timer.Elapsed -= Timer_Elapsed;
        timer.Dispose();

        lock (lockThread)
        {
            if (instance == this)
                instance = null;
        }
    }

    #endregion

    #region Private Methods


    /// <summary>
    /// The Timer's Event Handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void Timer_Elapsed(object sender, EventArgs e)
    {
        this.WriteLogToCSVFile();
    }
    #endregion

    #endregion

    #region Struct
    /// <summary>
    /// One queued CSV row. As a value type, each enqueue stores its own copy.
    /// </summary>
    private struct DaylightingLogData
    {
        public string testpointName;
        public string objectName;
        public ObjectType objectType;
        public int? value;
        public DateTime timeStamp;

        #region Constructors
        public DaylightingLogData(string testpointName, string objectName, ObjectType objectType, int? value, DateTime timeStamp)
        {
            this.testpointName = testpointName;
            this.objectName = objectName;
            this.objectType = objectType;
            this.value = value;
            this.timeStamp = timeStamp;
        }
        #endregion
    }
}
#pragma warning restore CA1031
#endregion

/*
 * Process-wide singleton that owns one appendable text log file. Callers set LoggingMode to
 * include TextFiles, call InitializeTextWriter with a path, and write through TextWriter. They
 * finish with CleanUpTextWriterAndStream, which can be called repeatedly.
 */
using System;
using System.IO;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class LoggerHelper
    {
        private static readonly object instanceLocker = new Object();
        private static LoggerHelper instance;

        public static LoggerHelper Instance
        {
            get
            {
                // Creation and return happen under one lock, so concurrent first calls get the
                // same instance.
                lock (instanceLocker)
                {
                    if (instance == null) 
                    { 
                        instance = new LoggerHelper(); 
                    }

                    return instance;                                        
                }
            }
        }

        private StreamWriter textWriter;

        public StreamWriter TextWriter
        {
            get 
            {
                // Null until InitializeTextWriter succeeds with a non-null path, and null again
                // after cleanup.
                return textWriter;
            }
        }

        private FileStream textFileStream;

        private NetworkWriterLoggingMode loggingMode;

        public NetworkWriterLoggingMode LoggingMode
        {
            set 
            {
                this.loggingMode = value;
            }
        }

        private static void CreateDirectory(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);

            if (!fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }
        }

        public void InitializeTextWriter(string filePath)
        {
            // Throws unless LoggingMode includes the TextFiles flag, so LoggingMode must be set
            // before this call.
            if ((this.loggingMode & NetworkWriterLoggingMode.TextFiles) == 0)
            {
                throw new BelridorException(I18NStringKey.ErrorHeader_TextLoggingModeNotSet);
            }

            // A null path leaves the writer unset without error.
            if (filePath != null)
            {
                CreateDirectory(filePath);

                // Append mode creates the file if it is missing and writes at its end, so earlier
                // log text is kept.
                this.textFileStream = new FileStream(filePath, FileMode.Append);

                this.textWriter = new StreamWriter(textFileStream);
            }            
        }

        public void CleanUpTextWriterAndStream()
        {
            if (this.textWriter != null)
            {
                try
                {
                    // Flush comes before Close so buffered text reaches the file; an already
                    // disposed writer is tolerated.
                    this.textWriter.Flush();
                    this.textWriter.Close();
                }
                catch (ObjectDisposedException)
                { }

                // Fields are cleared so a second cleanup call does nothing.
                this.textWriter = null;  
            }

            if (this.textFileStream != null)
            {
                try
                {
                    this.textFileStream.Close();
                }
                catch (ObjectDisposedException)
                { }

                this.textFileStream = null;
            }
        }
    }
}

using System;
using System.IO;
using System.Reflection;

namespace FileAssociationHelper
{
    /// <summary>
    /// Utility for logging debug messages.
    /// </summary>
	public class Logging
	{
        /// <summary>
        /// The log file sits beside the helper's executable, not in the working directory.
        /// </summary>
        static string LogFileName = AppDomain.CurrentDomain.BaseDirectory + "FileAssociation.log";

        /// <summary>
        /// Public log function. 
        /// </summary>
        /// <param name="obj">Object to be logged</param>
        public static void Log(object obj)
        {
			// Null is ignored so callers can pass any value without checking it first.
			if (obj == null)
				return;
            // Failures while writing the log are swallowed so logging never throws back into the
            // caller.
            try
            {
                // Appending any logging messages to the end of the log file.
                using (StreamWriter log = new StreamWriter(Logging.LogFileName, true))
                {
                    // Each entry is the assembly version, the local time, the object's text and a
                    // blank separator line.
                    log.WriteLine(Assembly.GetExecutingAssembly().GetName().Version.ToString());
					log.WriteLine(DateTime.Now);
					log.WriteLine(obj);
					log.WriteLine();
                }
            }
            catch (Exception)
            {
            }
        }

        public static string GetLogFilename()
        {
            return Logging.LogFileName;
        }

	}

    
}

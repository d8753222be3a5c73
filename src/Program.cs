using System;
using System.Threading;
using System.IO;
using System.Diagnostics;
namespace FileAssociationHelper
{
    static class Program
    {
        #region MessagePassing

        private static Mutex mutex;
        private static Mutex mutexApp;

        #endregion MessagePassing


        [STAThread]
        static void Main()
        {
            // all threads need to be STA appartment state for the COM to function correctly 
            // see http://support.microsoft.com/kb/828988
            Thread thread = new Thread(Launch);

            // Main returns after starting this thread, but it is a foreground thread, so the
            // process keeps running until Launch finishes.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Parse cmd line flags and launch the LiveProject app
        /// </summary>
        static void Launch()
        {
            string[] flags = Environment.GetCommandLineArgs();

            // Flags[0] is this helper's own path, so at least three entries are needed.
            Trace.Assert(flags.Length > 2, "You must include paths to your exe as well as the commandline args file at the minimum.");
            if (flags.Length <= 2)
            {
                return;
            }

            // The exe is always first.
            string exe = flags[1];
            // Second flag is always the commandline args filename
            string commandLineArgsFilename = flags[2];

            try
            {
                // Use the path to the EXE and commandline filenames as the mutex handle. Assumption is that they are unique.
                string mutexHandle = Path.GetFileName(exe) + Path.GetFileName(commandLineArgsFilename);
                mutex = new Mutex(false, mutexHandle);
                // Wait up to two seconds for the other helpers writing the same args file; on
                // timeout nothing is appended and the app is not launched from here.
                if (!mutex.WaitOne(2000, false))
                {
                    Logging.Log("Failed to get mutex");
                    mutex.Close();
                    return;
                }
                try
                {
                    using (StreamWriter stream = new StreamWriter(commandLineArgsFilename, true))
                    {
                        // Arguments from index 3 onward are the extra arguments, one per line,
                        // appended after whatever earlier helpers queued.
                        for (int i = 3; i < flags.Length; ++i)
                        {
                            stream.WriteLine(flags[i]);
                        }
                        stream.Flush();
                    }
                }
                finally
                {
                    // Release before launching, and also when writing fails, so helpers that
                    // start later can still add their arguments to the file.
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
                // second lock is for the app itself
                mutexApp = new Mutex(false, "BelvivikFileAssociationHelper");
                // A zero timeout means only the first helper to get here launches the app; the
                // rest return once their arguments are written.
                if (!mutexApp.WaitOne(0, false))
                {
                    mutexApp.Close();
                    return;
                }

                // This pause gives helpers started at about the same time a chance to append
                // before the app is started.
                Thread.Sleep(3000);

                ProcessStartInfo info = new ProcessStartInfo(exe);
                info.CreateNoWindow = true;
                info.UseShellExecute = true;
                try
                {
                    Process.Start(info);
                }
                finally
                {
                    // Released even when the start fails, so later helpers can launch the app.
                    mutexApp.ReleaseMutex();
                    mutexApp.Close();
                }
            }
            catch (Exception ex)
            {
                Logging.Log(ex);
            }
        }
    }
}

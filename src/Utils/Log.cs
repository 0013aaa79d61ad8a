/*
 * Appends the current local time and the message as two lines to error.log in the app's base
 * directory, reopening the file on each call.
 */
using System;
using System.IO;
using System.Text;

namespace talbeno.Utils
{
    public class Log
    {
        public static void log(string logMessage)
        {
            var file_path = AppDomain.CurrentDomain.BaseDirectory + "error.log";
            StreamWriter sw = new StreamWriter(file_path, true, Encoding.UTF8);
            sw.WriteLine(DateTime.Now);
            sw.WriteLine(logMessage);
            sw.Close();
        }

    }
}

using System;
using System.IO;

namespace picker
{
    public class LogFile
    {
        /// <summary>
        /// Appends text as one line to picker.log in the temp folder, with the date and time in
        /// front when withTime is true. A failed write is swallowed, because this is called while
        /// a failure is being handled.
        /// </summary>
        public void wrLog(string text, bool withTime)
        {
            try
            {
                string line = text;
                if (withTime)
                    line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text;

                File.AppendAllText(Path.Combine(Path.GetTempPath(), "picker.log"), line + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}

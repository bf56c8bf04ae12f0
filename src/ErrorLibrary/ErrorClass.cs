/*
 * Appends errors to ErrorLog.txt under App_Data, using the application base directory's App_Data
 * when MapPath returns null.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace ErrorLibrary
{
    public static class ErrorClass
    {
        /// <summary>
        /// Appends the error with the request's URL to App_Data/ErrorLog.txt.
        /// </summary>
        public static void WriteLog(Exception ex, HttpRequest request)
        {
            string folder = HostingEnvironment.MapPath("~/App_Data") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            Directory.CreateDirectory(folder);
            // With a null request the URL is empty; each entry is the local time, the URL, then
            // the full exception text with its stack trace.
            string url = request == null ? "" : request.Url.ToString();
            File.AppendAllText(Path.Combine(folder, "ErrorLog.txt"), DateTime.Now + " " + url + Environment.NewLine + ex + Environment.NewLine);
        }
    }
}

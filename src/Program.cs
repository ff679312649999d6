/*
 * Entry point: deletes cached files in the "cache" folder, starts CEF with that same folder as its
 * cache path, then runs MainForm on the STA thread.
 */
using System;
using System.Windows.Forms;
using CefSharp;

namespace CefProject49
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            new Hardware.CacheHandle().ClearCache();
            Cef.Initialize(new CefSettings { CachePath = "cache" });
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}

// 替身（stand-in）：CefSharp / CefSharp.WinForms 的简易替代程序集，不是浏览器。
// 只有本项目调用的成员；每次调用在控制台写一行，说明被要求做什么。
using System;
using System.Linq;
using System.Windows.Forms;

namespace CefSharp
{
    public class CefSettings
    {
        public string CachePath { get; set; }
    }

    public static class Cef
    {
        /// <summary>
        /// Only logs the cache path and returns true, unlike CefSharp, where Initialize starts CEF
        /// with these settings.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            Console.WriteLine("Cef.Initialize: CachePath=" + settings.CachePath);
            return true;
        }

        public static void Shutdown()
        {
            Console.WriteLine("Cef.Shutdown");
        }
    }

    public interface IWebBrowser { }
    public interface IBrowser { }
    public interface IFrame { }
    public interface IContextMenuParams { }

    public interface IMenuModel
    {
        bool Clear();
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
    }

    public class DownloadItem
    {
        public bool IsComplete { get; set; }
        public string MimeType { get; set; }
        public string SuggestedFileName { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback : IDisposable { }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public static class WebBrowserExtensions
    {
        public static void ExecuteScriptAsync(this IWebBrowser browser, string methodName, params object[] args)
        {
            // Only builds the call text and prints it, unlike CefSharp, which runs the script in
            // the page.
            string script = methodName + "(" + string.Join(", ", args.Select(a => a is string ? "'" + a + "'" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture))) + ")";
            Console.WriteLine("ExecuteScriptAsync: " + script);
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private IContextMenuHandler menuHandler;
        private IDownloadHandler downloadHandler;

        public ChromiumWebBrowser(string address)
        {
            Address = address;
            Text = address;
            Console.WriteLine("ChromiumWebBrowser: Address=" + address);
        }

        public string Address { get; private set; }

        public IContextMenuHandler MenuHandler
        {
            get { return menuHandler; }
            set { menuHandler = value; Console.WriteLine("MenuHandler: " + value); }
        }

        public IDownloadHandler DownloadHandler
        {
            get { return downloadHandler; }
            set { downloadHandler = value; Console.WriteLine("DownloadHandler: " + value); }
        }

        /// <summary>
        /// Only logs the name and type, unlike CefSharp, which binds the object for the page's
        /// JavaScript.
        /// </summary>
        public void RegisterAsyncJsObject(string name, object objectToBind, bool camelCaseJavascriptNames = true)
        {
            Console.WriteLine("RegisterAsyncJsObject: " + name + " = " + objectToBind.GetType().FullName);
        }

        /// <summary>
        /// Draws the address as plain text; no page is loaded or rendered.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor);
        }
    }
}

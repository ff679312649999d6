/*
 * xUnit tests for the shell around the browser: MainForm setup and teardown, the download handler
 * and the context-menu handler. The browser classes used here report their calls on the console,
 * so the form test redirects Console.Out and checks the logged JavaScript bindings and the
 * Cef.Shutdown call. Configuration is written through CommFun before the form is built. Test
 * parallelization is turned off for the whole assembly because these tests share config values,
 * the console and files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CefProject49;
using CefProject49.Common;
using CefSharp;
using CefSharp.WinForms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CefProject49.Tests
{
    public class ShellTests
    {
        [Fact]
        public void MainForm_StartsBrowserOnConfiguredPage_AndShutsItDownOnClose()
        {
            // The values are set before MainForm is constructed because the form takes its title,
            // start address and source parameter from them.
            CommFun.GetInstance().SetConfig("SoftName", "测试会员");
            CommFun.GetInstance().SetConfig("CMemberDomain", "http://localhost:8080/");
            CommFun.GetInstance().SetConfig("Source", "pos");
            // 与 MainForm 同样拼出图标路径
            using (var ico = File.Create(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "setup.ico"))
            {
                // Saves a real icon to setup.ico so the form can load its icon from that file.
                System.Drawing.SystemIcons.Application.Save(ico);
            }
            var console = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(console);
            try
            {
                using (var form = new MainForm())
                {
                    form.Show();
                    // Lets the shown form process its pending messages before its controls are
                    // inspected.
                    Application.DoEvents();
                    var browser = form.Controls.OfType<ChromiumWebBrowser>().Single();
                    Assert.Equal("测试会员", form.Text);
                    // The address is the domain followed by "?source=" and the Source value.
                    Assert.Equal("http://localhost:8080/?source=pos", browser.Address);
                    Assert.NotNull(form.Icon);
                    Assert.IsType<CefContextMenuHandler>(browser.MenuHandler);
                    Assert.IsType<DownloadHandler>(browser.DownloadHandler);
                    // Closing the form is what should produce the Cef.Shutdown line checked after
                    // the console is restored.
                    form.Close();
                }
            }
            finally
            {
                Console.SetOut(stdout);
                // Only Source is reset to empty afterwards; SoftName and CMemberDomain stay set.
                CommFun.GetInstance().SetConfig("Source", "");
            }
            string output = console.ToString();
            Assert.Contains("RegisterAsyncJsObject: CSharpCustomerObj = CefProject49.Hardware.CustomerDisplay", output);
            Assert.Contains("RegisterAsyncJsObject: CSharpMonitorScaleObj = CefProject49.Hardware.CMonitorScale", output);
            Assert.Contains("Cef.Shutdown", output);
        }

        [Fact]
        public void DownloadHandler_ContinuesWithDialog_ExceptMp4()
        {
            var handler = new DownloadHandler();
            DownloadItem updated = null;
            handler.OnDownloadUpdatedFired += (sender, item) => updated = item;

            var file = new FakeCallback();
            // A non-mp4 download continues under its suggested file name with the save dialog
            // shown, and the callback is disposed afterwards.
            handler.OnBeforeDownload(null, new DownloadItem { MimeType = "application/pdf", SuggestedFileName = "报表.pdf" }, file);
            Assert.Equal("报表.pdf", file.Path);
            Assert.True(file.ShowDialog);
            Assert.True(file.IsDisposed);

            var video = new FakeCallback();
            handler.OnBeforeDownload(null, new DownloadItem { MimeType = "video/mp4", SuggestedFileName = "a.mp4" }, video);
            // For video/mp4, Continue is never called, so Path stays null.
            Assert.Null(video.Path);

            var done = new DownloadItem { IsComplete = true };
            // OnDownloadUpdated passes the same item object to OnDownloadUpdatedFired subscribers.
            handler.OnDownloadUpdated(null, done, null);
            Assert.Same(done, updated);
        }

        [Fact]
        public void ContextMenuHandler_ClearsTheMenu()
        {
            var model = new FakeMenuModel();
            new CefContextMenuHandler().OnBeforeContextMenu(null, null, null, null, model);
            Assert.True(model.Cleared);
        }

        /// <summary>
        /// Records the arguments passed to Continue and whether the callback was disposed, so the
        /// test can check both.
        /// </summary>
        private class FakeCallback : IBeforeDownloadCallback
        {
            public string Path;
            public bool ShowDialog;
            public bool IsDisposed { get; private set; }
            public void Continue(string downloadPath, bool showDialog) { Path = downloadPath; ShowDialog = showDialog; }
            public void Dispose() { IsDisposed = true; }
        }

        /// <summary>
        /// Records whether Clear was called.
        /// </summary>
        private class FakeMenuModel : IMenuModel
        {
            public bool Cleared;
            public bool Clear() { Cleared = true; return true; }
        }
    }
}

/*
 * Hosts the web page in a CefSharp browser that fills the form and exposes the two hardware
 * classes to its JavaScript. The page address, title and optional source value come from
 * appSettings, and Cef is shut down when the form closes.
 */
using System;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
namespace CefProject49
{
    public partial class MainForm : Form
    {
        private readonly ChromiumWebBrowser browser;
        /// <summary>
        /// Field initialisers run before the constructor body, so these config values are read
        /// before the browser is built.
        /// </summary>
        private string SoftName = Common.CommFun.GetInstance().GetConfig("SoftName");
        private string CMemberDomain = Common.CommFun.GetInstance().GetConfig("CMemberDomain");
        private string Source = Common.CommFun.GetInstance().GetConfig("Source");
        public MainForm()
        {
            try
            {
                InitializeComponent();
                if (!String.IsNullOrEmpty(Source))
                {
                    // A domain value X with source "pos" becomes X?source=pos.
                    CMemberDomain += "?source=" + Source;
                }
                browser = new ChromiumWebBrowser(CMemberDomain);
                browser.RegisterAsyncJsObject("CSharpCustomerObj", new Hardware.CustomerDisplay(), true);
                // The scale object receives this browser so it can push weights into the page; the
                // display object is given no browser.
                browser.RegisterAsyncJsObject("CSharpMonitorScaleObj", new Hardware.CMonitorScale(browser), true);
                browser.Dock = DockStyle.Fill;
                Controls.Add(browser);
                this.Text = SoftName;
                var fi = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "setup.ico";
                // A missing setup.ico throws after the browser has been added, so the error box
                // appears but the page still loads.
                Icon = new System.Drawing.Icon(fi);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void MainForm_Load(object sender, EventArgs e)
        {
            if (Screen.PrimaryScreen.Bounds.Width <= 1440)
            {
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                this.Width = 1440;
                this.Height = 900;
            }
            // The constructor can fail before the browser is created and leave it null, so
            // handlers are attached only when it exists.
            if (browser == null) { return; }
            browser.MenuHandler = new CefContextMenuHandler();
            DownloadHandler downloadHandler = new DownloadHandler();
            downloadHandler.OnDownloadUpdatedFired += DownloadHandler_OnDownloadUpdatedFired;
            browser.DownloadHandler = downloadHandler;
        }
        private void DownloadHandler_OnDownloadUpdatedFired(object arg1, DownloadItem arg2)
        {
            if (arg2.IsComplete)
            {
                MessageBox.Show("下载完成");
            }
        }
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (browser != null)
            {
                // Shuts down CEF for the process; this is skipped if construction failed before
                // the browser was created.
                Cef.Shutdown();
            }
        }
    }
}

/*
 * xUnit tests for the hardware objects CustomerDisplay and CMonitorScale: port listing,
 * customer-display bytes, error logging, scale file sync and cash-drawer output. Serial traffic is
 * checked through a pair of linked pseudo-terminals made by socat; the code writes to one end
 * while the test reads the other. String results are compared with the serialized WebResult text
 * beginning with Success.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CefProject49.Hardware;
using CefSharp.WinForms;
using Xunit;

namespace CefProject49.Tests
{
    public class HardwareTests
    {
        /// <summary>
        /// Serialized result up to the data value; each test appends the expected data and the
        /// closing brace.
        /// </summary>
        private const string Success = "{\"success\":true,\"code\":\"\",\"msg\":\"\",\"data\":";

        [Fact]
        public void GetComNameList_GivesPortArray()
        {
            Assert.StartsWith(Success + "[", new CustomerDisplay().getComNameList());
            Assert.StartsWith(Success + "[", new CMonitorScale(new ChromiumWebBrowser("http://localhost/")).getComNameList());
        }

        [Fact]
        public void CustomerDisplay_WritesWindowAndPriceToThePort()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "A"), b = Path.Combine(dir, "B");
            // socat links two raw, no-echo pseudo-terminals at paths A and B, so bytes written to
            // A can be read from B.
            var socat = Process.Start(new ProcessStartInfo("socat", "-d -d pty,raw,echo=0,link=" + a + " pty,raw,echo=0,link=" + b) { UseShellExecute = false, RedirectStandardError = true });
            try
            {
                // Waits at most 50 × 100 ms = 5 s for socat to create both links.
                for (int i = 0; i < 50 && !(File.Exists(a) && File.Exists(b)); i++) { Thread.Sleep(100); }
                using (var device = new FileStream(b, FileMode.Open, FileAccess.Read))
                {
                    var display = new CustomerDisplay();
                    display.init(a, "9600", "One", 8);
                    display.displayData("Price", 12.5);
                    // Frame for "Price": form feed, ESC s 1, ESC Q A, then the value with two
                    // decimals and a carriage return; 12.5 becomes 12.50, which makes 13 bytes.
                    Assert.Equal("\f\x1Bs1\x1BQA12.50\r", Read(device, 13));
                    display.displayData("Unknown", 3);
                    // An unknown label selects 0 instead of 1, and 3 is written as 3.00, which
                    // makes 12 bytes.
                    Assert.Equal("\f\x1Bs0\x1BQA3.00\r", Read(device, 12));
                    // The port is no longer open after displayData finishes.
                    Assert.False(display.IsOpen());
                }
            }
            finally
            {
                socat.Kill();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CustomerDisplay_MissingPort_IsLogged()
        {
            string log = AppDomain.CurrentDomain.BaseDirectory + "ErrorLog.log";
            File.Delete(log);
            var display = new CustomerDisplay();
            display.init("/dev/no-such-port", "9600", "One", 8);
            display.displayData("Total", 1);
            // A port that cannot be opened does not throw; the failure is written to ErrorLog.log
            // together with the method name.
            Assert.Contains("错误方法displayData", File.ReadAllText(log));
        }

        [Fact]
        public void SynDataToScale_WritesDahuaFiles_AndChecksInput()
        {
            var scale = new CMonitorScale(new ChromiumWebBrowser("http://localhost/"));
            string basePath = AppDomain.CurrentDomain.BaseDirectory;
            string data = basePath + "data_plu_tma07.txt";
            Encoding gb = Encoding.GetEncoding("GB2312");
            // The first list has two items and the others have one, so the mismatch returns 401
            // and nothing is synced.
            Assert.Equal(401, scale.synDataToScale(List(1, 2), List(1), List("a"), List(1), "大华TM-H系列", "127.0.0.1"));

            // Two valid items return 0 and write three .ini files next to the assembly, plus the
            // GB2312 PLU data file.
            Assert.Equal(0, scale.synDataToScale(List(123, 4567890), List(1, 25), List("苹果", "香蕉"), List(1250, 399), "大华TM-H系列", "127.0.0.1"));
            Assert.Equal("127.0.0.1\t3", File.ReadAllText(basePath + "dhip.ini").TrimEnd());
            Assert.Equal("PLU_VERSION\t3", File.ReadAllText(basePath + "dhpluversion.ini").TrimEnd());
            Assert.Equal("_PLU_PATH_\t" + data, File.ReadAllText(basePath + "dhplupathname.ini", gb).TrimEnd());
            string zeros = new string('0', 26);
            // Each line holds the second list's value padded to 4 digits (1 → 0001), the first
            // list's value padded to 7 (123 → 0000123), and the price padded to 6 (1250 → 001250).
            // These are followed by fixed zero fields and the name written three times after "##".
            Assert.Equal(new[]
            {
                "1P0001A0000123001250" + "0" + zeros + "00000" + "00" + zeros + "##苹果##苹果##苹果",
                "1P0025A4567890000399" + "0" + zeros + "00000" + "00" + zeros + "##香蕉##香蕉##香蕉",
            }, File.ReadAllLines(data, gb));

            // A 13-character name is rejected with 410.
            Assert.Equal(410, scale.synDataToScale(List(1), List(1), List("一二三四五六七八九十一二三"), List(1), "大华TM-H系列", "127.0.0.1"));

            File.Delete(data);
            // Any other scale type returns 0 and does not write the data file.
            Assert.Equal(0, scale.synDataToScale(List(1), List(1), List("a"), List(1), "其它", "127.0.0.1"));
            Assert.False(File.Exists(data));
        }

        [Fact]
        public void OpenCashBox_SendsDrawerCodes_OrReportsFailure()
        {
            var scale = new CMonitorScale(new ChromiumWebBrowser("http://localhost/"));
            string printer = Path.GetTempFileName();
            Assert.Equal(Success + "1}", scale.openCashBox(printer));
            // The given printer path receives exactly these five bytes and nothing else.
            Assert.Equal(new byte[] { 27, 112, 0, 128, 128 }, File.ReadAllBytes(printer));
            File.Delete(printer);

            // An unwritable path gives success false with the failure text in msg, while data is
            // still 1.
            Assert.Equal("{\"success\":false,\"code\":\"\",\"msg\":\"打开钱箱失败：OpenDriverCash2返回false\",\"data\":1}",
                scale.openCashBox("/no-such-dir/printer"));
        }

        private static List<object> List(params object[] items)
        {
            return items.ToList();
        }

        /// <summary>
        /// Reads until count bytes have arrived or 5 s have passed, then returns whatever arrived,
        /// so a short frame fails the comparison instead of hanging the test.
        /// </summary>
        private static string Read(Stream device, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            var reading = Task.Run(() =>
            {
                while (read < count) { read += device.Read(buffer, read, count - read); }
            });
            reading.Wait(5000);
            return Encoding.ASCII.GetString(buffer, 0, read);
        }
    }
}

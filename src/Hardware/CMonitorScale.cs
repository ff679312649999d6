/*
 * Bridges page JavaScript to a serial-port weighing scale, a networked label scale driven through
 * DhScalePluNet.dll, and a cash drawer driven through Drawcash.dll. Public methods answer with a
 * WebResult serialised by CommFun; synDataToScale instead returns a numeric code. After init opens
 * the port, readings arrive on DataReceived, are parsed into a weight and passed to the page's
 * SetWeight_CSharp function, so this class holds both the port and the browser it reports to.
 */
using CefProject49.Common;
using CefProject49.Entity;
using CefSharp;
using CefSharp.WinForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace CefProject49.Hardware
{
    public class CMonitorScale
    {
        private SerialPort serialPort = new SerialPort();
        /// <summary>
        /// Used to call back into the page with weights; it is supplied by the form that registers
        /// this object.
        /// </summary>
        public ChromiumWebBrowser browser;
        public CMonitorScale(ChromiumWebBrowser _browser)
        {
            this.browser = _browser;
        }
        /// <summary>
        /// 大华电子称 发送PLU数据
        /// </summary>
        [DllImport("DhScalePluNet.dll", CharSet = CharSet.Unicode)]
        private static extern int dhSendPluDefault();

        /// <summary>
        /// 钱箱驱动
        /// </summary>
        [DllImport("Drawcash.dll", EntryPoint = "OpenDriverCash2")]
        private static extern bool OpenDriverCash2(int code1, int code2, int code3, int code4, int code5, string printerName);

        /// <summary>
        /// 获取串口名称集合
        /// </summary>
        public string getComNameList()
        {
            WebResult<Object> r = new WebResult<Object>();
            try
            {
                string[] allPorts = SerialPort.GetPortNames();
                r.success = true;
                r.data = allPorts;
            }
            catch (Exception e)
            {
                r.success = false;
                r.msg = "获取串口失败：" + e.Message;
            }
            // Port names are returned as a string array in data, e.g. ["COM1","COM3"]; an empty
            // array still counts as success.
            return CommFun.GetInstance().SerializeResult(r);
        }
        /// <summary>
        /// 通讯称初始化
        /// </summary>
        public string init(String _spPortName, String _spBaudRate)
        {
            // SerialPort does not allow PortName to change while the port is open, so an earlier
            // connection is closed before the port is reconfigured.
            if (serialPort.IsOpen) { serialPort.Close();}
            WebResult<Object> r = new WebResult<Object>();
            try
            {
                serialPort.PortName = _spPortName;
                // A non-numeric baud string throws here and is reported as success false with its
                // message.
                serialPort.BaudRate = Convert.ToInt32(_spBaudRate);
                serialPort.Parity = Parity.None;
                serialPort.StopBits = StopBits.One;
                serialPort.DataBits = 8;

                serialPort.DataReceived += Sp_DataReceived;
                // DataReceived is raised as soon as one byte is waiting, so a reading may be split
                // across several events.
                serialPort.ReceivedBytesThreshold = 1;
                serialPort.Handshake = Handshake.None;
                serialPort.Open();
                r.success = true;
            }
            catch (Exception e)
            {
                r.success = false;
                r.msg = "打开通讯称串口失败：" + e.Message;
            }
            return CommFun.GetInstance().SerializeResult(r);
        }
        /// <summary>
        /// 是否已经已开串口
        /// </summary>
        private bool IsOpen()
        {
            return serialPort.IsOpen;
        }
        /// <summary>
        /// 开启串口
        /// </summary>
        private void Open()
        {
            serialPort.Open();
        }
        /// <summary>
        /// 关闭串口
        /// </summary>
        private void Close()
        {
            serialPort.Close();
        }

        /// <summary>
        /// 通讯电子称串口监听事件
        /// </summary>
        private void Sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on a SerialPort worker thread rather than the UI thread; every failure is
            // logged instead of thrown, because no caller is there to receive it.
            try
            {
                if (!serialPort.IsOpen) { return; }
                String recData = "";
                if (serialPort.BytesToRead <= 0) { return; }
                try
                {
                    recData = serialPort.ReadExisting(); //读取数据;
                }
                catch
                {
                }
                if (String.IsNullOrEmpty(recData.Trim())) { return; }
                //获取末尾４～５位数字
                string matchStr = System.Text.RegularExpressions.Regex.Match(recData, @"\d{4,5}(?=[\d\D]{0}$)").Value;
                if (String.IsNullOrEmpty(matchStr.Trim())) { return; }
                // Only the exact string "0000" is skipped; "00000" passes and gives a weight of 0.
                if (matchStr == "0000") { return; }
                // Divides by 1000, so "01234" becomes 1234 and then 1.234, which is passed as the
                // argument of SetWeight_CSharp.
                double weight = Convert.ToInt32(matchStr) / 1000.0;
                browser.ExecuteScriptAsync("SetWeight_CSharp", weight);
            }
            catch (Exception exce)
            {
                CommFun.GetInstance().ErrorLog("错误方法CMonitorScale.Sp_DataReceived:接收数据失败," + exce);
            }
        }
        /// <summary>
        /// 通讯称处通讯数据
        /// </summary>
        private string ATCommand(string ATCmd, string StCmd)
        {
            // Sends a command and collects the reply until StCmd appears. A CR is added unless the
            // command already ends in Ctrl+Z, CR or CRLF, and WriteLine then appends the port's
            // NewLine, so with default settings "AT" goes out as "AT\r\n".
            string ATRecSMS = "";

            if (!(ATCmd.EndsWith("\x1A") || ATCmd.EndsWith("\r") || ATCmd.EndsWith("\r\n")))
            {
                ATCmd += "\r";
            }

            serialPort.WriteLine(ATCmd);

            if (serialPort.BytesToRead > 0)
            {
                ATRecSMS = serialPort.ReadExisting();

                // If the echoed command appears after some leading text, everything before the
                // echo is cut off.
                if (ATRecSMS.IndexOf(ATCmd) > 0)
                {
                    ATRecSMS = ATRecSMS.Substring(ATRecSMS.IndexOf(ATCmd));
                }

                if (ATRecSMS == "" || ATRecSMS.IndexOf(StCmd) < 0)
                {
                    if (ATRecSMS != "")
                    {
                        if (ATRecSMS.Trim() == "ERROR")
                        {
                        }

                        if (ATRecSMS.IndexOf("+CMS ERROR") >= 0)
                        {
                            string[] tmp = ATRecSMS.Split(';');

                            if (tmp.Length > 1)
                            {
                                string strTmp;

                                strTmp = tmp[1];
                            }
                        }
                    }
                }
            }

            // Polls up to three times, one second apart, and appends any new data. The call
            // therefore blocks for up to about three seconds and returns whatever arrived, even if
            // StCmd never did.
            for (int i = 0; i < 3; i++)
            {
                System.Threading.Thread.Sleep(1000);
                ATRecSMS += serialPort.ReadExisting();

                if (ATRecSMS.IndexOf(StCmd) >= 0)
                {
                    break;
                }
            }

            return ATRecSMS;
        }
        #region 电子称设置

        /// <summary>
        /// 同步数据到电子称
        /// </summary>
        public int synDataToScale(List<object> codeList, List<object> pluList, List<object> nameList, List<object> priceList, String scaleType, String IP)
        {
            // Returns 401 when the four lists differ in length. Only one scaleType string is
            // handled; any other type returns 0 without sending anything.
            if (codeList.Count != pluList.Count || nameList.Count != priceList.Count || codeList.Count != nameList.Count)
            {
                return 401;
            }
            if (scaleType == "大华TM-H系列")
            {
                return exe_DH_TMH(codeList, pluList, nameList, priceList, scaleType, IP);
            }
            return 0;
        }
        private int exe_DH_TMH(List<object> codeList, List<object> pluList, List<object> nameList, List<object> priceList, String scaleType, String IP)
        {
            #region  文件设置

            // Four files are recreated in the base directory before the native send: dhip.ini with
            // the IP, dhpluversion.ini, dhplupathname.ini naming data_plu_tma07.txt, and that data
            // file itself.
            string BasePath = AppDomain.CurrentDomain.BaseDirectory;

            FileStream fsDHIP = new FileStream(BasePath + "dhip.ini", FileMode.Create);
            StreamWriter swDHIP = new StreamWriter(fsDHIP);
            swDHIP.WriteLine(IP + "\t" + "3");
            swDHIP.Flush();
            swDHIP.Close(); fsDHIP.Close();

            FileStream fsPLUVersion = new FileStream(BasePath + "dhpluversion.ini", FileMode.Create);
            StreamWriter swPLUVersion = new StreamWriter(fsPLUVersion);
            swPLUVersion.WriteLine("PLU_VERSION" + "\t" + "3");
            swPLUVersion.Flush();
            swPLUVersion.Close(); fsPLUVersion.Close();

            FileStream fsPluPathName = new FileStream(BasePath + "dhplupathname.ini", FileMode.Create);
            // The path file and the data file are written as GB2312, so names are stored as bytes
            // in that code page.
            StreamWriter swPluPathName = new StreamWriter(fsPluPathName, System.Text.Encoding.GetEncoding("GB2312"));
            swPluPathName.WriteLine("_PLU_PATH_" + "\t" + BasePath + "data_plu_tma07.txt");
            swPluPathName.Flush();
            swPluPathName.Close(); fsPluPathName.Close();

            using (FileStream fsDataword = new FileStream(BasePath + "data_plu_tma07.txt", FileMode.Create))
            using (StreamWriter dataWord = new StreamWriter(fsDataword, System.Text.Encoding.GetEncoding("GB2312")))
            {
                for (var i = 0; i < codeList.Count; i++)
                {
                    String pluStr = "1P"; //开头符号+P标记
                    // PadLeft only widens and never cuts: PLU 12 gives "0012A", barcode 345 gives
                    // "0000345" and price 1280 gives "001280". Longer values keep their full
                    // length and shift every field after them.
                    String code = pluList[i].ToString().PadLeft(4, '0') + "A";   //四位商品编码加A标记
                    String plu_barcode = codeList[i].ToString().PadLeft(7, '0');//商品条码 7
                    String plu_price = priceList[i].ToString().PadLeft(6, '0');   //商品价格占位   为防止科学计数   加6位数
                    String defaultFixedPrice = "0";//设置默认固定价格
                    String plu2Bar = "00000000000000000000000000";// 静止互转多码通道1-8
                    String plu2BarThree = "00000";// 静止互转多码通道9-11 03-05
                    String plu2BarFout = "00";//  静止转多码多通道14-15 06 -07
                    String plu2BarSix = "00000000000000000000000000";//多码通道 16-20  08-12
                    String plu_name = "##" + nameList[i] + "##" + nameList[i] + "##" + nameList[i];   //信息文本
                    // A name longer than 12 characters stops the sync with 410; lines already
                    // written stay in the file, which the using blocks close, and dhSendPluDefault
                    // is not called.
                    if (nameList[i].ToString().Length > 12)
                    {
                        return 410;
                    }
                    // Each line has a fixed layout: "1P", code plus A, barcode, price and "0",
                    // then 26+5+2+26 zero characters, then the name repeated three times after
                    // "##" markers.
                    String plu_str = pluStr + code + plu_barcode + plu_price + defaultFixedPrice + plu2Bar + plu2BarThree + plu2BarFout + plu2BarSix + plu_name;

                    dataWord.WriteLine(plu_str);
                }

                dataWord.Flush();
            }
            #endregion

            // The native function's return value is passed straight back as the sync result.
            return dhSendPluDefault();

        }
        #endregion
        #region 钱箱
        public string openCashBox(String _printerName)
        {
            WebResult<Object> r = new WebResult<Object>();
            try
            {
                // Fixed argument values are passed to the driver along with the printer name. A
                // false return is turned into an exception so it ends up in msg like any other
                // failure; on success data is 1.
                bool flag = OpenDriverCash2(27, 112, 0, 128, 128, _printerName);
                if (!flag) { throw new Exception("OpenDriverCash2返回false"); }
                r.success = true;
                r.data = 1;
            }
            catch (Exception e)
            {
                r.success = false;
                r.msg = "打开钱箱失败：" + e.Message;
            }
            return CommFun.GetInstance().SerializeResult(r);
        }
        #endregion
    }
}

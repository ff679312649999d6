/*
 * Drives a customer-facing price display over a serial port for page JavaScript. init only stores
 * port settings. displayData opens the port if needed, clears the screen, selects a window from
 * CDispiayType, writes the amount and closes the port again, so the port is free between calls.
 */
using CefProject49.Common;
using CefProject49.Entity;
using System;
using System.IO.Ports;
namespace CefProject49.Hardware
{
    public class CustomerDisplay
    {
        private SerialPort serialPort = new SerialPort();

        /// <summary>
        /// 初始化
        /// </summary>
        public void init(String _spPortName, String _spBaudRate, String _spStopBits, int _spDataBits)
        {
            serialPort.PortName = _spPortName;
            serialPort.BaudRate = Convert.ToInt32(_spBaudRate);
            // Accepts enum names such as "One" or numeric strings such as "1"; anything else
            // throws ArgumentException to the caller, because init has no catch.
            serialPort.StopBits = (StopBits)Enum.Parse(typeof(StopBits), _spStopBits);
            serialPort.DataBits = _spDataBits;
        }

        /// <summary>
        /// 获取已经连接的串口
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
            return CommFun.GetInstance().SerializeResult(r);
        }
        /// <summary>
        /// 是否已经已开串口
        /// </summary>
        public bool IsOpen()
        {
            return serialPort.IsOpen;
        }
        /// <summary>
        /// 开启串口
        /// </summary>
        public void Open()
        {
            serialPort.Open();
        }
        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            serialPort.Close();
        }
        /// <summary>
        /// 展示数据
        /// </summary>
        /// <param name="dispiayType">显示窗口类型</param>
        /// <param name="price">价格</param>
        public void displayData(string dispiayType, object price)
        {
            try
            {
                CDispiayType cdispiayType;
                // An unknown type name falls back to Clear instead of failing.
                switch (dispiayType)
                {
                    case "Clear":
                        cdispiayType = CDispiayType.Clear;
                        break;
                    case "Price":
                        cdispiayType = CDispiayType.Price;
                        break;
                    case "Total":
                        cdispiayType = CDispiayType.Total;
                        break;
                    case "Recive":
                        cdispiayType = CDispiayType.Recive;
                        break;
                    case "Change":
                        cdispiayType = CDispiayType.Change;
                        break;
                    default:
                        cdispiayType = CDispiayType.Clear;
                        break;
                }

                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }

                serialPort.BaseStream.Flush();
                // A form feed is sent first, then ESC, "s" and the enum number. \x001B uses four
                // hex digits, so the "s" is not read as part of the escape; Total sends ESC s 2.
                serialPort.Write("\f");
                //选择显示在窗口
                string dispiayTypeStr = "\x001Bs" + Convert.ToInt32(cdispiayType);
                serialPort.Write(dispiayTypeStr);

                //发送主题字符串
                string priceStr = string.Format("{0:F}", Convert.ToDecimal(price));
                if (!string.IsNullOrEmpty(priceStr))
                {
                    serialPort.Write("\x001BQA" + priceStr + "\r");
                }

                //关闭串口
                serialPort.Close();
            }
            catch (Exception ex)
            {
                // The port is closed on failure too, and the error is logged rather than thrown,
                // so the page call always returns normally.
                serialPort.Close();
                CefProject49.Common.CommFun.GetInstance().ErrorLog("错误方法displayData:" + ex);
            }
        }

    }
}

/*
 * Shared helpers reached through one static instance: they wrap WebResult replies as JSON for the
 * browser bridge, read and write appSettings in the executable's config file, serialise XML to and
 * from files or strings, and append error text to ErrorLog.log in the application base directory.
 * Hardware classes fill a WebResult, pass it to SerializeResult and return the string to
 * JavaScript, and their failures go to ErrorLog. No state is kept between calls, so they can come
 * in any order.
 */
using CefProject49.Entity;
using System;
using System.Configuration;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace CefProject49.Common
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public class CommFun
    {
        /// <summary>
        /// Created when the type is first used, so GetInstance always finds it set and every caller
        /// shares this one object.
        /// </summary>
        private static CommFun _instance = new CommFun();

        public static CommFun GetInstance()
        {

            if (_instance == null)
            {
                _instance = new CommFun();
            }
            return _instance;
        }

        /// <summary>
        /// 将对象转换为Json字符串(将对象转换为一个经过序列化的JSON字符串。)
        /// </summary>
        public string SerializeResult(WebResult<Object> result)
        {
            String str = null;
            // If serialisation throws, str stays null and null is returned instead of an
            // exception.
            try
            {
                // Fills gaps in the caller's own object before serialising: a null data becomes 1
                // and null or empty msg and code become "". For example, {success=true, data=null}
                // is sent with data 1.
                if (result.data == null) { result.data = 1; }

                if (String.IsNullOrEmpty(result.msg)) { result.msg = "";}
                if (String.IsNullOrEmpty(result.code)) { result.code = ""; }
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                str = jsSerializer.Serialize(result);
            }
            catch
            {
            }
            return str;
        }


        /// <summary>
        /// Json转单个对象
        /// </summary>
        /// <param name="json">Json字符串</param>
        /// <returns>单实体类对象</returns>
        private WebResult<T> ToWebResult<T>(String json)
        {
            WebResult<T> tempResult = new WebResult<T>();
            try
            {
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                // Raises the default length limit so that large replies can be parsed.
                jsSerializer.MaxJsonLength = Int32.MaxValue;
                tempResult = jsSerializer.Deserialize<WebResult<T>>(json);
            }
            catch (Exception err)
            {
                // On a parse error tempResult is still the freshly created object, so the caller
                // gets success false with the exception message in msg.
                tempResult.success = false; tempResult.msg = "Json解析失败，" + err.Message; 
            }
            return tempResult;
        }


        /// <summary>
        /// 配置文件-写入
        /// </summary>
        /// <param name="key">name值</param>
        /// <param name="value">value值;</param>
        public void SetConfig(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // An existing key is overwritten in place and a new key is added, so each key appears
            // only once.
            if (config.AppSettings.Settings[key] != null)
            {
                config.AppSettings.Settings[key].Value = value;
            }
            else
            {
                config.AppSettings.Settings.Add(key, value);
            }
            config.Save(ConfigurationSaveMode.Modified);
            // Without this refresh, ConfigurationManager.AppSettings would keep returning the
            // value cached before the save.
            ConfigurationManager.RefreshSection("appSettings");
        }
        /// <summary>
        /// 配置文件- 读取
        /// </summary>
        /// <param name="key">name值</param>
        public string GetConfig(String key)
        {
            string rValue = string.Empty;
            // The file is reopened on every call, so values written by SetConfig are seen at once;
            // a missing key gives an empty string rather than null.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (config.AppSettings.Settings[key] != null)
            {
                rValue = config.AppSettings.Settings[key].Value;
            }
            return rValue;
        }

        #region Xml序列化和反序列化

        /// <summary>
        ///  Xml序列化
        /// </summary>
        public void XmlSerializeToFile(Object o, String path, Encoding encoding)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");
            if (o == null)
                throw new ArgumentNullException("o");
            if (encoding == null)
                throw new ArgumentNullException("encoding");
            // FileMode.Create truncates an existing file, so the file holds only this object.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(o.GetType());

                // Output is indented with four spaces and uses CRLF line ends; the given encoding
                // decides both the bytes written and the encoding named in the XML declaration.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.NewLineChars = "\r\n";
                settings.Encoding = encoding;
                settings.IndentChars = "    ";

                using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
                {
                    xmlSerializer.Serialize(xmlWriter, o);
                    xmlWriter.Close();
                }
            }
        }
        /// <summary>
        ///  Xml反序列化
        /// </summary>
        public T XmlDeserializeFromFile<T>(string path, Encoding encoding)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");
            if (encoding == null)
                throw new ArgumentNullException("encoding");
            // A missing file is not an error: default(T), which is null for reference types, is
            // returned.
            if (File.Exists(path))
            {
                string xml = File.ReadAllText(path, encoding);
                return XmlDeserialize<T>(xml, encoding);
            }
            else
                return default(T);
        }
        /// <summary>
        ///  Xml反序列化
        /// </summary>
        public T XmlDeserialize<T>(string s, Encoding encoding)
        {
            // An empty string is treated like null and throws ArgumentNullException.
            if (string.IsNullOrEmpty(s))
                throw new ArgumentNullException("s");
            if (encoding == null)
                throw new ArgumentNullException("encoding");

            XmlSerializer mySerializer = new XmlSerializer(typeof(T));
            // The string is turned back into bytes with the same encoding and read through a
            // StreamReader, so XmlSerializer reads from a stream.
            using (MemoryStream ms = new MemoryStream(encoding.GetBytes(s)))
            {
                using (StreamReader sr = new StreamReader(ms, encoding))
                {
                    return (T)mySerializer.Deserialize(sr);
                }
            }
        }



        #endregion

        public void ErrorLog(Exception ex)
        {
            var fi = AppDomain.CurrentDomain.BaseDirectory + "ErrorLog.log";
            String msg = "\r\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
            // Walks the InnerException chain and joins every message with no separator; an outer
            // "A" wrapping "B" logs "AB" under the timestamp line.
            while (ex != null)
            {
                msg += ex.Message;
                ex = ex.InnerException;
            }

            File.AppendAllText(fi, msg);
        }

        public void ErrorLog(String ex)
        {
            var fi = AppDomain.CurrentDomain.BaseDirectory + "ErrorLog.log";
            // Uses the same file and timestamp header as the Exception overload, followed by the
            // text unchanged; each call appends, so the file keeps growing.
            String msg = "\r\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n" + ex;
            File.AppendAllText(fi, msg);
        }
    }
}

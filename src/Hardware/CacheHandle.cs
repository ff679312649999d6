/*
 * Deletes files from a "cache" folder relative to the current working directory, keeping any file
 * whose name lacks "f_".
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Web.Script.Serialization;

namespace CefProject49.Hardware
{
    public class CacheHandle
    {
        /// <summary>
        /// 清楚Cache缓存数据库文件夹
        /// </summary>
        public string ClearCache()
        {
            if (Directory.Exists("cache"))
            {
                foreach (string fileName in Directory.GetFileSystemEntries("cache"))
                {
                    // Subdirectories are skipped and only top-level files are checked. The
                    // read-only flag is cleared on every file, even those kept, so File.Delete
                    // does not refuse read-only files.
                    if (File.Exists(fileName))
                    {
                        FileInfo file = new FileInfo(fileName);
                        if (file.IsReadOnly) { file.IsReadOnly =false; }
                        if(file.Name.Contains("f_"))
                        {
                            File.Delete(fileName);
                        }                      
                    }
                }
            }
            return "";
        }
    }
}

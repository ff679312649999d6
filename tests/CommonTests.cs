/*
 * xUnit tests for the CommFun singleton and CacheHandle: result serialization with defaults,
 * config lookup, an XML file round trip, error logging and cache clearing. Several tests touch
 * real paths, such as ErrorLog.log in the base directory and a relative "cache" folder, so they
 * depend on the assembly-wide serial test run set in ShellTests.
 */
using System;
using System.IO;
using System.Text;
using CefProject49.Common;
using CefProject49.Entity;
using CefProject49.Hardware;
using Xunit;

namespace CefProject49.Tests
{
    public class CommonTests
    {
        public class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void SerializeResult_FillsDefaults()
        {
            string json = CommFun.GetInstance().SerializeResult(new WebResult<object> { success = true });
            // A bare success result comes back with code and msg as empty strings and data as 1,
            // even though those fields were never set.
            Assert.Equal("{\"success\":true,\"code\":\"\",\"msg\":\"\",\"data\":1}", json);
        }

        [Fact]
        public void GetConfig_MissingKey_IsEmpty()
        {
            Assert.Equal("", CommFun.GetInstance().GetConfig("NoSuchKey"));
        }

        [Fact]
        public void Xml_RoundTripsThroughFile_AndMissingFileGivesDefault()
        {
            string path = Path.GetTempFileName();
            CommFun.GetInstance().XmlSerializeToFile(new Item { Name = "苹果", Count = 3 }, path, Encoding.UTF8);
            Item item = CommFun.GetInstance().XmlDeserializeFromFile<Item>(path, Encoding.UTF8);
            Assert.Equal("苹果", item.Name);
            Assert.Equal(3, item.Count);
            File.Delete(path);
            // Once the file is deleted, deserializing returns null rather than throwing.
            Assert.Null(CommFun.GetInstance().XmlDeserializeFromFile<Item>(path, Encoding.UTF8));
        }

        [Fact]
        public void ErrorLog_WritesExceptionChain()
        {
            string log = AppDomain.CurrentDomain.BaseDirectory + "ErrorLog.log";
            File.Delete(log);
            CommFun.GetInstance().ErrorLog(new Exception("外层", new Exception("内层")));
            // The outer message is followed directly by the inner one, so the log includes the
            // InnerException chain.
            Assert.Contains("外层内层", File.ReadAllText(log));
        }

        [Fact]
        public void ClearCache_DeletesOnlyFFiles_ReadOnlyToo()
        {
            // The relative "cache" path resolves against the working directory, the same way
            // Program's CachePath does.
            Directory.CreateDirectory("cache");
            File.WriteAllText("cache/f_000001", "x");
            File.WriteAllText("cache/data_0", "x");
            // Marking the file read-only checks that f_ files are deleted even when protected,
            // while data_0 shows other names are kept.
            new FileInfo("cache/f_000001").IsReadOnly = true;
            new CacheHandle().ClearCache();
            Assert.False(File.Exists("cache/f_000001"));
            Assert.True(File.Exists("cache/data_0"));
            Directory.Delete("cache", true);
        }
    }
}

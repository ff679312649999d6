/*
 * The result object handed back to the web page: a success flag, a code, a message and a typed
 * payload.
 */
namespace CefProject49.Entity
{
    /// <summary>
    /// 返回给网页的结果
    /// </summary>
    public class WebResult<T>
    {
        public bool success { get; set; }
        public string code { get; set; }
        public string msg { get; set; }
        public T data { get; set; }
    }
}

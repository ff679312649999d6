/*
 * Declares a class whose single method has an empty body.
 */
namespace CefProject49.Common
{
    public class WebApi
    {
        public void GetNewsVersion()
        {
            
        }
    }
}

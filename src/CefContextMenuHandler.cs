/*
 * Keeps the browser from showing its right-click menu: OnBeforeContextMenu clears every item from
 * the menu model.
 */
using CefSharp;

namespace CefProject49
{
    /// <summary>
    /// 屏蔽浏览器右键菜单
    /// </summary>
    public class CefContextMenuHandler : IContextMenuHandler
    {
        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            model.Clear();
        }
    }
}

/*
 * Names the customer display windows; the number of each value is sent to the device as a digit.
 */
namespace CefProject49.Entity
{
    public enum CDispiayType
    {
        //清除LED显示
        Clear = 0,//清除
        //显示单价
        Price = 1,
        //结账时显示本次销售金额
        Total = 2,
        //收钱
        Recive = 3,
        //找零
        Change = 4
    }
}

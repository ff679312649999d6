/* 替身（stand-in）：大华电子秤厂商 SDK DhScalePluNet.dll 的简易替代，不连接电子秤。
 * 电子秤是设备，这里只回答“已发送”。 */
int dhSendPluDefault(void)
{
    return 0;
}

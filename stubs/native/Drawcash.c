/* 替身（stand-in）：钱箱驱动 Drawcash.dll 的简易替代。
 * printerName 当作设备或文件路径，把五个指令码作为字节追加写入；写入成功返回 1，打不开返回 0。 */
#include <stdio.h>

int OpenDriverCash2(int code1, int code2, int code3, int code4, int code5, const char *printerName)
{
    unsigned char codes[5] = { code1, code2, code3, code4, code5 };
    FILE *f = fopen(printerName, "ab");
    if (f == NULL) {
        return 0;
    }
    size_t n = fwrite(codes, 1, sizeof codes, f);
    return fclose(f) == 0 && n == sizeof codes;
}

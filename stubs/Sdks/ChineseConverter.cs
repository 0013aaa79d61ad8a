// Stand-in for the Microsoft.International traditional/simplified Chinese converter, which no
// registry serves here: it hands on to Visual Basic's StrConv (Windows, the program's platform).
using Microsoft.VisualBasic;

namespace Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter
{
    public enum ChineseConversionDirection
    {
        SimplifiedToTraditional,
        TraditionalToSimplified
    }

    public static class ChineseConverter
    {
        public static string Convert(string text, ChineseConversionDirection direction)
        {
            return Strings.StrConv(text, direction == ChineseConversionDirection.TraditionalToSimplified ? VbStrConv.SimplifiedChinese : VbStrConv.TraditionalChinese, 0x0804);
        }
    }
}

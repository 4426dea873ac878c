namespace BrireVex
{
    /// <summary>
    /// 動作按鍵得資料
    /// </summary>
    public class SymbolData
    {
        /// <summary>
        /// Two chars total 10 chars
        /// </summary>
        public static string FullShapeSymbol = "，、。？；：！“（）＄＠＆／－’\n＋－＊﹨＜＞＝％｛｝\n［］「」＃～÷¥￦£\n€₤¢℃℉αβθλω\n";
        /// <summary>
        /// Two chars total 10 chars
        /// </summary>
        public static string HalfShapeSymbol = ",'.?;:!\"()$@&/-'\n+-*﹨<>=%{}\n[]「」#~÷¥￦£\n";

        /// <summary>
        /// Converts a symbol character to its full-width equivalent.
        /// Returns the original character unchanged if it has no full-shape counterpart.
        /// </summary>
        public static char ToFullShape(char symbol)
        {
            // Both tables are matched by position, so the character at index i in one string pairs
            // with index i in the other; the newline separators also pair with each other.
            for (int i = 0; i < HalfShapeSymbol.Length; i++)
            {
                if (HalfShapeSymbol[i] == symbol)
                    return FullShapeSymbol[i];
            }
            return symbol;
        }

        /// <summary>
        /// Converts a symbol character to its half-width (ASCII) equivalent.
        /// Returns the original character unchanged if it has no half-shape counterpart.
        /// </summary>
        public static char ToHalfShape(char symbol)
        {
            // The full-width table is longer than the half-width one, so the loop stops at the
            // shorter length and the extra full-width symbols come back unchanged.
            for (int i = 0; i < FullShapeSymbol.Length && i < HalfShapeSymbol.Length; i++)
            {
                if (FullShapeSymbol[i] == symbol)
                    return HalfShapeSymbol[i];
            }
            return symbol;
        }
    }
}

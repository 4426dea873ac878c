namespace SolteRen
{
    /// <summary>
    /// The text layouts, in the order ChangeKeyBoard cycles through them. The numbers are stored as
    /// KBInputLang in the keyboard's ini file, and the cycle needs them to run 0..count-1.
    /// </summary>
    public enum keyboardModel
    {
        PP_KB_MODEL_ZHUYUN = 0,
        PP_KB_MODEL_HANYU = 1,
        PP_KB_MODEL_ENGLISH = 2
    }
}

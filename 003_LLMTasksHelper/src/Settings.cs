/*
 * Declares the public types shared by callers and SSEHelper: the task list with its path names,
 * the Log and Report callback signatures, and the option enums carried in request bodies. Each
 * task method returns a RequestStatus at once, while ReportStatus values arrive later through
 * Report.
 */
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace LLMTasksHelper
{
    public enum AiSite { VoiceWriter, PPJr, ePaper };
    /// <summary>
    /// SSEHelper builds the request path from the EnumMember value, not from the member name.
    /// Renaming a member leaves its URL unchanged, but editing Value changes it.
    /// </summary>
    public enum TaskType
    {
        [EnumMember(Value = "test")]
        Test = 0,
        [EnumMember(Value = "proofread-article")]
        Proofread = 1,
        [EnumMember(Value = "rewrite-article")]
        Rewrite = 2,
        [EnumMember(Value = "summarize-article")]
        Summarize = 3,
        [EnumMember(Value = "create-email")]
        Email = 4,
        [EnumMember(Value = "publish-article")]
        Publish = 5,
        [EnumMember(Value = "ask-question")]
        Question = 6,
        [EnumMember(Value = "translate")]
        Translate = 7,
    }
    public delegate void Log(string message);
    /// <summary>
    /// Called with Reporting once per streamed chunk, then with Finished, Failed or Rejected.
    /// Finished carries an empty string.
    /// </summary>
    public delegate void Report(ReportStatus status, string message);
    /// <summary>
    /// Sent to the server as the member name, such as zh_tw, and also picks the language of the
    /// error text.
    /// </summary>
    public enum Lang
    {
        en, // English
        zh_tw, // Traditional Chinese
        zh_cn, // Simplified Chinese
        zh_hk, // Hong Kong Chinese
        ja, // Japanese
        fr, // French
        de, // German
        it, // Italian
        es, // Spanish
        ko, // Korean
    };
    public enum RequestStatus
    {
        Success = 0,
        Error_Empty_Input,
        Error_Illigel_App_Info,
    }
    public enum ReportStatus
    {
        Reporting = 0,
        Finished,
        Failed,
        Rejected,
    }
    public enum SummaryType
    {
        Summary = 0,
        KeyPoint,
        Table,
        List,
    }
    public enum RewriteStyle
    {
        General = 0,
        Formal,
        Funny,
        Friendly,
        Neutral,
        Critical,
    }
    public enum RewriteAudience
    {
        General = 0,
        Children,
        Professional
    }
    public enum EmailStyle
    {
        Formal = 0,
        Funny,
        Helpful,
        Neutral,
        Polite,
        Critical,
    }
    public enum ArticleStyle
    {
        Creative = 0,
        Persuasive,
        Explanatory,
        Narrative,
        Classical
    }
    public enum ReplyDifficulty
    {
        Kids = 0,
        Easy,
        Intermediate,
        Advanced,
        Expert
    }
    public enum TranslateLanguage
    {
        en,
        es,
        fr,
        de,
        it,
        pt,
        nl,
        el,
        ru,
        bg,
        uk,
        ro,
        pl,
        cs,
        hu,
        sv,
        da,
        no,
        fi,
        zh_tw,
        zh_cn,
        zh_hk,
        ja,
        ko,
        th,
        vi,
        id,
        ms,
        fil,
        ar,
        tr,
        he,
    }
}

/*
 * Holds the library's shared support code: the app identity used for tokens, localized error text
 * keyed by numeric codes, a queued log sink, JSON request bodies and a connectivity probe.
 * TokenHelper passes the static Info and an expiry one hour ahead to JwtUtil.GenerateJWT.
 * SSEHelper treats a null token as unusable app info. Error messages are picked by the static
 * StringBuilder.lang and tagged with their numeric code. Tracer forwards lines only after Init has
 * supplied a Log delegate and created its worker, so Init must run before any output is expected.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
namespace LLMTasksHelper
{
    /// <summary>
    /// Identity handed to token generation through TokenHelper.Info. Each property starts with a
    /// fixed default, so a new instance can be used without setting anything.
    /// </summary>
    public class AppInfo
    {
        public string USER_ID { get; set; } = "9900000001";
        public string PRODUCT_NAME { get; set; } = "voice-writer";
        public string PLATFORM { get; set; } = "WINDOWS";
        public string PRODUCT_VERSION { get; set; } = "1.0.0";
    }
    /// <summary>
    /// Inside the LLMTasksHelper namespace this name hides System.Text.StringBuilder, so any code
    /// here that needs the framework type must qualify it in full. Its only job is to turn an
    /// InternalString code into user-facing text in the current language.
    /// </summary>
    internal class StringBuilder
    {
        /// <summary>
        /// The small values are local conditions and the 4xx/5xx values equal their HTTP codes.
        /// This lets SSEHelper cast a server status straight to this enum once Enum.IsDefined
        /// confirms it is a member. Adding a member with a new number therefore also changes which
        /// server statuses get a localized message.
        /// </summary>
        internal enum InternalString
        {
            SERVER_SERVICE_UNAVAILABLE = 0,
            SERVER_USAGE_LIMIT_EXCEEDED = 1,
            NETWORK_UNAVAILABLE = 2,
            READTIMEOUT = 3,
            DIRTY_WORDS = 4,
            UNKNOWN = 5,
            HTTP_400 = 400,
            HTTP_401 = 401,
            HTTP_403 = 403,
            HTTP_404 = 404,
            HTTP_500 = 500,

        }

        /// <summary>
        /// Selects the message language for every caller at once, because it is static. Until
        /// something assigns it, it holds Lang.en, the enum's zero value.
        /// </summary>
        public static Lang lang;
        /// <summary>
        /// Appends the numeric code in brackets so a user can quote it. For example, HTTP_404 with
        /// lang en gives "404 Not Found: The requested page could not be found. (404)". READTIMEOUT
        /// gives the shared maintenance text followed by " (3)".
        /// </summary>
        public static string GetInternalString(InternalString internalString)
        {
            return Get(internalString) + " (" + ((int)internalString).ToString() + ")";
        }
        /// <summary>
        /// A two-level switch: the outer one picks the message and the inner one picks the
        /// language. SERVER_SERVICE_UNAVAILABLE, READTIMEOUT and UNKNOWN fall through to one shared
        /// text. Every declared Lang member has a case in each inner switch, and fr, de, it and es
        /// all receive the English wording.
        /// </summary>
        private static string Get(InternalString internalString)
        {
            switch (internalString)
            {
                case InternalString.SERVER_SERVICE_UNAVAILABLE:
                case InternalString.READTIMEOUT:
                case InternalString.UNKNOWN:
                    switch (lang)
                    {
                        case Lang.zh_tw:
                        case Lang.zh_hk:
                            return "由於系統維護或流量過大，暫時無法為您服務，請稍後再試。如果此問題持續請聯繫蒙恬科技客服。";
                        case Lang.zh_cn:
                            return "由于系统维护或流量过大，暂时无法为您服务，请稍后再试。如果此问题持续请联系蒙恬科技客服。";
                        case Lang.ja:
                            return "システムメンテナンスまたはトラフィックの集中により、一時的にご利用いただけません。しばらくしてからもう一度お試しください。問題が解決しない場合は、SollaNo Technologyカスタマーサービスにお問い合わせください。";
                        case Lang.ko:
                            return "시스템 점검이나 트래픽 폭주로 인해 일시적으로 서비스를 제공할 수 없습니다. 나중에 다시 시도 해주십시오. 문제가 지속되면 SollaNo Technology 고객 서비스에 문의하십시오.";
                        case Lang.en:
                        case Lang.fr:
                        case Lang.de:
                        case Lang.it:
                        case Lang.es:
                            return "Due to system maintenance or heavy traffic, we are temporarily unable to serve you. Please try again later. If this problem persists, please contact SollaNo Technology customer service.";
                    }
                    // The breaks are reached only when lang holds a number that is not a declared
                    // Lang member. Control then ends at the empty-string return below.
                    break;
                case InternalString.SERVER_USAGE_LIMIT_EXCEEDED:
                    switch (lang)
                    {
                        case Lang.zh_tw:
                        case Lang.zh_hk:
                            return "您的AI功能免費使用額度已到達上限。如要繼續使用，請聯繫蒙恬科技客服。";
                        case Lang.zh_cn:
                            return "您的AI功能免费使用额度已到达上限。如要继续使用，请联系蒙恬科技客服。";
                        case Lang.ja:
                            return "AI機能の無料使用が上限に達しました。引き続きご利用になりたい場合は、SollaNo Technologyカスタマーサービスにお問い合わせください。";
                        case Lang.ko:
                            return "AI 기능의 무료 사용이 한도에 도달했습니다. 계속 사용하려면 SollaNo Technology 고객 서비스에 문의하세요.";
                        case Lang.en:
                        case Lang.fr:
                        case Lang.de:
                        case Lang.it:
                        case Lang.es:
                            return "Your free usage of AI functions has reached the upper limit. If you want to continue using it, please contact SollaNo Technology customer service.";
                    }
                    break;
                case InternalString.NETWORK_UNAVAILABLE:
                    switch (lang)
                    {
                        case Lang.zh_tw:
                        case Lang.zh_hk:
                            return "網路連線不穩定或斷線。請檢查您的網際網路連線。";
                        case Lang.zh_cn:
                            return "网络连接不稳定或断线。请检查您的网际网络连接。";
                        case Lang.ja:
                            return "ネットワーク接続が不安定または切断されています。インターネット接続を確認してください。";
                        case Lang.ko:
                            return "네트워크 연결이 불안정하거나 연결이 끊어졌습니다. 인터넷 연결을 확인하세요.";
                        case Lang.en:
                        case Lang.fr:
                        case Lang.de:
                        case Lang.it:
                        case Lang.es:
                            return "The network connection is unstable or disconnected. Please check your internet connection.";
                    }
                    break;
                case InternalString.DIRTY_WORDS:
                    switch (lang)
                    {
                        case Lang.zh_tw:
                        case Lang.zh_hk:
                            return "因內容涉及爭議性話題，AI系統暫停回應。請調整內容後再試。";
                        case Lang.zh_cn:
                            return "因内容涉及争议性话题，AI系统暂停响应。请调整内容后再试。";
                        case Lang.ja:
                            return "主題が物議を醸す性質のため、AI は応答を一時停止しています。入力内容を修正して、もう一度お試しください。";
                        case Lang.ko:
                            return "주제의 논란의 여지가 있는 특성으로 인해 AI가 응답을 중단했습니다. 입력 내용을 수정하고 다시 시도해 주세요.";
                        case Lang.en:
                        case Lang.fr:
                        case Lang.de:
                        case Lang.it:
                        case Lang.es:
                            return "Due to the controversial nature of the subject matter, the AI has paused its response. Kindly modify your input and try again.";
                    }
                    break;
                case InternalString.HTTP_400:
                    switch (lang)
                    {
                        case Lang.zh_tw:
                        case Lang.zh_hk:
                            return "400 Bad Request: 伺服器無法理解請求格式。";
                        case Lang.zh_cn:
                            return "400 Bad Request: 服务器无法理解请求格式。";
                        case Lang.ja:
                            return "400 Bad Request: サーバーがリクエスト形式を理解できません。";
                        case Lang.ko:
                            return "400 Bad Request:: 서버가 요청 형식을 이해할 수 없습니다.";
                        case Lang.en:
                        case Lang.fr:
                        case Lang.de:
                        case Lang.it:
                        case Lang.es:
                            return "400 Bad Request: The server cannot understand the request format.";
                    }
                    break;
                case InternalString.HTTP_401:
                    switch (lang)
                    {
                        case Lang.zh_tw:
                        case Lang.zh_hk:
                            return "401 Unauthorized: 請求要求身份驗證。";
                        case Lang.zh_cn:
                            return "401 Unauthorized: 请求要求身份验证。";
                        case Lang.ja:
                            return "401 Unauthorized:リクエストには認証が必要です。";
                        case Lang.ko:
                            return "401 Unauthorized: 요청에 인증이 필요합니다.";
                        case Lang.en:
                        case Lang.fr:
                        case Lang.de:
                        case Lang.it:
                        case Lang.es:
                            return "401 Unauthorized: The request requires authentication.";
                    }
                    break;
                case InternalString.HTTP_403:
                    switch (lang)
                    {
                        case Lang.zh_tw:
                        case Lang.zh_hk:
                            return "403 Forbidden: 伺服器拒絕請求。";
                        case Lang.zh_cn:
                            return "403 Forbidden: 服务器拒绝请求。";
                        case Lang.ja:
                            return "403 Forbidden: サーバーがリクエストを拒否しました。";
                        case Lang.ko:
                            return "403 Forbidden: 서버가 요청을 거부했습니다.";
                        case Lang.en:
                        case Lang.fr:
                        case Lang.de:
                        case Lang.it:
                        case Lang.es:
                            return "403 Forbidden: The server refused the request.";
                    }
                    break;
                case InternalString.HTTP_404:
                    switch (lang)
                    {
                        case Lang.zh_tw:
                        case Lang.zh_hk:
                            return "404 Not Found: 找不到所請求的頁面。";
                        case Lang.zh_cn:
                            return "404 Not Found: 找不到所请求的页面。";
                        case Lang.ja:
                            return "404 Not Found: 要求されたページが見つかりませんでした。";
                        case Lang.ko:
                            return "404 Not Found: 요청한 페이지를 찾을 수 없습니다.";
                        case Lang.en:
                        case Lang.fr:
                        case Lang.de:
                        case Lang.it:
                        case Lang.es:
                            return "404 Not Found: The requested page could not be found.";
                    }
                    break;
                case InternalString.HTTP_500:
                    switch (lang)
                    {
                        case Lang.zh_tw:
                        case Lang.zh_hk:
                            return "500 Internal Server Error: 伺服器遇到意外情況。";
                        case Lang.zh_cn:
                            return "500 Internal Server Error: 服务器遇到意外情况。";
                        case Lang.ja:
                            return "500 Internal Server Error: サーバーで予期しない状況が発生しました。";
                        case Lang.ko:
                            return "500 Internal Server Error: 서버에 예상치 못한 상황이 발생했습니다.";
                        case Lang.en:
                        case Lang.fr:
                        case Lang.de:
                        case Lang.it:
                        case Lang.es:
                            return "500 Internal Server Error: The server encountered an unexpected condition.";
                    }
                    break;
            }
            // Reached only for a code or language value outside the declared members. In that case
            // GetInternalString returns just the bracketed number, such as " (7)".
            return string.Empty;
        }
    }
    /// <summary>
    /// Supplies the Bearer token for requests. _token is never assigned in this class, so every
    /// read of Token calls GenerateToken and builds a fresh JWT.
    /// </summary>
    internal class TokenHelper
    {
        private static string _token;
        const string
            exceed_usage_limit_token = "<EXCEED_USAGE_LIMIT_TOKEN>";
        /// <summary>
        /// Must be set before the first request, since GenerateToken passes it as-is to
        /// JwtUtil.GenerateJWT.
        /// </summary>
        public static AppInfo Info { get; set; }
        /// <summary>
        /// True when a token can be produced, meaning GenerateToken did not fail. ManageRequest
        /// returns Error_Illigel_App_Info when this is false. Reading it builds a token and
        /// discards it.
        /// </summary>
        public static bool IsTokenIlligel => Token != null;
        public static string Token => _token ?? GenerateToken();
        /// <summary>
        /// Any exception from token creation is logged and turned into null. A bad Info therefore
        /// shows up as a false IsTokenIlligel, not as an exception at the caller.
        /// </summary>
        private static string GenerateToken()
        {
            try
            {
                AppInfo info = Info;
                // The expiry is one hour after the UTC time at which this call runs, so every
                // request gets its own window.
                return JwtUtil.GenerateJWT(info, DateTime.UtcNow.AddHours(1));
            }
            catch (Exception ex)
            {
                Tracer.WriteLine(ex.Message);
                return null;
            }
        }
    }
    /// <summary>
    /// The log sink shared by the whole library. Each write is handed to a BGWorker, so the Log
    /// delegate is invoked by that worker and not directly inside WriteLine.
    /// </summary>
    internal static class Tracer
    {
        static Log _log;
        private static BGWorker _logWorker = new BGWorker();
        /// <summary>
        /// Stores the delegate and creates the worker. Call it once before logging, because
        /// WriteLine drops every message while _log is still null.
        /// </summary>
        public static void Init(Log log)
        {
            _log = log;
            _logWorker.Create();
        }
        /// <summary>
        /// Disposes the log worker; it is the counterpart of Init and belongs at shutdown.
        /// </summary>
        public static void Uninit()
        {
            _logWorker.Dispose();
        }
        /// <summary>
        /// Each message is queued as its own task with a newline appended. The delegate is read
        /// again when the task runs, not when the message is queued.
        /// </summary>
        public static void WriteLine(string message)
        {
            if (_log != null)
            {
                _logWorker.AssignTask(() =>
                {
                    _log?.Invoke(message + "\n");
                });
            }
        }
    }
    internal class Utils
    {
        /// <summary>
        /// Serializes any object, anonymous ones included, with Newtonsoft.Json and wraps the text
        /// as UTF-8 application/json. The object's property names become the JSON keys, for example
        /// user_input and lang in SSEHelper's bodies.
        /// </summary>
        public static StringContent MakeJsonContent(object data)
        {
            return new StringContent(content: JsonConvert.SerializeObject(data), encoding: Encoding.UTF8, mediaType: "application/json");
        }
        /// <summary>
        /// Creates a COM object from a fixed CLSID and reads its IsConnectedToInternet property
        /// through dynamic late binding. It logs the answer and returns it. The check depends on
        /// Windows COM, and any failure to create the object or bind the property is thrown to the
        /// caller.
        /// </summary>
        public static bool CheckNetworkDeviceReady()
        {
            dynamic Dest = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("{DCB00C01-570F-4A9B-8D69-199FDBA5723B}")));
            bool IsConnected = Dest.IsConnectedToInternet;
            Tracer.WriteLine("IsConnectedToInternet : " + IsConnected.ToString());
            return IsConnected;
        }
    }
}

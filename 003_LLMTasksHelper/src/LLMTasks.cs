/*
 * Public entry point of the library. The constructor resolves the service base URL once and shares
 * it with two helpers. SSEHelper runs the streamed text tasks and reports through the Report
 * callback, and AsyncRequestHelper handles Translate. The constructor also sets static state
 * shared by every instance: the UI language, TokenHelper's AppInfo and the Tracer log. Each task
 * method forwards its arguments and returns the helper's result.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;

namespace LLMTasksHelper
{
    public class LLMTasks : IDisposable
    {
        private SSEHelper sSEHelper;
        private AsyncRequestHelper asyncRequestHelper;

        private Lang UI_Lang
        {
            // This property is backed by the static StringBuilder.lang, so UpdateUILanguage on one
            // instance changes it for all instances.
            get { return StringBuilder.lang; }
            set { StringBuilder.lang = value; }
        }

        private string _real_url = string.Empty;

        /// <summary>
        /// Returns the resolved base URL, including an LLMTASKS_BASE_URL override or the fallback.
        /// </summary>
        public string CheckUrl()
        {
            return _real_url;
        }

        public LLMTasks(AppInfo info, Lang ui_lang, Report report, Log log,
            bool isTest = false, int report_period = 300, AiSite aiSite = AiSite.VoiceWriter)
        {
            // GetAiSiteUrl runs before Tracer.Init below, so its trace lines are written before
            // this instance's log callback is set.
            _real_url = AiSiteSwitch.GetAiSiteUrl(aiSite, isTest);
            sSEHelper = new SSEHelper(_real_url, report, report_period);
            asyncRequestHelper = new AsyncRequestHelper(_real_url);
            UI_Lang = ui_lang;
            TokenHelper.Info = info;
            Tracer.Init(log);
        }

        public void Test(string message)
        {
            sSEHelper.Test(message);
        }

        public void UpdateUILanguage(Lang lang)
        {
            UI_Lang = lang;
        }

        public RequestStatus ProofreadArticle(string user_input, Lang input_lang)
        {
            return sSEHelper.ProofreadArticle(user_input,input_lang);
        }

        public RequestStatus RewriteArticle(string user_input, Lang input_lang, RewriteStyle style, RewriteAudience audience,
            string advice = "")
        {

            // advice moves from last to third place in SSEHelper's argument list.
            return sSEHelper.RewriteArticle(user_input,input_lang,advice, style, audience);
        }

        public RequestStatus SummarizeArticle(String userInput, Lang input_lang, SummaryType type)
        {
            return sSEHelper.SummarizeArticle(userInput,input_lang, type);
        }

        public RequestStatus CreateEmail(string userInput,
            Lang input_lang, 
            string senderName, string receiver, 
            string relationship, EmailStyle style, WordLength wordLength)
        {
            return sSEHelper.CreateEmail(userInput,input_lang,  senderName, receiver, relationship, style, wordLength);
        }

        public RequestStatus PublishArticle(string userInput, Lang input_lang, ArticleStyle type, WordLength wordLength)
        {
            return sSEHelper.PublishArticle(userInput,input_lang, type, wordLength);
        }

        public RequestStatus AskQuestion(string userInput, Lang input_lang, ReplyDifficulty replyDifficulty,
            WordLength wordLength)
        {
            return sSEHelper.AskQuestion(userInput,input_lang, replyDifficulty, wordLength);
        }

        public void StopCurrentWork()
        {
            sSEHelper.StopCurrentWork();
        }
        
        public async Task<AsyncRequestResponse> Translate(string userInput, TranslateLanguage translateLanguage)
        {
            return await asyncRequestHelper.Translate(userInput, translateLanguage);
        }

        /// <summary>
        /// Only sSEHelper is disposed, since asyncRequestHelper holds nothing but a string.
        /// </summary>
        public void Dispose()
        {
            sSEHelper.Dispose();
            Tracer.Uninit();
        }
    }
}

/*
 * Maps an AiSite value and a test flag to the base URL that the request helpers append task paths
 * to, with a machine-wide override and a fixed fallback.
 */
using System;
using System.Collections.Generic;

namespace LLMTasksHelper
{
    internal class AiSiteSwitch
    {
        /// <summary>
        /// When the LLMTASKS_BASE_URL override is set, it wins over both arguments, so site and
        /// isTestSite are ignored.
        /// </summary>
        public static string GetAiSiteUrl(AiSite site, bool isTestSite)
        {
            try
            {
                // LLMTASKS_BASE_URL, when set, replaces the site's URL (e.g. a stand-in of the service
                // on this machine); it must end with a slash like the URLs below.
                var baseUrl = Environment.GetEnvironmentVariable("LLMTASKS_BASE_URL");
                if (!String.IsNullOrEmpty(baseUrl))
                {
                    return baseUrl;
                }

                // An AiSite missing from _dic throws KeyNotFoundException here, and the catch
                // turns that into the fallback URL.
                var se = _dic[site];
                var url = isTestSite ? se.TestUrl : se.Url;
                
                Tracer.WriteLine($"GetAiSiteUrl: {site}");

                return url;
            }
            catch (Exception e)
            {
                Tracer.WriteLine(e.Message);
                // The fallback is the production URL of the VoiceWriter entry, whichever site or
                // test flag was asked for.
                return "https://ai.service.example/voice-writer/api/ai/";
            }
        }

        private struct SiteUrl
        {
            public string TestUrl;
            public string Url;

            /// <summary>
            /// Production URL comes first and test URL second, the reverse of the field order
            /// above.
            /// </summary>
            public SiteUrl(string url, string testUrl)
            {
                this.Url = url;
                this.TestUrl = testUrl;
            }
        }

        private static readonly Dictionary<AiSite, SiteUrl> _dic = new Dictionary<AiSite, SiteUrl>()
        {
            {AiSite.VoiceWriter, new SiteUrl("https://ai.service.example/voice-writer/api/ai/",
                "https://ai-test.service.example/voice-writer/api/ai/")},
            {AiSite.PPJr, new SiteUrl("https://ai.service.example/pp-jr/api/ai/",
                "https://ai-test.service.example/pp-jr/api/ai/")},
            {AiSite.ePaper, new SiteUrl("https://ai.service.example/e-paper/api/ai/",
                "https://ai-test.service.example/e-paper/api/ai/")}
        };
    }
}

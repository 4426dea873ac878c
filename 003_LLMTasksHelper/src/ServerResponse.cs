/*
 * Carries a status, message and object data as AsyncRequestResponse does. It adds two
 * TranslatedMessage sets with one string per language, keyed by lower-case codes such as zh_tw.
 */
using System;

namespace LLMTasksHelper
{
    internal class ServerResponse
    {
        public string message { get; set; }
        public Object data { get; set; }
        public int status { get; set; }
        public TranslatedMessage translatedMessage { get; set; }
        public TranslatedMessage translatedMessageEx { get; set; }
    }

    internal class TranslatedMessage
    {
        public string en { get; set; }
        public string zh_tw { get; set; }
        public string zh_cn { get; set; }
        public string zh_hk { get; set; }
        public string ja { get; set; }
        public string fr { get; set; }
        public string de { get; set; }
        public string it { get; set; }
        public string es { get; set; }
        public string ko { get; set; }
    }
}

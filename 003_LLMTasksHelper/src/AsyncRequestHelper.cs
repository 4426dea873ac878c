/*
 * Sends one-shot JSON POST requests to the AI service and reports each outcome as an
 * AsyncRequestResponse. Translate checks the input and builds the body, then ManageRequest checks
 * the token state, posts to the base URI plus the task's path segment with a bearer token, and
 * parses the reply body. Failures appear only in status and message: 404 for an empty body and 500
 * for the other failures.
 */
using System;
using System.Threading.Tasks;

namespace LLMTasksHelper
{
    /// <summary>
    /// The lower-case property names are the keys read from the JSON reply. data is object-typed,
    /// so Newtonsoft fills it with whatever JSON value arrives, such as a JObject for an object.
    /// </summary>
    public class AsyncRequestResponse
    {
        public int status { get; set; }
        public string message { get; set; }
        public Object data { get; set; }
    }

    internal class AsyncRequestHelper
    {
        private readonly string _baseUri;

        public AsyncRequestHelper(string baseUri)
        {
            _baseUri = baseUri;
        }

        public async Task<AsyncRequestResponse> Translate(string userInput, TranslateLanguage targetLanguage)
        {
            Tracer.WriteLine($"Translate {userInput} {targetLanguage}");
            if (String.IsNullOrEmpty(userInput))
            {
                return new AsyncRequestResponse()
                {
                    status = 500,
                    message = "Empty input."
                };
            }

            var content = Utils.MakeJsonContent(new
            {
                input = userInput,
                targetLanguageCode = targetLanguage
            });

            return await ManageRequest(TaskType.Translate, content);
        }

        private async Task<AsyncRequestResponse> ManageRequest(TaskType task,
            System.Net.Http.StringContent content)
        {
            Tracer.WriteLine("ManageRequest enter");
            // When TokenHelper.IsTokenIlligel is false, no request is sent, and TokenHelper.Token
            // is read for the header only after this check.
            if (!TokenHelper.IsTokenIlligel)
            {
                return new AsyncRequestResponse()
                {
                    status = 500,
                    message = "Generate token failed."
                };
            }

            try
            {
                Tracer.WriteLine("HttpRequest enter");
                // The URL is the base URI, which ends with a slash, followed by the task's
                // EnumMember value, or its member name when it has none.
                using (var req = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post,
                           _baseUri + task.GetEnumMemberValue()))
                {
                    req.Content = content;
                    req.Headers.Accept.Clear();
                    req.Headers.Accept.Add(
                        new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    req.Headers.Authorization =
                        new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TokenHelper.Token);

                    using (var client = new System.Net.Http.HttpClient())
                    using (var response = await client.SendAsync(req))
                    {
                        // The HTTP status code is not read, so any non-empty body, including an
                        // error page, goes to the JSON parser. A parse failure lands in the catch
                        // as status 500.
                        var res =
                            await response.Content.ReadAsStringAsync();
                        if (!String.IsNullOrEmpty(res))
                        {
                            Tracer.WriteLine("Try to parse a json string: " + res);
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<AsyncRequestResponse>(res);
                        }

                        Tracer.WriteLine("ReadAsStringAsync get empty result.");
                        return new AsyncRequestResponse()
                        {
                            status = 404,
                            message = "No data from request."
                        };
                    }
                }
            }
            catch (Exception e)
            {
                Tracer.WriteLine(e.Message);
                return new AsyncRequestResponse()
                {
                    status = 500,
                    message = e.Message
                };
            }
        }
    }
}

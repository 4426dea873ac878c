/*
 * Runs LLM text tasks against a streaming HTTP endpoint and delivers results through a Report
 * callback, not through return values. Each public task method rejects empty input with
 * Error_Empty_Input, packs its arguments into a JSON body and calls ManageRequest. ManageRequest
 * checks that a token can be made, stops any running request, queues the new request on _jobWorker
 * and returns Success at once. The queued job POSTs to the base URI plus the task's path and reads
 * server-sent-event lines. It turns each line into a Reporting, Finished, Failed or Rejected
 * report for _reportWorker. g_cancellationTokenSource is the shared link between the running job
 * and StopCurrentWork.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace LLMTasksHelper
{
    internal class SSEHelper : IDisposable
    {
        /// <summary>
        /// The shape of each JSON payload after the "data: " prefix. message carries the text chunk
        /// when status is 200, and detail carries the reason shown for status 400.
        /// </summary>
        private class ReturnData
        {
            public string message { get; set; }
            public string detail { get; set; }
            public int status { get; set; }
        }

        private BGWorker _jobWorker = new BGWorker();
        private BGReporter _reportWorker;
        /// <summary>
        /// Cancellation source of the request that is currently streaming. The queued job sets it,
        /// StopCurrentWork cancels and clears it, and the IOException handler cancels it.
        /// </summary>
        private CancellationTokenSource g_cancellationTokenSource;

        private readonly string _baseUri;
        private readonly Report _report;

        /// <summary>
        /// Only a line exactly equal to this marks normal completion. A variant such as "data:{}"
        /// without the space does not start with data_prefix_symbol either, so it would only be
        /// logged as not accepted.
        /// </summary>
        private const string end_symbol = "data: {}";
        private const string data_prefix_symbol = "data: ";

        /// <summary>
        /// Creates both workers here, so the instance can take requests as soon as it is
        /// constructed. report and report_period go to the BGReporter that delivers every report.
        /// </summary>
        public SSEHelper(string baseUri, Report report, int report_period)
        {
            _baseUri = baseUri;
            _report = report;
            _jobWorker.Create();
            _reportWorker = new BGReporter(report_period, report);
            _reportWorker.Create();
        }
        /// <summary>
        /// Cancels the running request, if any, and clears the field, so a later IOException
        /// handler finds nothing to cancel and stays silent. It then calls Sleep on the reporter.
        /// Exceptions are logged, not thrown, so ManageRequest and Dispose carry on after it.
        /// </summary>
        public void StopCurrentWork()
        {
            Tracer.WriteLine("StopCurrentWork enter");
            try
            {
                g_cancellationTokenSource?.Cancel();
                g_cancellationTokenSource = null;
                _reportWorker.Sleep();
            }
            catch (Exception ex)
            {
                Tracer.WriteLine(ex.Message);
            }
            Tracer.WriteLine("StopCurrentWork leave");
        }
        /// <summary>
        /// Sends only user_input, with no language field.
        /// </summary>
        public RequestStatus Test(string inputText)
        {
            Tracer.WriteLine("Test " + inputText);
            if (string.IsNullOrEmpty(inputText))
                return RequestStatus.Error_Empty_Input;
            return ManageRequest(TaskType.Test, Utils.MakeJsonContent(new
            {
                user_input = inputText,
            }));
        }
        public RequestStatus ProofreadArticle(string userInput, Lang lang)
        {
            Tracer.WriteLine($"ProofreadArticle {userInput} {lang}");
            if (string.IsNullOrEmpty(userInput))
                return RequestStatus.Error_Empty_Input;

            return ManageRequest(TaskType.Proofread, Utils.MakeJsonContent(new
            {
                user_input = userInput,
                lang = lang.ToString()
            }));
        }
        /// <summary>
        /// Only userInput is checked, so advice is sent even when it is null or empty. lang goes
        /// out as its member name through ToString, while style and audience are passed as enum
        /// values and left to the serializer.
        /// </summary>
        public RequestStatus RewriteArticle(string userInput, Lang lang, string advice, RewriteStyle style, RewriteAudience audience)
        {
            Tracer.WriteLine($"RewriteArticle {userInput} {lang} {advice} {style} {audience}");
            if (string.IsNullOrEmpty(userInput))
                return RequestStatus.Error_Empty_Input;

            return ManageRequest(TaskType.Rewrite, Utils.MakeJsonContent(new
            {
                user_input = userInput,
                lang = lang.ToString(),
                advice = advice,
                style = style,
                audience = audience,
            }));
        }
        public RequestStatus SummarizeArticle(string userInput, Lang lang, SummaryType type)
        {
            Tracer.WriteLine($"SummarizeArticle {userInput} {lang} {type}");
            if (string.IsNullOrEmpty(userInput))
                return RequestStatus.Error_Empty_Input;

            return ManageRequest(TaskType.Summarize, Utils.MakeJsonContent(new
            {
                user_input = userInput,
                lang = lang.ToString(),
                type = type,
            }));
        }
        /// <summary>
        /// Unlike the other tasks, four strings are checked together through
        /// StringHelper.IsNullOrEmpty before any request is built.
        /// </summary>
        public RequestStatus CreateEmail(string userInput, Lang lang, string senderName, string receiver, string relationship, EmailStyle style, WordLength wordLength)
        {
            Tracer.WriteLine($"CreateEmail {userInput} {lang} {senderName} {receiver} {relationship} {style} {wordLength}");
            if (StringHelper.IsNullOrEmpty(userInput, senderName, receiver, relationship))
                return RequestStatus.Error_Empty_Input;

            return ManageRequest(TaskType.Email, Utils.MakeJsonContent(new
            {
                user_input = userInput,
                lang = lang.ToString(),
                sender = senderName,
                receiver = receiver,
                relationship = relationship,
                style = style,
                length = wordLength
            }));
        }
        public RequestStatus PublishArticle(string userInput, Lang lang, ArticleStyle type, WordLength wordLength)
        {
            Tracer.WriteLine($"PublishArticle {userInput} {lang} {type} {wordLength}");
            if (string.IsNullOrEmpty(userInput))
                return RequestStatus.Error_Empty_Input;
            return ManageRequest(TaskType.Publish, Utils.MakeJsonContent(new
            {
                user_input = userInput,
                lang = lang.ToString(),
                type = type,
                length = wordLength,
            }));
        }
        public RequestStatus AskQuestion(string userInput, Lang lang, ReplyDifficulty replyDifficulty, WordLength wordLength)
        {
            Tracer.WriteLine($"AskQuestion {userInput} {lang} {replyDifficulty} {wordLength}");
            if (string.IsNullOrEmpty(userInput))
                return RequestStatus.Error_Empty_Input;
            return ManageRequest(TaskType.Question, Utils.MakeJsonContent(new
            {
                user_input = userInput,
                lang = lang.ToString(),
                level = replyDifficulty,
                length = wordLength,
            }));
        }

        /// <summary>
        /// Returns before the request runs: Success only means the job was queued, and every
        /// outcome after that arrives through the Report callback. StopCurrentWork runs first so
        /// the previous stream stops reading before the new job can report, which keeps two answers
        /// from interleaving.
        /// </summary>
        private RequestStatus ManageRequest(TaskType task, StringContent content)
        {
            Tracer.WriteLine("ManageRequest enter");
            // Reading IsTokenIlligel builds a token. When that fails, nothing is stopped or queued
            // and the caller gets the error directly.
            if (!TokenHelper.IsTokenIlligel)
                return RequestStatus.Error_Illigel_App_Info;

            StopCurrentWork();
            _jobWorker.AssignTask(async () =>
            {
                Tracer.WriteLine("HttpRequest enter");

                // When offline, the job reports Failed with the network message plus " (2)", and
                // no request is sent.
                if (!Utils.CheckNetworkDeviceReady())
                {
                    _reportWorker.AssignReport(ReportStatus.Failed, StringBuilder.GetInternalString(StringBuilder.InternalString.NETWORK_UNAVAILABLE));
                    return;
                }

                // The path segment comes from task.GetEnumMemberValue() and is joined by plain
                // concatenation. _baseUri must therefore already end with any separator the server
                // expects.
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, _baseUri + task.GetEnumMemberValue());
                httpRequestMessage.Content = content;
                httpRequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/event-stream"));
                // Token is read again here, so the request carries a JWT generated at send time,
                // not the one built by the check in ManageRequest.
                httpRequestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", TokenHelper.Token);

                CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
                // Published before the request is sent, so StopCurrentWork also cancels a request
                // still waiting for the response headers.
                g_cancellationTokenSource = _cancellationTokenSource;
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // ResponseHeadersRead lets reading start as soon as headers arrive, so
                        // chunks are reported while the body is still streaming. The token makes
                        // this await cancellable, and a cancellation ends in the general catch
                        // below without a report.
                        using (var response = await client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseHeadersRead, _cancellationTokenSource.Token))
                        {
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                using (var stream = await response.Content.ReadAsStreamAsync())
                                {
                                    // Read timeouts that surface as IOException are handled below
                                    // and reported as READTIMEOUT while the network is still up.
                                    stream.ReadTimeout = 30000;
                                    using (StreamReader reader = new StreamReader(stream))
                                    {
                                        Tracer.WriteLine("start ReadLineAsync...");
                                        Tracer.WriteLine($"start ReadLineAsync... {_cancellationTokenSource?.IsCancellationRequested} {reader.EndOfStream}");
                                        // Cancellation is checked only between lines, because
                                        // ReadLineAsync gets no token. A stopped request may wait
                                        // for one more line before leaving, and it leaves without
                                        // any report. If the stream ends without the end symbol,
                                        // no Finished report is sent either.
                                        while (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested && !reader.EndOfStream)
                                        {
                                            string readString = await reader.ReadLineAsync();
                                            // Blank lines separate events in the stream and carry
                                            // no data, so they are skipped.
                                            if (!string.IsNullOrEmpty(readString))
                                            {
                                                if (readString.Equals(end_symbol))
                                                {
                                                    Tracer.WriteLine("get end_symbol");
                                                    _reportWorker.AssignReport(ReportStatus.Finished, string.Empty);
                                                    break;
                                                }
                                                else if (readString.StartsWith(data_prefix_symbol))
                                                {
                                                    // For example, the line data:
                                                    // {"message":"Hi","status":200} becomes a Reporting
                                                    // report with "Hi". A payload that has no message is
                                                    // ignored.
                                                    string jsonString = readString.Substring(data_prefix_symbol.Length);
                                                    var resp = JsonConvert.DeserializeObject<ReturnData>(jsonString);
                                                    if (resp?.message != null)
                                                    {
                                                        if (resp?.status == 200)
                                                            _reportWorker.AssignReport(ReportStatus.Reporting, resp.message);
                                                        else
                                                        {
                                                            Tracer.WriteLine($"Response: {resp?.message} {resp?.status}");
                                                            // Status 503 maps to the localized
                                                            // service-unavailable text with " (0)". Status 400
                                                            // becomes a Rejected report carrying detail, and any
                                                            // other status becomes Failed with the server's own
                                                            // message. None of these ends the loop, so later
                                                            // lines are still read and reported.
                                                            if ((resp?.status == 503))
                                                                _reportWorker.AssignReport(ReportStatus.Failed, StringBuilder.GetInternalString(StringBuilder.InternalString.SERVER_SERVICE_UNAVAILABLE));
                                                            else if ((resp?.status == 400))
                                                                _reportWorker.AssignReport(ReportStatus.Rejected, resp.detail);
                                                            else
                                                                _reportWorker.AssignReport(ReportStatus.Failed, resp.message);
                                                        }
                                                    }
                                                }
                                                else
                                                    Tracer.WriteLine("not accept: " + readString);
                                            }
                                        }
                                        Tracer.WriteLine($"end ReadLineAsync... {_cancellationTokenSource?.IsCancellationRequested} {reader.EndOfStream}");
                                    }
                                }
                            }
                            else
                            {
                                Tracer.WriteLine("SendAsync ... " + response.StatusCode.ToString());
                                // The fallback text uses the HttpStatusCode name, for example
                                // "Server__BadGateway" for 502. It is replaced only when the
                                // body's status is recognized.
                                string errorMsg = "Server__" + response.StatusCode.ToString();
                                using (var stream = await response.Content.ReadAsStreamAsync())
                                {
                                    using (StreamReader reader = new StreamReader(stream))
                                    {
                                        // Only the first line of the error body is read and parsed
                                        // as a ServerResponse.
                                        string jsonString = await reader.ReadLineAsync();
                                        if (!string.IsNullOrEmpty(jsonString))
                                        {
                                            Tracer.WriteLine(jsonString);
                                            ServerResponse resp = JsonConvert.DeserializeObject<ServerResponse>(jsonString);
                                            // 423 has no enum member and maps to the usage-limit
                                            // message with " (1)". A status equal to a declared
                                            // InternalString value, such as 404, uses that value's
                                            // message. The values 0 to 5 would likewise pick the
                                            // local-condition texts.
                                            if (resp.status == 423)
                                                errorMsg = StringBuilder.GetInternalString(StringBuilder.InternalString.SERVER_USAGE_LIMIT_EXCEEDED);
                                            else if (Enum.IsDefined(typeof(StringBuilder.InternalString), resp.status))
                                                errorMsg = StringBuilder.GetInternalString((StringBuilder.InternalString)resp.status);
                                        }
                                    }
                                }
                                _reportWorker.AssignReport(ReportStatus.Failed, errorMsg);
                            }
                        }
                    }
                }
                catch (IOException ex)
                {
                    Tracer.WriteLine(ex.Message);
                    // The IOException is checked against connectivity again. When offline, the
                    // report is NETWORK_UNAVAILABLE. Otherwise it counts as a read timeout only
                    // while a request is still registered, so a request already stopped ends
                    // without a report.
                    if (!Utils.CheckNetworkDeviceReady())
                    {
                        _reportWorker.AssignReport(ReportStatus.Failed, StringBuilder.GetInternalString(StringBuilder.InternalString.NETWORK_UNAVAILABLE));
                    }
                    else if (g_cancellationTokenSource != null)
                    {
                        g_cancellationTokenSource.Cancel();
                        _reportWorker.AssignReport(ReportStatus.Failed, StringBuilder.GetInternalString(StringBuilder.InternalString.READTIMEOUT));
                    }
                }
                catch (Exception ex)
                {
                    Tracer.WriteLine(ex.Message);
                    Tracer.WriteLine(ex.StackTrace);
                    Tracer.WriteLine(_baseUri + task.GetEnumMemberValue());
                    // A request cancelled by StopCurrentWork ends without a report, as the read
                    // loop does.
                    if (!_cancellationTokenSource.IsCancellationRequested)
                        _reportWorker.AssignReport(ReportStatus.Failed, StringBuilder.GetInternalString(StringBuilder.InternalString.UNKNOWN));
                }
                finally
                {
                    // Clears only the local variable. The shared field keeps its value until
                    // StopCurrentWork resets it.
                    _cancellationTokenSource = null;
                }
                Tracer.WriteLine("HttpRequest leave");
            });
            Tracer.WriteLine("ManageRequest leave");
            return RequestStatus.Success;
        }
        /// <summary>
        /// Stops the current request before disposing the workers. Both worker fields are then
        /// nulled, so the instance cannot be used for further requests.
        /// </summary>
        public void Dispose()
        {
            StopCurrentWork();
            _jobWorker.Dispose();
            _jobWorker = null;
            _reportWorker.Dispose();
            _reportWorker = null;
        }
    }
}

/*
 * Runs Translate against an AiServiceStub on a free loopback port. The port is named to LLMTasks
 * through LLMTASKS_BASE_URL before LLMTasks is built. Dispose shuts the server and clears the
 * variable.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Xunit;
using LLMTasksHelper;

namespace Tests
{
    /// <summary>
    /// Translate through LLMTasks against the AI service stand-in, reached through LLMTASKS_BASE_URL.
    /// (The streamed tasks create a COM object first, which aborts Mono: they are checked by reading.)
    /// </summary>
    public class LLMTasksTranslateTests : IDisposable
    {
        private readonly AiServiceStub.AiServiceStub m_stub;
        private readonly LLMTasks m_tasks;

        public LLMTasksTranslateTests()
        {
            // Binding to port 0 lets the system choose a free port, which is released again so the
            // server can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_stub = new AiServiceStub.AiServiceStub(port);
            Environment.SetEnvironmentVariable("LLMTASKS_BASE_URL", m_stub.BaseUrl);
            m_tasks = new LLMTasks(new AppInfo(), Lang.en, (status, text) => { }, null);
        }

        public void Dispose()
        {
            m_stub.Dispose();
            Environment.SetEnvironmentVariable("LLMTASKS_BASE_URL", null);
        }

        [Fact]
        public void Translate_ReachesTheServerNamedBySetting()
        {
            Assert.Equal(m_stub.BaseUrl, m_tasks.CheckUrl());
            AsyncRequestResponse r = m_tasks.Translate("Hello world", TranslateLanguage.fr).Result;
            Assert.Equal(200, r.status);
            // The server puts the target code in brackets before the input, so the data shows that
            // both reached it, in one request.
            Assert.Equal("[" + (int)TranslateLanguage.fr + "] Hello world", r.data);
            Assert.Equal(1, m_stub.RequestCount);

            // Empty input is expected to fail with status 500 and "Empty input." without reaching
            // the server, so the count stays at 1.
            r = m_tasks.Translate("", TranslateLanguage.fr).Result;
            Assert.Equal(500, r.status);
            Assert.Equal("Empty input.", r.message);
            Assert.Equal(1, m_stub.RequestCount);
        }
    }
}

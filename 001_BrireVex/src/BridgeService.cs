/*
 * Runs a helper executable as a child process and exchanges line-delimited JSON messages with it
 * over a named pipe. Startup launches the process, connects the pipe, starts a background read
 * loop and then waits for the helper's "Ready" message; if any step fails or times out, everything
 * is stopped and the error is rethrown. The read loop parses each line into a PipeMessage and
 * raises the matching event. When the pipe closes, a read fails or the process exits while not
 * stopping, one reconnect loop reruns the start sequence until it succeeds. Commands are written
 * under syncRoot, the same lock that guards pipe disposal, and the volatile stopping flag silences
 * reconnects and read errors during shutdown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BrireVex
{
    /// <summary>
    /// Carries the parsed PipeMessage to subscribers of every BridgeService event.
    /// </summary>
    internal class BridgeMessageEventArgs : EventArgs
    {
        public BridgeMessageEventArgs(PipeMessage message)
        {
            Message = message;
        }

        /// <summary>
        /// Set only by the constructor, so a handler sees the same message object for the event's
        /// lifetime.
        /// </summary>
        public PipeMessage Message { get; private set; }
    }

    internal class BridgeService : IDisposable
    {
        /// <summary>
        /// Used when no override is given; the helper must serve a pipe with the same name on the
        /// local machine.
        /// </summary>
        private const string DefaultPipeName = "WpsGoConnectBridge";
        /// <summary>
        /// Also the fixed timeout for every reconnect attempt, and StopInternal adds 2000 to it to
        /// bound its wait on a reconnect, giving 7000 ms.
        /// </summary>
        private const int DefaultConnectTimeoutMs = 5000;
        private const int DefaultReadyTimeoutMs = 5000;
        /// <summary>
        /// Passed to the helper as the -bridgever argument.
        /// </summary>
        private const int Bridged_PROTOCOL_VERSION = 1;

        /// <summary>
        /// Its directory also becomes the helper's working directory.
        /// </summary>
        private readonly string bridgePath;
        private readonly string pipeName;
        /// <summary>
        /// Serializes writes in SendCommand against disposal in DisposePipeClient, and guards
        /// creation of reconnectTask so only one reconnect loop exists at a time.
        /// </summary>
        private readonly object syncRoot = new object();

        private Process bridgeProcess;
        private NamedPipeClientStream pipeClient;
        private StreamReader pipeReader;
        private StreamWriter pipeWriter;
        private CancellationTokenSource loopCancellation;
        private Task readLoopTask;
        private Task reconnectTask;
        /// <summary>
        /// Volatile because the read loop, the Exited handler, the reconnect loop and StopInternal
        /// each read it on different threads.
        /// </summary>
        private volatile bool stopping;
        /// <summary>
        /// Sent to the helper as its first command-line argument.
        /// </summary>
        private int parentPid;
        /// <summary>
        /// Created fresh by each StartInternal and completed by the first "Ready" message the read
        /// loop sees.
        /// </summary>
        private TaskCompletionSource<bool> readyTcs;

        /// <summary>
        /// Every event is raised on the read-loop thread, so subscribers that touch UI must marshal
        /// themselves.
        /// </summary>
        public event EventHandler<BridgeMessageEventArgs> Ready;
        public event EventHandler<BridgeMessageEventArgs> Connected;
        public event EventHandler<BridgeMessageEventArgs> ConnectFailed;
        public event EventHandler<BridgeMessageEventArgs> Disconnected;
        public event EventHandler<BridgeMessageEventArgs> Scan;
        public event EventHandler<BridgeMessageEventArgs> Battery;
        public event EventHandler<BridgeMessageEventArgs> DeviceInfo;
        public event EventHandler<BridgeMessageEventArgs> LanguageSet;
        public event EventHandler<BridgeMessageEventArgs> ButtonPressed;
        public event EventHandler<BridgeMessageEventArgs> PointerPressed;
        public event EventHandler<BridgeMessageEventArgs> Talking;
        public event EventHandler<BridgeMessageEventArgs> SpeechResult;
        public event EventHandler<BridgeMessageEventArgs> HandDirectionSet;
        public event EventHandler<BridgeMessageEventArgs> ButtonsSet;
        public event EventHandler<BridgeMessageEventArgs> EventReceived;

        /// <summary>
        /// Set by a "Ready" message; cleared when a reconnect begins and when the service stops.
        /// </summary>
        public bool IsReady { get; private set; }
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Only stores settings; nothing starts until StartAsync. A null or whitespace override
        /// falls back to the default pipe name.
        /// </summary>
        public BridgeService(string bridgeExecutablePath, string pipeNameOverride = null)
        {
            bridgePath = bridgeExecutablePath;
            pipeName = string.IsNullOrWhiteSpace(pipeNameOverride) ? DefaultPipeName : pipeNameOverride;
        }

        public Task StartAsync(int currentProcessPid)
        {
            return StartAsync(currentProcessPid, DefaultConnectTimeoutMs, DefaultReadyTimeoutMs);
        }

        /// <summary>
        /// StartInternal blocks on the pipe connect and on the Ready wait, so it runs on a
        /// dedicated long-running thread; a startup failure faults the returned task.
        /// </summary>
        public Task StartAsync(int currentProcessPid, int connectTimeoutMs, int readyTimeoutMs)
        {
            return Task.Factory.StartNew(() => StartInternal(currentProcessPid, connectTimeoutMs, readyTimeoutMs),
                CancellationToken.None,
                TaskCreationOptions.LongRunning,
                TaskScheduler.Default);
        }

        /// <summary>
        /// Runs the stop sequence on the thread pool; with sendShutdown the helper is first asked
        /// to shut itself down.
        /// </summary>
        public Task StopAsync(bool sendShutdown)
        {
            return Task.Factory.StartNew(() => StopInternal(sendShutdown),
                CancellationToken.None,
                TaskCreationOptions.None,
                TaskScheduler.Default);
        }

        /// <summary>
        /// An empty action or an unconnected pipe faults the returned task rather than throwing at
        /// the call site.
        /// </summary>
        public Task SendCommandAsync(string action, object data)
        {
            return Task.Factory.StartNew(() => SendCommand(action, data),
                CancellationToken.None,
                TaskCreationOptions.None,
                TaskScheduler.Default);
        }

        public Task SendCommandAsync(string action)
        {
            return SendCommandAsync(action, null);
        }

        public Task ShowConnectAsync()
        {
            return SendCommandAsync("ShowConnect");
        }

        public Task ClearConnectInfoAsync()
        {
            return SendCommandAsync("ClearSN");
        }

        public Task DisconnectAsync()
        {
            return SendCommandAsync("Disconnect");
        }

        /// <summary>
        /// The anonymous object is serialized as the message data with a single Language property.
        /// </summary>
        public Task SetLanguageAsync(string language)
        {
            return SendCommandAsync("SetLanguage", new { Language = language });
        }

        public Task GetDeviceInfoAsync()
        {
            return SendCommandAsync("GetDeviceInfo");
        }

        public Task ShutdownBridgeAsync()
        {
            return SendCommandAsync("Shutdown");
        }

        /// <summary>
        /// The order matters: the helper must run before its pipe can be connected, and the read
        /// loop must already be reading, because the Ready message that completes readyTcs arrives
        /// through it.
        /// </summary>
        private void StartInternal(int currentProcessPid, int connectTimeoutMs, int readyTimeoutMs)
        {
            parentPid = currentProcessPid;
            stopping = false;
            loopCancellation = new CancellationTokenSource();
            readyTcs = new TaskCompletionSource<bool>();

            try
            {
                StartBridgeProcess();
                ConnectPipe(connectTimeoutMs);
                StartReadLoop();

                // Wait returns false when the timeout elapses; with the defaults, a helper that
                // has not sent Ready within 5000 ms fails startup.
                if (!readyTcs.Task.Wait(readyTimeoutMs))
                {
                    throw new TimeoutException("Bridge did not emit Ready event in time.");
                }

                MyTracer.WriteLine("BridgeService ready.");
            }
            catch (Exception ex)
            {
                // StopInternal sets stopping, so the process exit and pipe close caused by this
                // cleanup start no reconnect.
                MyTracer.WriteLine("Bridge startup failed: " + ex);
                StopInternal(false);
                throw;
            }
        }

        /// <summary>
        /// A helper that is still running is reused. If reading HasExited throws, the old object is
        /// treated as exited and released.
        /// </summary>
        private void StartBridgeProcess()
        {
            if (bridgeProcess != null)
            {
                try
                {
                    if (!bridgeProcess.HasExited)
                    {
                        return;
                    }
                }
                catch
                {
                }

                // The exited helper is released before a new one is started.
                bridgeProcess.Exited -= OnBridgeProcessExited;
                bridgeProcess.Dispose();
                bridgeProcess = null;
            }

            // Checked before building a process, so a missing executable surfaces as
            // FileNotFoundException carrying the path.
            if (string.IsNullOrWhiteSpace(bridgePath) || !File.Exists(bridgePath))
            {
                throw new FileNotFoundException("Bridge executable was not found.", bridgePath);
            }

            string otherParams = "";

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = bridgePath;
            // For pid 1234, English UI and non-EZGo hardware this yields "1234 -bridgever=1
            // -lang=en -hw=general". Japanese or Korean give a bare "-lang=".
            startInfo.Arguments = string.Format("{0} -bridgever={1} {2} {3}{4}",
                parentPid,
                Bridged_PROTOCOL_VERSION,
                GetLangParam(), GetHwType(), otherParams);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.WorkingDirectory = Path.GetDirectoryName(bridgePath);

            var currentProcess = new Process();
            currentProcess.StartInfo = startInfo;
            // Required for the Exited event to be raised at all.
            currentProcess.EnableRaisingEvents = true;
            currentProcess.Exited += OnBridgeProcessExited;

            if (!currentProcess.Start())
            {
                throw new InvalidOperationException("Bridge process failed to start.");
            }

            // The field is assigned only after a successful Start, so a failed start leaves no
            // half-started process object in it.
            bridgeProcess = currentProcess;
            MyTracer.WriteLine(string.Format("Bridge process started. pid={0}, args={1}", bridgeProcess.Id, startInfo.Arguments));
        }

        /// <summary>
        /// The exit code is read inside try because reading it can throw; in that case the exit is
        /// logged without it.
        /// </summary>
        private void OnBridgeProcessExited(object sender, EventArgs e)
        {
            // During a stop the exit is expected, so it neither logs nor reconnects.
            if (stopping)
            {
                return;
            }

            try
            {
                if (bridgeProcess != null)
                {
                    MyTracer.WriteLine("Bridge process exited unexpectedly. exitCode=" + bridgeProcess.ExitCode);
                }
                else
                {
                    MyTracer.WriteLine("Bridge process exited unexpectedly.");
                }
            }
            catch
            {
                MyTracer.WriteLine("Bridge process exited unexpectedly.");
            }

            TryStartReconnectLoop("Bridge process exited.");
        }

        /// <summary>
        /// Any previous pipe is released first. Connect throws TimeoutException if the helper's
        /// pipe is not available within the timeout.
        /// </summary>
        private void ConnectPipe(int connectTimeoutMs)
        {
            DisposePipeClient();
            pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            pipeClient.Connect(connectTimeoutMs);
            pipeReader = new StreamReader(pipeClient);
            pipeWriter = new StreamWriter(pipeClient);
            // AutoFlush makes each WriteLine in SendCommand reach the helper immediately without
            // an explicit Flush.
            pipeWriter.AutoFlush = true;

            MyTracer.WriteLine("Bridge pipe connected: " + pipeName);
        }

        /// <summary>
        /// The token only stops a loop that has not started yet; a running loop checks it between
        /// lines, and a blocked ReadLine is ended by disposing the pipe.
        /// </summary>
        private void StartReadLoop()
        {
            readLoopTask = Task.Factory.StartNew(ReadLoop,
                loopCancellation.Token,
                TaskCreationOptions.LongRunning,
                TaskScheduler.Default);
        }

        /// <summary>
        /// Each line is one JSON message. A null line means the helper closed its end, and a read
        /// exception means the pipe broke or was disposed; both end the loop.
        /// </summary>
        private void ReadLoop()
        {
            while (!loopCancellation.IsCancellationRequested)
            {
                string rawMessage = null;
                PipeMessage message;
                try
                {
                    rawMessage = pipeReader.ReadLine();
                }
                catch (Exception ex)
                {
                    // Read errors caused by StopInternal disposing the pipe are expected and not
                    // logged.
                    if (!stopping)
                    {
                        MyTracer.WriteLine("Bridge pipe read failed: " + ex);
                    }
                    break;
                }

                if (rawMessage == null)
                {
                    if (stopping)
                    {
                        break;
                    }

                    MyTracer.WriteLine("Bridge pipe disconnected.");
                    break;
                }

                // A malformed line is logged and skipped without ending the loop.
                if (!PipeMessage.TryParse(rawMessage, out message))
                {
                    MyTracer.WriteLine("Bridge json parse failed. raw=" + rawMessage);
                    continue;
                }

                // A subscriber that throws is logged; the loop goes on reading.
                try
                {
                    HandleIncomingMessage(message);
                }
                catch (Exception ex)
                {
                    MyTracer.WriteLine("Bridge event handler failed: " + ex);
                }
            }

            // Any end of the loop outside a stop hands over to the reconnect loop.
            if (!stopping)
            {
                TryStartReconnectLoop("Bridge read loop ended.");
            }
        }

        /// <summary>
        /// EventReceived fires first for every parsed message, then the event-specific handler.
        /// "Found" and "ConnectState" are only logged, and unknown event names reach only
        /// EventReceived. Each handler is copied to a local before the null check so that an
        /// unsubscribe in between cannot cause a null invocation.
        /// </summary>
        private void HandleIncomingMessage(PipeMessage message)
        {
            if (message == null)
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(message.Event))
            {
                MyTracer.WriteLine("Bridge event: " + message.Event);
            }

            BridgeMessageEventArgs args = new BridgeMessageEventArgs(message);
            EventHandler<BridgeMessageEventArgs> generalHandler = EventReceived;
            if (generalHandler != null)
            {
                generalHandler(this, args);
            }

            switch (message.Event)
            {
                case "Ready":
                    IsReady = true;
                    // TrySetResult makes a repeated Ready harmless once the task is already
                    // completed.
                    readyTcs.TrySetResult(true);
                    EventHandler<BridgeMessageEventArgs> readyHandler = Ready;
                    if (readyHandler != null)
                    {
                        readyHandler(this, args);
                    }
                    break;
                case "Connected":
                    IsConnected = true;
                    EventHandler<BridgeMessageEventArgs> connectedHandler = Connected;
                    if (connectedHandler != null)
                    {
                        connectedHandler(this, args);
                    }
                    break;
                case "ConnectFailed":
                    IsConnected = false;
                    EventHandler<BridgeMessageEventArgs> connectFailedHandler = ConnectFailed;
                    if (connectFailedHandler != null)
                    {
                        connectFailedHandler(this, args);
                    }
                    break;
                case "Disconnected":
                    IsConnected = false;
                    EventHandler<BridgeMessageEventArgs> disconnectedHandler = Disconnected;
                    if (disconnectedHandler != null)
                    {
                        disconnectedHandler(this, args);
                    }
                    break;
                case "Found":
                    MyTracer.WriteLine(string.Format("Bridge Found event: Code={0}, CodeValue={1}",
                        message.Data == null ? null : message.Data["Code"],
                        message.Data == null ? null : message.Data["CodeValue"]));
                    break;
                case "Battery":
                    EventHandler<BridgeMessageEventArgs> batteryHandler = Battery;
                    if (batteryHandler != null)
                    {
                        batteryHandler(this, args);
                    }
                    break;
                case "DeviceInfo":
                    EventHandler<BridgeMessageEventArgs> deviceInfoHandler = DeviceInfo;
                    if (deviceInfoHandler != null)
                    {
                        deviceInfoHandler(this, args);
                    }
                    break;
                case "LanguageSet":
                    EventHandler<BridgeMessageEventArgs> languageHandler = LanguageSet;
                    if (languageHandler != null)
                    {
                        languageHandler(this, args);
                    }
                    break;
                case "Talking":
                    EventHandler<BridgeMessageEventArgs> talkingHandler = Talking;
                    if (talkingHandler != null)
                    {
                        talkingHandler(this, args);
                    }
                    break;
                case "SpeechResult":
                    EventHandler<BridgeMessageEventArgs> speechHandler = SpeechResult;
                    if (speechHandler != null)
                    {
                        speechHandler(this, args);
                    }
                    break;
                case "ConnectState":
                    MyTracer.WriteLine(string.Format("Bridge ConnectState: State={0}, Reason={1}, IsConnected={2}, PenId={3}", 
                        message.Data == null ? null : message.Data["State"],
                        message.Data == null ? null : message.Data["Reason"],
                        message.Data == null ? null : message.Data["IsConnected"],
                        message.Data == null ? null : message.Data["PenId"]));
                    break;
                case "ButtonPressed":
                    EventHandler<BridgeMessageEventArgs> btnHandler = ButtonPressed;
                    if (btnHandler != null)
                    {
                        btnHandler(this, args);
                    }
                    break;
            }
        }

        /// <summary>
        /// A read-loop end and a process exit can both fire for one failure; the lock and
        /// completion check let only the first start a loop while one is still running.
        /// </summary>
        private void TryStartReconnectLoop(string reason)
        {
            if (stopping)
            {
                return;
            }

            lock (syncRoot)
            {
                if (reconnectTask != null && !reconnectTask.IsCompleted)
                {
                    return;
                }

                reconnectTask = Task.Factory.StartNew(() => ReconnectLoop(reason),
                    CancellationToken.None,
                    TaskCreationOptions.LongRunning,
                    TaskScheduler.Default);
            }
        }

        /// <summary>
        /// Retries the whole start sequence every 1.5 seconds until it succeeds or a stop begins.
        /// Unlike startup it does not wait for Ready; IsReady becomes true again when the new read
        /// loop sees a Ready message.
        /// </summary>
        private void ReconnectLoop(string reason)
        {
            MyTracer.WriteLine("Bridge reconnect begin: " + reason);
            IsReady = false;
            IsConnected = false;

            while (!stopping)
            {
                try
                {
                    // Reuses the helper if it is still running, for example when only the pipe
                    // dropped.
                    StartBridgeProcess();
                    ConnectPipe(DefaultConnectTimeoutMs);
                    StartReadLoop();
                    MyTracer.WriteLine("Bridge reconnect success.");
                    break;
                }
                catch (Exception ex)
                {
                    MyTracer.WriteLine("Bridge reconnect failed: " + ex.Message);
                    Thread.Sleep(1500);
                }
            }
        }

        /// <summary>
        /// The JSON is built outside the lock; only the write is locked, so a write cannot
        /// interleave with DisposePipeClient nulling the writer.
        /// </summary>
        private void SendCommand(string action, object data)
        {
            if (string.IsNullOrWhiteSpace(action))
            {
                throw new ArgumentException("action is required", "action");
            }

            string json = JsonConvert.SerializeObject(PipeMessage.CreateAction(action, data));
            lock (syncRoot)
            {
                if (pipeWriter == null)
                {
                    throw new InvalidOperationException("Bridge pipe is not connected.");
                }

                pipeWriter.WriteLine(json);
            }

            MyTracer.WriteLine("Bridge action: " + action + ", data: " + (data == null ? null : data.ToString()));
        }

        /// <summary>
        /// The order of the stop steps: ask the helper to shut down while the pipe is still open,
        /// cancel the loop, let any reconnect attempt finish, close the pipe to unblock ReadLine,
        /// wait briefly for the read loop, then wait for the helper to exit and release it.
        /// </summary>
        private void StopInternal(bool sendShutdown)
        {
            if (stopping)
            {
                return;
            }

            stopping = true;

            if (sendShutdown)
            {
                try
                {
                    // Bounded to one second; a failed send arrives wrapped in an
                    // AggregateException and is only logged.
                    ShutdownBridgeAsync().Wait(1000);
                }
                catch (Exception ex)
                {
                    MyTracer.WriteLine("Bridge shutdown command failed: " + ex.Message);
                }
            }

            if (loopCancellation != null)
            {
                try
                {
                    loopCancellation.Cancel();
                }
                catch
                {
                }
            }

            // A reconnect attempt under way ends before the pipe and the helper are released, so
            // a pipe or helper it opens is released below as well.
            Task pendingReconnect = reconnectTask;
            if (pendingReconnect != null)
            {
                try
                {
                    pendingReconnect.Wait(DefaultConnectTimeoutMs + 2000);
                }
                catch
                {
                }
            }

            // Disposing the pipe makes a blocked ReadLine throw or return null; stopping is
            // already set, so the loop exits quietly.
            DisposePipeClient();

            if (readLoopTask != null)
            {
                try
                {
                    readLoopTask.Wait(1000);
                }
                catch
                {
                }
            }

            if (bridgeProcess != null)
            {
                try
                {
                    // The helper is waited for, not killed; if it is still running after 3000 ms
                    // only the handle is released.
                    if (!bridgeProcess.HasExited)
                    {
                        if (!bridgeProcess.WaitForExit(3000))
                        {
                            MyTracer.WriteLine("Bridge process did not exit within timeout.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    MyTracer.WriteLine("Bridge process close failed: " + ex.Message);
                }
                finally
                {
                    try
                    {
                        // Unsubscribed before disposal so a late exit notification does not reach
                        // this service.
                        bridgeProcess.Exited -= OnBridgeProcessExited;
                    }
                    catch
                    {
                    }
                    bridgeProcess.Dispose();
                    bridgeProcess = null;
                }
            }

            IsReady = false;
            IsConnected = false;
            MyTracer.WriteLine("BridgeService stopped.");
        }

        /// <summary>
        /// Each field is nulled under the lock, so repeated calls do nothing, and SendCommand sees
        /// a null writer and fails instead of writing to a disposed stream.
        /// </summary>
        private void DisposePipeClient()
        {
            lock (syncRoot)
            {
                if (pipeWriter != null)
                {
                    pipeWriter.Dispose();
                    pipeWriter = null;
                }
                if (pipeReader != null)
                {
                    pipeReader.Dispose();
                    pipeReader = null;
                }
                if (pipeClient != null)
                {
                    pipeClient.Dispose();
                    pipeClient = null;
                }
            }
        }

        /// <summary>
        /// Does nothing until the helper has sent Ready, then blocks up to one second while the new
        /// language, without the "-lang=" prefix (for example "en"), is sent.
        /// </summary>
        public void UpdateUILanguage()
        {
            if (!IsReady)
            {
                return;
            }

            try
            {
                SetLanguageAsync(GetLangParam(false)).Wait(1000);
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine("Failed to update bridge language: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the UI language from the WPF application resource "AllConfig", so it needs
        /// Application.Current to exist. Japanese and Korean append nothing, leaving "-lang=" or an
        /// empty string.
        /// </summary>
        private static string GetLangParam(bool isWithPrefix = true)
        {
            var myConfig = (AllConfig)System.Windows.Application.Current.FindResource("AllConfig");

            string lanParam = isWithPrefix ? "-lang=" : "";
            switch ((PPMLang.Lang)myConfig.UILang)
            {
                case PPMLang.Lang.zhTW:
                    lanParam += "tw";
                    break;
                case PPMLang.Lang.zhCN:
                    lanParam += "cn";
                    break;
                case PPMLang.Lang.en:
                    lanParam += "en";
                    break;
                case PPMLang.Lang.ja:
                    break;
                case PPMLang.Lang.ko:
                    break;
            }
            return lanParam;
        }

        /// <summary>
        /// Yields "-hw=ezgo" on EZGo hardware and "-hw=general" otherwise.
        /// </summary>
        private static string GetHwType()
        {
            string hwParam = PathManager.IsEZGoPad() ? "ezgo" : "general";
            return "-hw=" + hwParam;
        }

        /// <summary>
        /// Stops without sending a shutdown command, then releases the cancellation source that
        /// StopInternal only cancelled.
        /// </summary>
        public void Dispose()
        {
            StopInternal(false);
            if (loopCancellation != null)
            {
                loopCancellation.Dispose();
                loopCancellation = null;
            }
        }
    }
}

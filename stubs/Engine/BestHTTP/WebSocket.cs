// Stand-in for BestHTTP's WebSocket (BestHTTP.WebSocket): a plain stand-in over
// System.Net.WebSockets.ClientWebSocket. I/O runs on background tasks; every event is handed to
// the frame thread with EngineLoop.Post, so handlers run on one thread as under Unity.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
    }

    public class HTTPRequest
    {
        /// <summary>
        /// Null unless the HTTP upgrade was answered with a status.
        /// </summary>
        public HTTPResponse Response { get; internal set; }
    }
}

namespace BestHTTP.WebSocket.Extensions
{
    public interface IExtension { }
}

namespace BestHTTP.WebSocket
{
    public sealed class WebSocket
    {
        public Action<WebSocket> OnOpen;
        public Action<WebSocket, byte[]> OnBinary;
        public Action<WebSocket, string> OnMessage;
        public Action<WebSocket, ushort, string> OnClosed;
        public Action<WebSocket, Exception> OnError;

        private readonly Uri uri;
        private readonly ClientWebSocket ws = new ClientWebSocket();
        // Outgoing messages in order; a null asks for the close handshake.
        private readonly Channel<byte[]> outgoing = Channel.CreateUnbounded<byte[]>();
        private volatile bool closed;
        private int ended;

        /// <summary>
        /// Set on the frame thread as the open, close and error events are delivered.
        /// </summary>
        public bool IsOpen { get; private set; }

        public HTTPRequest InternalRequest { get; } = new HTTPRequest();

        /// <summary>
        /// An http or https address is turned into ws or wss.
        /// </summary>
        public WebSocket(Uri uri, string origin, string protocol, params Extensions.IExtension[] extensions)
        {
            var b = new UriBuilder(uri);
            if (b.Scheme == "http" || b.Scheme == "https") b.Scheme = b.Scheme == "http" ? "ws" : "wss";
            this.uri = b.Uri;
            ws.Options.CollectHttpResponseDetails = true;
        }

        public void Open() => Task.Run(Run);

        /// <summary>
        /// Queued: messages go out in the order given, from any thread.
        /// </summary>
        public void Send(byte[] data) => outgoing.Writer.TryWrite(data);

        /// <summary>
        /// Closes after the queued messages; no event is raised afterwards.
        /// </summary>
        public void Close()
        {
            closed = true;
            IsOpen = false;
            outgoing.Writer.TryWrite(null);
        }

        private void Raise(Action a) => EngineLoop.Post(() => { if (!closed) a(); });

        private void End(Action a)
        {
            if (Interlocked.Exchange(ref ended, 1) == 0) Raise(() => { IsOpen = false; a(); });
            outgoing.Writer.TryComplete();
        }

        private async Task Run()
        {
            try
            {
                await ws.ConnectAsync(uri, CancellationToken.None);
            }
            catch (Exception ex)
            {
                if (ws.HttpStatusCode != 0)
                    InternalRequest.Response = new HTTPResponse { StatusCode = (int)ws.HttpStatusCode, Message = ws.HttpStatusCode.ToString() };
                End(() => OnError?.Invoke(this, ex));
                return;
            }
            Raise(() => { IsOpen = true; OnOpen?.Invoke(this); });
            Task sending = Task.Run(SendLoop);
            try
            {
                var buffer = new byte[8192];
                var message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult r = await ws.ReceiveAsync(buffer, CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        outgoing.Writer.TryWrite(null);
                        End(() => OnClosed?.Invoke(this, (ushort)(r.CloseStatus ?? WebSocketCloseStatus.Empty), r.CloseStatusDescription ?? ""));
                        return;
                    }
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    if (r.MessageType == WebSocketMessageType.Binary) Raise(() => OnBinary?.Invoke(this, data));
                    else Raise(() => OnMessage?.Invoke(this, Encoding.UTF8.GetString(data)));
                }
            }
            catch (Exception ex)
            {
                End(() => OnError?.Invoke(this, ex));
            }
            finally
            {
                await sending;
                ws.Dispose();
            }
        }

        private async Task SendLoop()
        {
            try
            {
                await foreach (byte[] data in outgoing.Reader.ReadAllAsync())
                {
                    if (data == null)
                    {
                        if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived)
                            await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        return;
                    }
                    await ws.SendAsync(data, WebSocketMessageType.Binary, true, CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                End(() => OnError?.Invoke(this, ex));
            }
        }
    }
}

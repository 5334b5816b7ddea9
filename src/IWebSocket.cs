/*
 * Carries the game's binary protocol over a BestHTTP WebSocket. Connect builds the URL, wires the
 * library callbacks and opens the socket, and Send writes raw bytes. Incoming binary messages are
 * split into packets, each parsed as two magic bytes, a four-byte big-endian service id and a
 * four-byte big-endian payload length, followed by the payload. Each complete payload is passed to
 * Game.main.QueueSocketData with its service id, and connection outcomes go to the same queue as
 * negative IService codes with null content. Bytes that do not yet form a whole packet are kept in
 * _byteLeftPrev and put in front of the next binary message.
 */
using System;
using BestHTTP.WebSocket;
using UnityEngine;
using BestHTTP.WebSocket.Extensions;


public class IWebSocket : IAbstractSocket
{
    /// <summary>
    /// Set by Connect and nulled by Close; Send returns without sending while it is null.
    /// </summary>
    private WebSocket mSocket;

    public IWebSocket(ISocket handler)
    {
        this.socketHandler = handler;
    }

    public override void Close()
    {
        if (mSocket != null)
        {
            mSocket.Close();
        }
        mSocket = null;
        _byteLeftPrev = null;
        if (this.socketHandler != null)
        {
            this.socketHandler.isConnected = false;
        }
    }

    public override void Connect(string host, int port)
    {
        if (this.mSocket != null)
        {
            this.mSocket = null;
        }
        // The URL is host, a colon, the port and the fixed /websocket path. Nothing here adds a
        // scheme, so host is expected to carry one.
        string url = host + ":" + port + "/websocket";
        if (socketHandler.allowLog)
        {
            Debug.Log("------- Websocket Uri ::: " + url);
        }

        mSocket = new WebSocket(new Uri(url), "", "", new IExtension[0]);
        // Handlers are attached before Open so the open, error and close callbacks are in place
        // when the connection attempt starts.
        mSocket.OnBinary += this.OnBinaryReceived;
        mSocket.OnOpen += this.OnOpen;
        mSocket.OnMessage += this.OnMessageReceived;
        mSocket.OnClosed += this.OnClosed;
        mSocket.OnError += this.OnError;

        mSocket.Open();
    }

    public override void Send(byte[] byteData)
    {
        try
        {
            if (this.mSocket == null)
            {
                return;
            }
            this.mSocket.Send(byteData);
        }
        catch (Exception ex)
        {
            // The flag is cleared before queuing. After that, only the first send that fails while
            // connected reports SOCKET_DISCONNECT_READ; later failures only log.
            if (this.socketHandler.isConnected)
            {
                this.socketHandler.isConnected = false;
                Game.main.QueueSocketData(IService.SOCKET_DISCONNECT_READ, null);
            }

            Debug.Log("------- Send error ::: " + ex.Message);
        }
    }

    public void OnBinaryReceived(WebSocket ws, byte[] data)
    {
        try
        {
            if (ws.IsOpen)
            {
                if (data != null && data.Length > 0)
                {
                    // Leftover bytes from the previous message are copied in front of the new data
                    // so a packet split across messages is parsed whole. For example, 4 saved
                    // bytes plus 30 new ones give a 34-byte buffer. The saved field is cleared
                    // first because ReceiveData may store a new remainder.
                    if (_byteLeftPrev != null && _byteLeftPrev.Length > 0)
                    {
                        int length = data.Length + _byteLeftPrev.Length;
                        byte[] newBytes = new byte[length];
                        System.Buffer.BlockCopy(_byteLeftPrev, 0, newBytes, 0, _byteLeftPrev.Length);
                        System.Buffer.BlockCopy(data, 0, newBytes, _byteLeftPrev.Length, data.Length);
                        _byteLeftPrev = null;
                        this.ReceiveData(newBytes, 0, 0, length);
                    }
                    else
                    {
                        this.ReceiveData(data, 0, 0, data.Length);
                    }

                }
                else if (this.socketHandler.isConnected)
                {
                    // An empty message while connected is treated as a dropped link.
                    Debug.Log("------- byte transferred less than 0 ::: " + data.Length);
                    this.Close();
                    Game.main.QueueSocketData(IService.SOCKET_DISCONNECT_READ, null);
                }
            }
            else
            {
                // Data arriving on a socket that no longer reports open is not parsed; the socket
                // is closed and SOCKET_ERROR is queued.
                this.Close();
                Game.main.QueueSocketData(IService.SOCKET_ERROR, null);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("----- ERROR SOCKET ::: " + ex.Message);
            this.Close();
            Game.main.QueueSocketData(IService.SOCKET_ERROR, null);
        }
    }

    private void OnOpen(WebSocket ws)
    {
        if (socketHandler.allowLog)
        {
            Debug.Log("------- WebSocket Open!");
        }

        // The connected flag is set only when the stored socket reports open. ReceiveData loops
        // only while this flag is true.
        if (this.mSocket != null && this.mSocket.IsOpen)
        {
            this.socketHandler.isConnected = true;
            Game.main.QueueSocketData(IService.SOCKET_CONNECT_SUCCESS, null);
        }
        else
        {
            Debug.Log("------- Socket connect fail!");
            this.Close();
            Game.main.QueueSocketData(IService.SOCKET_ERROR, null);
        }
    }

    /// <summary>
    /// Text messages are only logged; packets are parsed from binary messages alone.
    /// </summary>
    private void OnMessageReceived(WebSocket ws, string message)
    {
        if (socketHandler.allowLog)
        {
            Debug.Log("------- Message received ::: " + message);
        }
    }

    private void OnClosed(WebSocket ws, UInt16 code, string message)
    {
        Debug.Log(string.Format("------ WebSocket closed! Code: {0}, Message: {1}", code, message));
        // A normal close and an error both end in Close plus SOCKET_ERROR, so the queue receives
        // the same code for either.
        this.Close();
        Game.main.QueueSocketData(IService.SOCKET_ERROR, null);
    }

    private void OnError(WebSocket ws, Exception ex)
    {
        string errorMsg = string.Empty;
        if (ws.InternalRequest.Response != null)
        {
            errorMsg = string.Format("------- Status Code from Server: {0} and Message: {1}", ws.InternalRequest.Response.StatusCode, ws.InternalRequest.Response.Message);
        }

        Debug.Log("------- An error occured: " + (ex != null ? ex.Message : ("Unknown Error " + errorMsg)) + "\n");
        this.Close();
        Game.main.QueueSocketData(IService.SOCKET_ERROR, null);
    }

    /// <summary>
    /// Walks the buffer one packet at a time while connected, passing receiveBytes as the start of
    /// each packet. If fewer than HEAD_SIZE bytes remain, that tail is saved for the next message.
    /// A negative result ends the walk. For example, with totalTransfered 50, a packet of 30 bytes
    /// moves receiveBytes to 30 and the next pass parses from byte 30.
    /// </summary>
    protected override void ReceiveData(byte[] buffer, int offset, int dummy, int totalTransfered)
    {
        int receiveBytes = 0;
        int dataProcessed = 0;
        while (receiveBytes < totalTransfered && this.socketHandler.isConnected)
        {
            if (totalTransfered - receiveBytes < ISocket.HEAD_SIZE)
            {
                _byteLeftPrev = new byte[totalTransfered - receiveBytes];
                Buffer.BlockCopy(buffer, offset + receiveBytes, _byteLeftPrev, 0, totalTransfered - receiveBytes);
                return;
            }
            dataProcessed = this.ProcessReceiveData(buffer, receiveBytes, 0, totalTransfered);
            if (dataProcessed < 0)
            {
                return;
            }
            receiveBytes += dataProcessed;
        }
    }

    /// <summary>
    /// Parses one packet starting at offset and queues its payload. It returns HEAD_SIZE plus the
    /// payload length so the caller moves to the next packet, or -1 to stop the caller's loop.
    /// </summary>
    protected override int ProcessReceiveData(byte[] buffer, int offset, int dummy, int totalTransfered)
    {
        try
        {
            int bytesProcessed = 0;
            if (buffer.Length < ISocket.HEAD_SIZE)
            {
                Debug.Log("------- Not enough header byte ::: " + buffer.Length);
                _byteLeftPrev = buffer;
                return -1;
            }
            byte[] magicByte = new byte[2];
            Buffer.BlockCopy(buffer, offset, magicByte, 0, 2);
            offset += 2;

            // The two magic bytes are decoded as UTF-8 text so they can be matched against the
            // strings in ISocket.MAGICS.
            string magicStr = System.Text.Encoding.UTF8.GetString(magicByte, 0, 2);

            byte[] serviceIdByte = new byte[4];
            Buffer.BlockCopy(buffer, offset, serviceIdByte, 0, 4);
            offset += 4;

            byte[] lengthByte = new byte[4];
            Buffer.BlockCopy(buffer, offset, lengthByte, 0, 4);
            offset += 4;

            // Header integers arrive big-endian; reversing them on little-endian hosts lets
            // BitConverter read them. For example, bytes 00 00 00 01 give service id 1.
            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(serviceIdByte);
                Array.Reverse(lengthByte);
            }

            int serviceId = System.BitConverter.ToInt32(serviceIdByte, 0);
            int length = System.BitConverter.ToInt32(lengthByte, 0);

            if (this.socketHandler.allowLog)
            {
                Debug.Log("------- RECEIVED PACKAGE ::: " + serviceId);
            }

            #region ERROR_HANDLE
            // A failed magic check or a length over 1,000,000 returns -1 without saving any bytes.
            if (!ISocket.MAGICS.Contains(magicStr))
            {
                Debug.Log("------- Magic fail ::: " + magicStr);
                return -1;
            }
            if (length > 1000000)
            {
                Debug.Log("------- Length too long ::: " + length);
                return -1;
            }

            // bufferLeft counts the bytes after the header. When it is short of length, the header
            // and the partial payload are saved from offset - HEAD_SIZE so the next message
            // completes the packet. For example, length 100 with 40 bytes left saves HEAD_SIZE +
            // 40 bytes.
            int bufferLeft = totalTransfered - offset;
            if (bufferLeft < length)
            {
                Debug.Log("------- Not receive enough data ::: " + bufferLeft + " ::: vs " + length);
                _byteLeftPrev = new byte[bufferLeft + ISocket.HEAD_SIZE];
                Buffer.BlockCopy(buffer, offset - ISocket.HEAD_SIZE, _byteLeftPrev, 0, bufferLeft + ISocket.HEAD_SIZE);
                return -1;
            }
            #endregion ERROR_HANDLE

            // The payload is copied into its own array before being queued, separate from the
            // receive buffer.
            byte[] realContent = new byte[length];
            Buffer.BlockCopy(buffer, offset, realContent, 0, length);
            bytesProcessed += ISocket.HEAD_SIZE + length;

            Game.main.QueueSocketData(serviceId, realContent);

            return bytesProcessed;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            // Any exception while parsing is queued as RECEIVE_DATA_FAIL, and -1 ends the loop in
            // ReceiveData.
            Game.main.QueueSocketData(IService.RECEIVE_DATA_FAIL, null);
            return -1;
        }
    }
}

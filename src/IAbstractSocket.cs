/*
 * Abstract base for socket clients: subclasses implement connect, close, send and the two receive
 * hooks, sharing a protected ISocket handler and a byte array.
 */
using UnityEngine;

public abstract class IAbstractSocket
{
	protected ISocket socketHandler;
    protected byte[] _byteLeftPrev;

    public abstract void Connect(string host, int port);

    public abstract void Close();

	public abstract void Send(byte[] byteData);

    protected abstract void ReceiveData(byte[] buffer, int offset, int dummy, int totalTransfered);

    protected abstract int ProcessReceiveData(byte[] buffer, int offset, int dummy, int totalTransfered);
}

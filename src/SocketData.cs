/// <summary>
/// Holds a service id and a byte payload, the same pair that Game.QueueSocketData takes.
/// </summary>
public class SocketData {
	public int serviceId;
	public byte[] data;
	public SocketData(int serviceId, byte[] data) {
		this.serviceId = serviceId;
		this.data = data;
	}
}

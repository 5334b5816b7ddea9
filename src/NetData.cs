/// <summary>
/// Pairs a message id, one of the constants below, with an untyped payload object.
/// </summary>
public class NetData {
	public const int GET_KEY_DOWN = 1;
	public const int IAP_PURCHASE_SUCCESS = 2;
	public const int IAP_PURCHASE_FAIL = 3;
	public const int CLOSE_POPUP = 4;

	public int id;
	public object data;
	public NetData(int id, object data) {
		this.id = id;
		this.data = data;
	}
}

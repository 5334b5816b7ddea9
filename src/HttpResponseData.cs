/// <summary>
/// Pairs a request id (GET_CONFIG, GET_RESOURCE or UPLOAD_AVATAR) with the response text. IsError
/// recognises the failure strings that IHttpRequest.ProcessResponse builds: any text containing the
/// "Error message: " prefix, or text exactly equal to one of the two host messages.
/// </summary>
public class HttpResponseData {
	public const string ERROR = "Error message: ";
	public const string ERROR_CONNECT_HOST = "Cannot connect to destination host";
	public const string ERROR_RESOLVE_HOST = "Cannot resolve destination host";

	public const int GET_CONFIG = 1;
	public const int GET_RESOURCE = 2;
	public const int UPLOAD_AVATAR = 3;

	public int id;
	public string data;
	public HttpResponseData(int id, string data) {
		this.id = id;
		this.data = data;
	}
	public static bool IsError(string data) {
		return data.Contains (ERROR) || data.Equals (ERROR_CONNECT_HOST) || data.Equals (ERROR_RESOLVE_HOST);
	}
}

/*
 * Sends one GET or POST at a time through UnityWebRequest, as a coroutine run on
 * Game.main.netHandler, which also shows loading. When the request finishes, ProcessResponse
 * clears the busy flag and queues either the body text or an error string to Game.main under the
 * request's id. A call made while a request is in flight is dropped, not queued.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Networking;
using BaseDefine;
using System.Collections.Generic;
public class IHttpRequest {
	/// <summary>
	/// Id of the request in flight; -1 when idle.
	/// </summary>
	private int id = -1;
	private bool isLoading = false;
	public void GET(int id, string url) {
		if (isLoading) {
			return;
		}
		isLoading = true;
		this.id = id;
		Game.main.netHandler.ShowLoading (1f);
		Game.main.netHandler.StartCoroutine (WaitForHttpGet (url));
	}

	/// <summary>
	/// When true, the request URL and body text are written to the log.
	/// </summary>
	private bool allowLog = false;
	public void POST(int id, string url, WWWForm formData) {
		if (isLoading) {
			return;
		}
		isLoading = true;
		this.id = id;
		Game.main.netHandler.ShowLoading (1f);
		Game.main.netHandler.StartCoroutine (WaitForHttpPost (url, formData));
	}
	IEnumerator WaitForHttpGet(string url) {
		// The using block disposes the request only after ProcessResponse has read it.
		using (UnityWebRequest www = UnityWebRequest.Get(url)) {
			yield return www.SendWebRequest();
			ProcessResponse(www);
		}
	}
	IEnumerator WaitForHttpPost(string url, WWWForm formData) {
		using (UnityWebRequest www = UnityWebRequest.Post(url, formData))
		{
			yield return www.SendWebRequest();
			ProcessResponse(www);
		}
	}

	void ProcessResponse(UnityWebRequest www) {
		isLoading = false;
		string data = "";
		if (allowLog) {
			Debug.Log (www.url);
		}
		// A resolve failure queues exactly "Cannot resolve destination host", with no prefix. Any
		// other failure, such as an HTTP 404, queues "Error message: " plus the error text, which
		// HttpResponseData.IsError also matches.
		if (www.isNetworkError || www.isHttpError) {
			Debug.Log ("------- " + www.error);
			data = HttpResponseData.ERROR + www.error;
			if (www.error.Equals(HttpResponseData.ERROR_CONNECT_HOST)) {
				data = HttpResponseData.ERROR_CONNECT_HOST;
			} else if (www.error.Equals(HttpResponseData.ERROR_RESOLVE_HOST)) {
				data = HttpResponseData.ERROR_RESOLVE_HOST;
			}
		} else {
			data = www.downloadHandler.text;
			if (allowLog) {
				Debug.Log ("------- " + data);
			}
		}
		Game.main.QueueHttpResponseData (id, data);
		id = -1;
	}

	public void GetConfig() {
		// Counts attempts on Config.main before sending.
		Config.main.countConnect++;
		string url = string.Format("https://game-server.example:8000/api/server?os_type={0}&version={1}&pkn={2}", "android", "1.0.3", Constants.CP_CODE);
		GET (HttpResponseData.GET_CONFIG, url);
	}

	/// <summary>
	/// True means a server was found, not that a request started, since GET ignores calls while
	/// busy. The URL is the server's resource base followed by "res_android.php".
	/// </summary>
	public bool GetResource() {
		AssetHandler.main.countConnect++;
		string res = "res_";
		res += "android.php";
		ServerInfo server = Config.main.GetServer();
		if (server != null) {
			string url = server.resource + res;
			GET (HttpResponseData.GET_RESOURCE, url);
			return true;
		}
		return false;
	}
}

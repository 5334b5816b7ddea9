/*
 * Lazily created singleton that holds shared services. The constructor creates the socket session
 * and the HTTP helper. Camera, canvas, net handler, Facebook and purchase handlers are assigned
 * from outside. All the queue and scene methods forward to netHandler, so it must be set before
 * any of them is called.
 */
using UnityEngine;
using System.Collections.Generic;
public class Game {
	private static Game instance;
	public static Game main {
		get {
			if (instance == null) {
				instance = new Game();
			}
			return instance;
		}
	}

	public List<GameListener> listeners = new List<GameListener>();
	public ISocket session;
	public IHttpRequest http;

	/// <summary>
	/// Runs once, on the first access to main.
	/// </summary>
	public Game() {
		session = new ISocket ();
		http = new IHttpRequest ();
	}
	public ICamera iCamera {get; set;}
	public CanvasManager canvasManager {get; set;}
	public NetHandler netHandler {get; set;}
	public IFacebook FB {get; set;}
	public IPurchaser IAP {get; set;}
	public void QueueNetData(int id, object data){
		netHandler.QueueNetData(id, data);
	}
	public void QueueHttpResponseData(int id, string data) {
		netHandler.QueueHttpResponseData (id, data);
	}
	public void QueueSocketData(int serviceId, byte[] data) {
		netHandler.QueueSocketData(serviceId, data);
	}
	public void LoadScene(string nextscene, NetHandler.Callback onLoadSceneSuccess = null) {
		netHandler.LoadScene(nextscene, onLoadSceneSuccess);
	}
}

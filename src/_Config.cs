/*
 * Config is a lazily created single instance that Parse fills from a JSON document with the
 * facebook value and a server list, each server built from a host@port domain string. GetServer
 * returns the first server, or null before any has been parsed.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class ServerInfo
{
	public string host { get; private set; } = "";
	public int port { get; private set; } = -1;
	public int id { get; private set; } = -1;
	public int status { get; private set; } = 0;
	public string name { get; private set; } = "";
	public string resource { get; private set; } = "";

	public ServerInfo(string host, int port, int id, int status = 0, string name = "", string resource = "")
	{
		this.host = host;
		this.port = port;
		this.id = id;
		this.status = status;
		this.name = name;
		this.resource = resource; 
    }
}

public class Config
{
	private static Config instance;

	public int countConnect = 0;

	public static Config main
	{
		get
		{
			if (instance == null)
				instance = new Config();
			return instance;
		}
	}

	public string facebook { get; private set; }
	public string uploadAvatarUrl { get; private set; } = "https://upload.example/API/uploadAvatar.php";

	private List<ServerInfo> lstServer = new List<ServerInfo>();

	public ServerInfo GetServer()
	{
		if (lstServer.Count <= 0)
			return null;

		return lstServer[0];
	}

	public void Parse(string aJSON)
	{
		var jObj = JSON.Parse(aJSON);

		facebook = jObj["facebook"].Value;

		var jsonArr = jObj["server"].AsArray;
		// Cleared before servers are added, so each Parse replaces the previous list.
		lstServer.Clear();

		foreach (JSONNode jsonServer in jsonArr)
		{
			string resource = jsonServer["resource"].Value;
			int id = jsonServer["id"].AsInt;
			// The domain needs non-empty parts on both sides of @, or domain[1] fails.
			string[] domain = jsonServer["domain"].Value.Split(new string[] { "@" }, System.StringSplitOptions.RemoveEmptyEntries);
			int port = -1;
			// TryParse writes 0 on failure, so a non-numeric port ends up 0 rather than -1.
			int.TryParse(domain[1], out port);
			string host = domain[0];
			lstServer.Add(new ServerInfo(host, port, id, 0, "", resource));
		}
    }
}

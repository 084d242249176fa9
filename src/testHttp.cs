using UnityEngine;
using System;
using System.Collections;
using LitJson;

/// <summary>
/// Client of the account server: looks up or creates the server account of a local uid. Replies
/// are JSON with "staut" (1 = done) and "AccountID" ("-1" = no account).
/// </summary>
public class testHttp {

	private static testHttp _instance;
	private static string url = "http://gateway.example/api/";
	private MonoComponent mono;

	public static testHttp GetInstance()
	{
		if(_instance == null)
		{
			_instance = new testHttp();
			// The requests run as coroutines on an object kept across scenes.
			GameObject obj = new GameObject("testHttp");
			UnityEngine.Object.DontDestroyOnLoad(obj);
			_instance.mono = obj.AddComponent<MonoComponent>();
		}
		return _instance;
	}

	public void getsave(string uid, Action<JsonData> callback)
	{
		mono.StartCoroutine(Request(url + "getsave?uid=" + uid, callback));
	}

	public void CreateNewCharacter(string uid, Action<JsonData> callback)
	{
		mono.StartCoroutine(Request(url + "createcharacter?uid=" + uid, callback));
	}

	IEnumerator Request(string u, Action<JsonData> callback)
	{
		WWW www = new WWW(u);
		Debug.Log(u);
		yield return www;
		if(www.error != null)
		{
			Debug.LogError(www.error);
		}
		else
		{
			callback(JsonMapper.ToObject(www.text));
		}
	}
}

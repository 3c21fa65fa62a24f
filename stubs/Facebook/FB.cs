// Stands in for the Facebook SDK for Unity (sign-in): FB, FBResult and the Facebook namespace's delegates and HttpMethod.
// FB.Login signs in the account that FACEBOOK_USER_NAME / FACEBOOK_USER_EMAIL name (read at each login), cancelled when neither is set;
// FB.API answers /me (name, email) and the picture (a blank texture) on the next frame; AppRequest answers cancelled.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Facebook;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod {
		GET
	}
}

public class FBResult {
	internal FBResult(string text, string error = null) {
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; internal set; }
}

public sealed class FB {
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
		IsInitialized = true;
		if (onInitComplete != null) {
			onInitComplete();
		}
	}

	public static void Login(string scope, FacebookDelegate callback) {
		IsLoggedIn = Setting("FACEBOOK_USER_NAME") != null || Setting("FACEBOOK_USER_EMAIL") != null;
		Answer(callback, new FBResult(IsLoggedIn ? "{\"is_logged_in\":true}" : "{\"cancelled\":true}"));
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback) {
		FBResult result;
		if (!IsLoggedIn) {
			result = new FBResult(string.Empty, "not logged in");
		} else if (query.Contains("picture")) {
			result = new FBResult(string.Empty);
			result.Texture = new Texture2D(Size(query, "width"), Size(query, "height"));
		} else {
			Dictionary<string, string> me = new Dictionary<string, string>();
			if (Setting("FACEBOOK_USER_NAME") != null) {
				me["name"] = Setting("FACEBOOK_USER_NAME");
			}
			if (Setting("FACEBOOK_USER_EMAIL") != null) {
				me["email"] = Setting("FACEBOOK_USER_EMAIL");
			}
			result = new FBResult(JsonConvert.SerializeObject(me));
		}
		// the answer comes on the next frame, as the SDK's web requests do
		EngineHost.NextFrame(() => Answer(callback, result));
	}

	/// <summary>
	/// This stub ignores every argument and always answers cancelled at once, while the Facebook
	/// SDK shows a request dialog and reports the user's choice.
	/// </summary>
	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback) {
		Answer(callback, new FBResult("{\"cancelled\":true}"));
	}

	static string Setting(string name) {
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? null : value;
	}

	static int Size(string query, string name) {
		Match m = Regex.Match(query, name + "=([0-9]+)");
		return m.Success ? int.Parse(m.Groups[1].Value) : 50;
	}

	static void Answer(FacebookDelegate callback, FBResult result) {
		if (callback != null) {
			callback(result);
		}
	}
}

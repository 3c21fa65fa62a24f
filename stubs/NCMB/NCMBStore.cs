// Stands in for the NCMB data store server (NIFTY Cloud mobile backend): the in-memory classes behind the SDK stand-in, and the host's controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace NCMB {
	public static class NCMBStore {
		// when true every call fails with ErrorCode "1" (a network error)
		public static bool networkDown;

		static Dictionary<string, List<NCMBObject>> classes = new Dictionary<string, List<NCMBObject>>();
		static Dictionary<string, string> passwords = new Dictionary<string, string>();
		static Random random = new Random();

		// clears every class and user, logs out, then seeds the classes of the master data file
		public static void Load(string masterDataPath) {
			classes.Clear();
			passwords.Clear();
			NCMBUser.CurrentUser = null;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(masterDataPath))) {
				foreach (JsonProperty table in doc.RootElement.EnumerateObject()) {
					foreach (JsonElement row in table.Value.EnumerateArray()) {
						NCMBObject obj = new NCMBObject(table.Name);
						foreach (JsonProperty field in row.EnumerateObject()) {
							obj.Add(field.Name, FromJson(field.Value));
						}
						Save(obj);
					}
				}
			}
		}

		static object FromJson(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) {
					list.Add(FromJson(item));
				}
				return list;
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) {
					dict[p.Name] = FromJson(p.Value);
				}
				return dict;
			default: return null;
			}
		}

		// a value as the server keeps it and sends it back: integers as long, decimals as double, arrays as ArrayList (always a fresh copy)
		internal static object Copy(object v) {
			if (v == null || v is string || v is bool || v is DateTime) {
				return v;
			}
			if (v is int || v is long || v is short || v is byte || v is uint) {
				return Convert.ToInt64(v);
			}
			if (v is float || v is double || v is decimal) {
				return Convert.ToDouble(v);
			}
			if (v is IDictionary) {
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (DictionaryEntry entry in (IDictionary)v) {
					dict[entry.Key.ToString()] = Copy(entry.Value);
				}
				return dict;
			}
			if (v is IEnumerable) {
				ArrayList list = new ArrayList();
				foreach (object item in (IEnumerable)v) {
					list.Add(Copy(item));
				}
				return list;
			}
			return v;
		}

		internal static NCMBException Check() {
			return networkDown ? new NCMBException("1", "network error") : null;
		}

		internal static List<NCMBObject> Class(string className) {
			List<NCMBObject> list;
			if (!classes.TryGetValue(className, out list)) {
				list = new List<NCMBObject>();
				classes[className] = list;
			}
			return list;
		}

		static NCMBObject Stored(NCMBObject obj) {
			return Class(obj.className).Find(o => o.ObjectId == obj.ObjectId);
		}

		// a field as queries see it, objectId, createDate and updateDate included
		internal static object Field(NCMBObject stored, string key) {
			switch (key) {
			case "objectId": return stored.ObjectId;
			case "createDate": return stored.CreateDate;
			case "updateDate": return stored.UpdateDate;
			}
			object v;
			stored.fields.TryGetValue(key, out v);
			return v;
		}

		// a copy of a stored record, handed out by queries and logins
		internal static T CopyOut<T>(NCMBObject stored) where T : NCMBObject {
			NCMBObject obj = (typeof(T) == typeof(NCMBUser)) ? new NCMBUser() : new NCMBObject(stored.className);
			Fill(obj, stored);
			return (T)obj;
		}

		static void Fill(NCMBObject obj, NCMBObject stored) {
			obj.ObjectId = stored.ObjectId;
			obj.CreateDate = stored.CreateDate;
			obj.UpdateDate = stored.UpdateDate;
			obj.fields.Clear();
			foreach (KeyValuePair<string, object> field in stored.fields) {
				obj.fields[field.Key] = Copy(field.Value);
			}
			obj.changed.Clear();
			obj.increments.Clear();
		}

		// new object: every field; stored one: the fields set since, then the increments on the stored values
		internal static NCMBException Save(NCMBObject obj) {
			NCMBException error = Check();
			if (error != null) {
				return error;
			}
			DateTime now = DateTime.UtcNow;
			NCMBObject stored;
			List<string> keys;
			if (obj.ObjectId == null) {
				stored = new NCMBObject(obj.className);
				stored.ObjectId = NewId();
				stored.CreateDate = now;
				Class(obj.className).Add(stored);
				obj.ObjectId = stored.ObjectId;
				obj.CreateDate = now;
				keys = new List<string>(obj.fields.Keys);
			} else {
				stored = Stored(obj);
				if (stored == null) {
					return new NCMBException("E404001", "no such record in the store");
				}
				keys = new List<string>(obj.changed);
			}
			foreach (string key in keys) {
				stored.fields[key] = Copy(obj.fields[key]);
			}
			foreach (KeyValuePair<string, long> inc in obj.increments) {
				if (!keys.Contains(inc.Key)) {
					object v;
					stored.fields.TryGetValue(inc.Key, out v);
					stored.fields[inc.Key] = Convert.ToInt64(v) + inc.Value;
					keys.Add(inc.Key);
				}
			}
			foreach (string key in keys) {
				obj.fields[key] = Copy(stored.fields[key]);
			}
			NCMBUser user = obj as NCMBUser;
			if (user != null && user.Password != null) {
				passwords[stored.ObjectId] = user.Password;
			}
			stored.UpdateDate = now;
			obj.UpdateDate = now;
			obj.changed.Clear();
			obj.increments.Clear();
			return null;
		}

		internal static NCMBException Fetch(NCMBObject obj) {
			NCMBException error = Check();
			if (error != null) {
				return error;
			}
			NCMBObject stored = Stored(obj);
			if (stored == null) {
				return new NCMBException("E404001", "no such record in the store");
			}
			Fill(obj, stored);
			return null;
		}

		internal static NCMBException SignUp(NCMBUser user) {
			NCMBException error = Check();
			if (error != null) {
				return error;
			}
			foreach (NCMBObject stored in Class("user")) {
				if (Equals(Field(stored, "userName"), user.UserName) || user.Email != null && Equals(Field(stored, "mailAddress"), user.Email)) {
					return new NCMBException("E409001", "that user name or mail address is taken");
				}
			}
			return Save(user);
		}

		internal static NCMBUser LogIn(string userName, string password) {
			foreach (NCMBObject stored in Class("user")) {
				string kept;
				if (Equals(Field(stored, "userName"), userName) && passwords.TryGetValue(stored.ObjectId, out kept) && kept == password) {
					return CopyOut<NCMBUser>(stored);
				}
			}
			return null;
		}

		static string NewId() {
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			char[] id = new char[16];
			for (int i = 0; i < id.Length; i++) {
				id[i] = chars[random.Next(chars.Length)];
			}
			return new string(id);
		}
	}
}

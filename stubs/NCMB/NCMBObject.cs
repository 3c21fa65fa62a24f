// Stands in for the NCMB SDK's NCMBObject: one record of a data store class, saved to and fetched from the in-memory store (NCMBStore).
using System;
using System.Collections.Generic;

namespace NCMB {
	public delegate void NCMBCallback(NCMBException error);

	public class NCMBObject {
		internal string className;
		internal Dictionary<string, object> fields = new Dictionary<string, object>();
		internal HashSet<string> changed = new HashSet<string>();
		internal Dictionary<string, long> increments = new Dictionary<string, long>();

		public NCMBObject(string className) {
			this.className = className;
		}

		public string ObjectId { get; internal set; }
		public DateTime? CreateDate { get; internal set; }
		public DateTime? UpdateDate { get; internal set; }
		// not kept: the store has no access rights
		public NCMBACL ACL { set { } }

		public object this[string key] {
			get { return fields[key]; }
			set {
				fields[key] = value;
				changed.Add(key);
				increments.Remove(key);
			}
		}

		public void Add(string key, object value) {
			fields.Add(key, value);
			changed.Add(key);
		}

		public bool ContainsKey(string key) {
			return fields.ContainsKey(key);
		}

		// added to the stored value when saved; the local value changes at once
		public void Increment(string key, long amount) {
			object now;
			fields.TryGetValue(key, out now);
			fields[key] = Convert.ToInt64(now) + amount;
			if (!changed.Contains(key)) {
				long before;
				increments.TryGetValue(key, out before);
				increments[key] = before + amount;
			}
		}

		public void SaveAsync(NCMBCallback callback = null) {
			// The record is saved before this returns and only the callback waits a frame. The SDK
			// saves over the network.
			NCMBException error = NCMBStore.Save(this);
			if (callback != null) {
				UnityEngine.EngineHost.NextFrame(() => callback(error));
			}
		}

		public void FetchAsync(NCMBCallback callback) {
			NCMBException error = NCMBStore.Fetch(this);
			if (callback != null) {
				UnityEngine.EngineHost.NextFrame(() => callback(error));
			}
		}
	}

	public class NCMBACL {
		public NCMBACL(string objectId) {
		}
	}
}

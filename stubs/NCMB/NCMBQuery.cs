// Stands in for the NCMB SDK's NCMBQuery: conditions, order and limit over one class of the in-memory store (NCMBStore); finds copies, never the stored records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NCMB {
	public delegate void NCMBQueryCallback<T>(List<T> objects, NCMBException error);

	public class NCMBQuery<T> where T : NCMBObject {
		string className;
		List<Predicate<NCMBObject>> conditions = new List<Predicate<NCMBObject>>();
		List<KeyValuePair<string, bool>> order = new List<KeyValuePair<string, bool>>();

		public NCMBQuery(string className) {
			this.className = className;
			Limit = 100;
		}

		public int Limit { get; set; }

		public void WhereEqualTo(string key, object value) {
			object v = NCMBStore.Copy(value);
			conditions.Add(o => Equals(NCMBStore.Copy(NCMBStore.Field(o, key)), v));
		}

		public void WhereContainedIn(string key, IEnumerable values) {
			ArrayList list = (ArrayList)NCMBStore.Copy(values);
			conditions.Add(o => list.Contains(NCMBStore.Copy(NCMBStore.Field(o, key))));
		}

		public void OrderByDescending(string key) {
			order.Clear();
			AddDescendingOrder(key);
		}

		public void AddAscendingOrder(string key) {
			order.Add(new KeyValuePair<string, bool>(key, false));
		}

		public void AddDescendingOrder(string key) {
			order.Add(new KeyValuePair<string, bool>(key, true));
		}

		public void FindAsync(NCMBQueryCallback<T> callback) {
			List<T> found = new List<T>();
			// The search runs before this returns and only the callback waits a frame. The SDK
			// asks the server.
			NCMBException error = NCMBStore.Check();
			if (error == null) {
				IEnumerable<NCMBObject> rows = NCMBStore.Class(className).Where(o => conditions.TrueForAll(c => c(o)));
				foreach (NCMBObject row in rows.OrderBy(o => o, Comparer<NCMBObject>.Create(Compare)).Take(Limit)) {
					found.Add(NCMBStore.CopyOut<T>(row));
				}
			}
			UnityEngine.EngineHost.NextFrame(() => callback(found, error));
		}

		int Compare(NCMBObject a, NCMBObject b) {
			foreach (KeyValuePair<string, bool> key in order) {
				int c = CompareValues(NCMBStore.Field(a, key.Key), NCMBStore.Field(b, key.Key));
				if (c != 0) {
					return key.Value ? -c : c;
				}
			}
			return 0;
		}

		static int CompareValues(object a, object b) {
			if (a == null || b == null) {
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			}
			if (a is string || b is string) {
				return string.CompareOrdinal(a.ToString(), b.ToString());
			}
			if (a is DateTime && b is DateTime) {
				return ((DateTime)a).CompareTo((DateTime)b);
			}
			return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
		}
	}
}

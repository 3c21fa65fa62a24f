// Stands in for the Facebook SDK's Facebook.MiniJSON.Json: JSON text to Dictionary<string, object> / List<object> / long / double / string / bool, through Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			if (json == null) {
				return null;
			}
			try {
				return Plain(JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None }));
			} catch (JsonReaderException) {
				return null;
			}
		}

		static object Plain(JToken token) {
			switch (token.Type) {
			case JTokenType.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JProperty p in ((JObject)token).Properties()) {
					dict[p.Name] = Plain(p.Value);
				}
				return dict;
			case JTokenType.Array:
				List<object> list = new List<object>();
				foreach (JToken item in (JArray)token) {
					list.Add(Plain(item));
				}
				return list;
			case JTokenType.Integer: return token.Value<long>();
			case JTokenType.Float: return token.Value<double>();
			case JTokenType.Null: return null;
			default: return ((JValue)token).Value;
			}
		}
	}
}

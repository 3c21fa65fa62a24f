// Stands in for the NCMB SDK's NCMBUser: a record of class "user" with sign-up, log-in, log-out and password reset against the in-memory store (NCMBStore).
namespace NCMB {
	public class NCMBUser : NCMBObject {
		public static NCMBUser CurrentUser { get; internal set; }

		public NCMBUser() : base("user") {
		}

		public string UserName {
			get { return Text("userName"); }
			set { this["userName"] = value; }
		}

		public string Email {
			get { return Text("mailAddress"); }
			set { this["mailAddress"] = value; }
		}

		// kept by the store beside the record, never in its fields
		public string Password { internal get; set; }

		string Text(string key) {
			object v;
			fields.TryGetValue(key, out v);
			return (string)v;
		}

		public void SignUpAsync(NCMBCallback callback) {
			NCMBException error = NCMBStore.SignUp(this);
			if (error == null) {
				CurrentUser = this;
			}
			if (callback != null) {
				UnityEngine.EngineHost.NextFrame(() => callback(error));
			}
		}

		public static void LogInAsync(string userName, string password, NCMBCallback callback) {
			NCMBException error = NCMBStore.Check();
			if (error == null) {
				NCMBUser user = NCMBStore.LogIn(userName, password);
				if (user == null) {
					error = new NCMBException(NCMBException.INCORRECT_PASSWORD, "wrong user name or password");
				} else {
					CurrentUser = user;
				}
			}
			if (callback != null) {
				UnityEngine.EngineHost.NextFrame(() => callback(error));
			}
		}

		public static void LogOutAsync(NCMBCallback callback) {
			NCMBException error = NCMBStore.Check();
			if (error == null) {
				CurrentUser = null;
			}
			if (callback != null) {
				UnityEngine.EngineHost.NextFrame(() => callback(error));
			}
		}

		/// <summary>
		/// Only checks that some stored user has this mail address and sends no mail, unlike the
		/// real SDK, whose server mails a password reset.
		/// </summary>
		public static void RequestPasswordResetAsync(string email, NCMBCallback callback) {
			NCMBException error = NCMBStore.Check();
			if (error == null && NCMBStore.Class("user").Find(u => Equals(NCMBStore.Field(u, "mailAddress"), email)) == null) {
				error = new NCMBException("E404001", "no user has that mail address");
			}
			if (callback != null) {
				UnityEngine.EngineHost.NextFrame(() => callback(error));
			}
		}

		public static NCMBQuery<NCMBUser> GetQuery() {
			return new NCMBQuery<NCMBUser>("user");
		}
	}
}

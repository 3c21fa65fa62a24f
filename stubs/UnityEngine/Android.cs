// Stands in for Unity's AndroidJavaClass and AndroidJavaObject: there is no Java VM here; calls are logged and answer nothing.
using System;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		readonly string className;

		public AndroidJavaObject(string className) {
			this.className = className;
		}

		public T GetStatic<T>(string fieldName) {
			Debug.Log("Android: " + className + "." + fieldName + " (no Java VM)");
			// Gives default(T), where Unity reads the Java field.
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args) {
			Debug.Log("Android: " + className + "." + methodName + "() (no Java VM)");
		}

		public void Dispose() {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}
	}
}

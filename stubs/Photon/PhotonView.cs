// Stands in for Photon Unity Networking's PhotonView, PunRPC, PhotonTargets, Photon.MonoBehaviour and the GetPhotonView extension.
// With no other client, an RPC to All or to the master (this client) calls at once the [PunRPC] method of that name on the
// scripts of the view's GameObject; an RPC to Others reaches nobody.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public enum PhotonTargets {
	All,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered,
	AllBufferedViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute {
}

public class PhotonView : UnityEngine.MonoBehaviour {
	// 0: a scene object, which the master client owns.
	public int ownerId;

	public bool isMine {
		get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered)
			return;
		if (parameters == null)
			parameters = new object[0];
		// AllBufferedViaServer also runs here at once. In PUN the sender runs it only when the
		// server echoes it back.
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && m.GetParameters().Length == parameters.Length) {
					found = true;
					object result;
					try {
						result = m.Invoke(mb, parameters);
					} catch (TargetInvocationException e) {
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
						throw;
					}
					if (result is IEnumerator)
						mb.StartCoroutine((IEnumerator)result);
				}
		if (!found)
			Debug.LogError("RPC " + methodName + ": no script on " + name + " has a [PunRPC] method of that name taking " + parameters.Length + " arguments");
	}
}

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView {
			get { return GetComponent<PhotonView>(); }
		}
	}
}

public static class Extensions {
	public static PhotonView GetPhotonView(this GameObject go) {
		return go.GetComponent<PhotonView>();
	}
}

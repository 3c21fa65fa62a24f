// Stands in for Photon Unity Networking's PhotonNetwork, rooms, players and ExitGames.Client.Photon.Hashtable: one client and no server.
// Connecting joins the lobby; this client creates, joins and leaves rooms and is the master of the room it is in. The room list holds
// the rooms that have players: this client's own and those the host declares for other players (PhotonHost). Callbacks are sent to
// every active script on the next frame (EngineHost.NextFrame), held while isMessageQueueRunning is false.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ConnectionState {
	Disconnected,
	Connecting,
	Connected
}

public static class PhotonNetwork {
	internal static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

	public static ConnectionState connectionState { get; private set; }
	public static Room room { get; private set; }
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
	public static bool isMessageQueueRunning = true;

	public static bool isMasterClient {
		get { return room != null; }
	}

	public static bool ConnectUsingSettings(string gameVersion) {
		if (connectionState != ConnectionState.Disconnected)
			return false;
		connectionState = ConnectionState.Connecting;
		Later(() => {
			connectionState = ConnectionState.Connected;
			JoinedLobby();
		});
		return true;
	}

	// Rooms with players that the lobby lists.
	public static RoomInfo[] GetRoomList() {
		List<RoomInfo> list = new List<RoomInfo>();
		foreach (Room r in rooms.Values)
			if (r.playerCount > 0 && r.visible)
				list.Add(r);
		return list.ToArray();
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
		Later(() => {
			if (rooms.ContainsKey(roomName)) {
				Send("OnPhotonCreateRoomFailed");
				return;
			}
			Room r = new Room(roomName, roomOptions.maxPlayers, roomOptions.isVisible, roomOptions.isOpen, roomOptions.customRoomProperties);
			rooms[roomName] = r;
			Enter(r);
		});
		return true;
	}

	public static bool JoinRoom(string roomName) {
		Later(() => {
			Room r;
			if (!rooms.TryGetValue(roomName, out r) || !r.open || r.maxPlayers > 0 && r.playerCount >= r.maxPlayers) {
				Send("OnPhotonJoinRoomFailed");
				return;
			}
			Enter(r);
		});
		return true;
	}

	public static bool LeaveRoom() {
		Later(() => {
			if (room == null)
				return;
			room.playerCount--;
			if (room.playerCount <= 0)
				rooms.Remove(room.name);
			room = null;
			JoinedLobby();
		});
		return true;
	}

	// Prefabs come from Resources.Load (EngineHost.RegisterPrefab); this client owns the copy.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) {
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) {
			Debug.LogError("PhotonNetwork.Instantiate: no prefab " + prefabName + " (the host registers prefabs with EngineHost.RegisterPrefab)");
			return null;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		PhotonView view = go.GetComponent<PhotonView>() ?? go.AddComponent<PhotonView>();
		view.ownerId = player.ID;
		return go;
	}

	public static void Destroy(GameObject targetGo) {
		UnityEngine.Object.Destroy(targetGo);
	}

	// No other client keeps this client's buffered RPCs.
	public static void RemoveRPCs(PhotonPlayer targetPlayer) {
	}

	static void Enter(Room r) {
		r.playerCount++;
		room = r;
		Send("OnJoinedRoom");
	}

	static void JoinedLobby() {
		Send("OnJoinedLobby");
		Send("OnReceivedRoomListUpdate");
	}

	// Held while isMessageQueueRunning is false: put off to the frame after.
	internal static void Later(Action action) {
		EngineHost.NextFrame(() => {
			if (isMessageQueueRunning)
				action();
			else
				Later(action);
		});
	}

	// A callback to every active script, once per GameObject as SendMessage reaches all of its scripts.
	internal static void Send(string callback) {
		HashSet<GameObject> sent = new HashSet<GameObject>();
		foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
			if (sent.Add(mb.gameObject))
				mb.gameObject.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
	}

	internal static void Reset() {
		rooms.Clear();
		connectionState = ConnectionState.Disconnected;
		room = null;
		player = new PhotonPlayer();
		isMessageQueueRunning = true;
	}
}

// Host controls: the rooms other players are in, and a clean state for tests.
public static class PhotonHost {
	// A room with players other than this client; the lobby hears of it on the next frame.
	public static Room AddRoom(string name, int playerCount, int maxPlayers, ExitGames.Client.Photon.Hashtable customProperties) {
		Room r = new Room(name, maxPlayers, true, true, customProperties);
		r.playerCount = playerCount;
		PhotonNetwork.rooms[name] = r;
		PhotonNetwork.Later(() => {
			if (PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.room == null)
				PhotonNetwork.Send("OnReceivedRoomListUpdate");
		});
		return r;
	}

	public static void Reset() {
		PhotonNetwork.Reset();
	}
}

public class PhotonPlayer {
	public readonly int ID = 1;
	public readonly ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet) {
		customProperties.Merge(propertiesToSet);
	}
}

public class RoomInfo {
	public string name { get; private set; }
	public int playerCount { get; internal set; }
	public int maxPlayers { get; private set; }
	public ExitGames.Client.Photon.Hashtable customProperties { get; private set; }
	internal bool visible;
	internal bool open;

	internal RoomInfo(string name, int maxPlayers, bool visible, bool open, ExitGames.Client.Photon.Hashtable customProperties) {
		this.name = name;
		this.maxPlayers = maxPlayers;
		this.visible = visible;
		this.open = open;
		this.customProperties = new ExitGames.Client.Photon.Hashtable();
		this.customProperties.Merge(customProperties);
	}

	public override string ToString() {
		return "Room: '" + name + "' " + playerCount + "/" + maxPlayers + " players";
	}
}

public class Room : RoomInfo {
	internal Room(string name, int maxPlayers, bool visible, bool open, ExitGames.Client.Photon.Hashtable customProperties)
		: base(name, maxPlayers, visible, open, customProperties) {
	}

	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet) {
		customProperties.Merge(propertiesToSet);
	}
}

public class RoomOptions {
	public bool isVisible = true;
	public bool isOpen = true;
	public byte maxPlayers;
	public ExitGames.Client.Photon.Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class TypedLobby {
	public static readonly TypedLobby Default = new TypedLobby();
}

namespace ExitGames.Client.Photon {
	// A missing key reads as null.
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get {
				object value;
				TryGetValue(key, out value);
				return value;
			}
		}

		internal void Merge(Hashtable values) {
			if (values == null)
				return;
			foreach (KeyValuePair<object, object> pair in values)
				base[pair.Key] = pair.Value;
		}
	}
}

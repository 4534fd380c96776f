// Stands in for Unity 4's legacy networking (Network, NetworkView, [RPC]): one peer over loopback TCP.
// Wire: length-prefixed UTF-8 strings (BinaryWriter.Write(string)), one per message:
//   "I|viewId|prefabPath|x|y|z|qx|qy|qz|qw"  instantiate the prefab as the sender's object
//   "R|viewId|method|i:5|s:text"             call an [RPC] method (string args escaped)
//   "D"                                      the sender disconnects
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }

	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, AlreadyConnectedToServer = 16, CreateSocketOrThreadFailure = -1 }

	public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

	public struct NetworkPlayer
	{
		internal int index;
		public override int GetHashCode() { return index; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override string ToString() { return index.ToString(); }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public class NetworkView : Behaviour
	{
		// Not serialized, so a copy made by Instantiate starts unassigned and claims Network's pending id.
		internal int viewId;
		internal bool mine;
		internal int owner;

		public bool isMine { get { Network.Claim(this); return mine; } }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Network.Claim(this);
			Network.SendRPC(this, name, mode, args ?? new object[0]);
		}
	}

	public static class Network
	{
		static NetworkPeerType type = NetworkPeerType.Disconnected;
		static readonly ConcurrentQueue<KeyValuePair<int, string>> inbox = new ConcurrentQueue<KeyValuePair<int, string>>();
		static readonly Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
		static readonly List<KeyValuePair<int, string>> buffered = new List<KeyValuePair<int, string>>();
		static TcpListener listener;
		static TcpClient peer;
		static BinaryWriter writer;
		static bool linked;
		static int session, nextId, peerIndex;
		static int pendingId, pendingOwner;
		static bool pendingMine;

		public static NetworkPeerType peerType { get { return type; } }
		public static bool isServer { get { return type == NetworkPeerType.Server; } }
		public static bool isClient { get { return type == NetworkPeerType.Client; } }

		/// <summary>
		/// The connections and useNat arguments are ignored. The stub listens only on the loopback
		/// address and serves one client at a time. Unity's server accepts up to the given number
		/// of connections on the machine's network interfaces and can use NAT punchthrough.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if(type != NetworkPeerType.Disconnected)
				return NetworkConnectionError.AlreadyConnectedToServer;
			try
			{
				listener = new TcpListener(IPAddress.Loopback, listenPort);
				listener.Start();
			}
			catch(SocketException e)
			{
				Debug.LogError("Network.InitializeServer: " + e.Message);
				listener = null;
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			Begin(NetworkPeerType.Server);
			Post(-1, "M|OnServerInitialized");
			TcpListener l = listener;
			int s = session;
			Run(() => {
				// One peer at a time; after it leaves the host accepts the next.
				while(true)
				{
					TcpClient c;
					try { c = l.AcceptTcpClient(); } catch(Exception) { return; }
					lock(inbox)
					{
						if(s != session || peer != null) { c.Close(); continue; }
						peer = c;
					}
					Post(s, "+");
					Read(c, s);
				}
			});
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string ip, int remotePort)
		{
			if(type != NetworkPeerType.Disconnected)
				return NetworkConnectionError.AlreadyConnectedToServer;
			Begin(NetworkPeerType.Connecting);
			int s = session;
			Run(() => {
				var c = new TcpClient();
				try { c.Connect(ip, remotePort); }
				catch(Exception) { c.Close(); Post(s, "!"); return; }
				lock(inbox)
				{
					if(s != session) { c.Close(); return; }
					peer = c;
				}
				Post(s, "+");
				Read(c, s);
			});
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			NetworkPeerType was = type;
			if(was == NetworkPeerType.Disconnected)
				return;
			Send("D");
			Close();
			// Unity tells the side that disconnects too.
			if(was != NetworkPeerType.Connecting)
				Post(-1, "M|OnDisconnectedFromServer");
		}

		/// <summary>
		/// The group argument is ignored here. The peer can rebuild the object only when the prefab
		/// was loaded from Resources, whereas Unity's Network.Instantiate works with any prefab
		/// reference and uses the group to filter messages.
		/// </summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			GameObject go = prefab is Component ? ((Component)prefab).gameObject : prefab as GameObject;
			string path = go.assetPath;
			// Server ids are odd and client ids even, so the two peers never hand out the same id.
			int id = (++nextId) * 2 - (isServer ? 1 : 0);
			string msg = "I|" + id + "|" + Uri.EscapeDataString(path ?? "") + "|" + F(position.x) + "|" + F(position.y) + "|" + F(position.z)
				+ "|" + F(rotation.x) + "|" + F(rotation.y) + "|" + F(rotation.z) + "|" + F(rotation.w);
			if(path == null)
				Debug.LogError("Network.Instantiate: " + go.name + " was not loaded from Resources; the peer cannot create it");
			else
			{
				// As Unity does, the host's instantiations are buffered for a client that connects later.
				if(isServer)
					buffered.Add(new KeyValuePair<int, string>(id, msg));
				Send(msg);
			}
			// Sent first, as Unity does, so RPCs from the copy's Awake reach an object the peer has made.
			return Spawn(go, position, rotation, id, true, isServer ? 0 : peerIndex);
		}

		/// <summary>
		/// Here this drops the buffered instantiations owned by that player, and those whose view
		/// is gone or already cleared. Unity removes every buffered RPC the player sent.
		/// </summary>
		public static void RemoveRPCs(NetworkPlayer player)
		{
			NetworkView v;
			buffered.RemoveAll(b => !views.TryGetValue(b.Key, out v) || v == null || v.owner == player.index);
		}

		public static void DestroyPlayerObjects(NetworkPlayer player)
		{
			foreach(NetworkView v in new List<NetworkView>(views.Values))
			{
				if(v != null && v.owner == player.index)
				{
					views.Remove(v.viewId);
					Object.Destroy(v.gameObject);
				}
			}
		}

		// For Host.Reset: drop the session without any message.
		internal static void Reset()
		{
			Send("D");
			Close();
			KeyValuePair<int, string> item;
			while(inbox.TryDequeue(out item)) { }
		}

		internal static void Claim(NetworkView view)
		{
			if(view.viewId != 0 || pendingId == 0)
				return;
			view.viewId = pendingId;
			view.mine = pendingMine;
			view.owner = pendingOwner;
			views[view.viewId] = view;
		}

		internal static void SendRPC(NetworkView view, string name, RPCMode mode, object[] args)
		{
			// RPCs are never buffered for a later client here, so AllBuffered acts as All and
			// OthersBuffered as Others. Unity stores buffered calls and replays them to players
			// who connect afterwards. Every mode sends the message to the single peer, and only
			// All and AllBuffered also run it locally first.
			if(mode == RPCMode.All || mode == RPCMode.AllBuffered)
				Call(view, name, args);
			string msg = "R|" + view.viewId + "|" + name;
			// Only int and string arguments travel. Unity also accepts float, Vector3, Quaternion,
			// NetworkPlayer and NetworkViewID, but here those are logged as errors and left out of
			// the message.
			foreach(object a in args)
			{
				if(a is int)
					msg += "|i:" + a;
				else if(a is string)
					msg += "|s:" + Uri.EscapeDataString((string)a);
				else
					Debug.LogError("Network RPC " + name + ": unsupported argument " + a);
			}
			Send(msg);
		}

		static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, int id, bool mine, int owner)
		{
			if(prefab.GetComponent<NetworkView>() == null)
				prefab.AddComponent<NetworkView>();
			pendingId = id;
			pendingMine = mine;
			pendingOwner = owner;
			try
			{
				var copy = (GameObject)Object.Instantiate(prefab, position, rotation);
				Claim(copy.GetComponent<NetworkView>());
				return copy;
			}
			finally
			{
				pendingId = 0;
			}
		}

		static void Pump()
		{
			KeyValuePair<int, string> item;
			while(inbox.TryDequeue(out item))
			{
				if(item.Key == -1 || item.Key == session)
					Handle(item.Value);
			}
		}

		static void Handle(string msg)
		{
			string[] f = msg.Split('|');
			switch(f[0])
			{
			case "M":
				Broadcast(f[1], null);
				break;
			case "+":
				linked = true;
				if(isServer)
				{
					peerIndex++;
					foreach(KeyValuePair<int, string> b in buffered)
					{
						NetworkView v;
						if(views.TryGetValue(b.Key, out v) && v != null)
							Send(b.Value);
					}
				}
				else
				{
					type = NetworkPeerType.Client;
					peerIndex = 1;
					Broadcast("OnConnectedToServer", null);
				}
				break;
			case "!":
				Close();
				Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
				break;
			case "D":
				if(isServer)
				{
					// The host keeps listening; the client's objects stay until DestroyPlayerObjects.
					lock(inbox)
					{
						if(peer != null)
							peer.Close();
						peer = null;
					}
					linked = false;
					writer = null;
					var p = new NetworkPlayer();
					p.index = peerIndex;
					Broadcast("OnPlayerDisconnected", p);
				}
				else
				{
					Close();
					Broadcast("OnDisconnectedFromServer", null);
				}
				break;
			case "I":
				var prefab = Resources.Load(Uri.UnescapeDataString(f[2])) as GameObject;
				if(prefab == null)
				{
					Debug.LogError("Network: no prefab at " + Uri.UnescapeDataString(f[2]));
					break;
				}
				Spawn(prefab, new Vector3(P(f[3]), P(f[4]), P(f[5])), new Quaternion(P(f[6]), P(f[7]), P(f[8]), P(f[9])),
					int.Parse(f[1]), false, isServer ? peerIndex : 0);
				break;
			case "R":
				NetworkView view;
				if(!views.TryGetValue(int.Parse(f[1]), out view) || view == null)
				{
					Debug.LogError("Network: RPC " + f[2] + " for unknown view " + f[1]);
					break;
				}
				var args = new object[f.Length - 3];
				for(int i = 0; i < args.Length; i++)
				{
					string a = f[i + 3];
					args[i] = a.StartsWith("i:") ? (object)int.Parse(a.Substring(2)) : Uri.UnescapeDataString(a.Substring(2));
				}
				Call(view, f[2], args);
				break;
			}
		}

		static void Call(NetworkView view, string name, object[] args)
		{
			foreach(Component c in view.gameObject.GetComponents<Component>())
			{
				for(Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				{
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if(m.Name == name && m.IsDefined(typeof(RPC), true) && m.GetParameters().Length == args.Length)
						{
							try { m.Invoke(c, args); }
							catch(TargetInvocationException e) { Debug.LogError("RPC " + name + ": " + e.InnerException); }
							return;
						}
					}
				}
			}
			Debug.LogError("Network: no [RPC] method " + name + " on " + view.gameObject.name);
		}

		// Network messages go to every active object in the scene, as Unity sends them.
		static void Broadcast(string message, object arg)
		{
			foreach(Object o in Object.FindObjectsOfType(typeof(GameObject)))
			{
				var go = (GameObject)o;
				if(go != null && go.activeInHierarchy)
				{
					if(arg == null)
						go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
					else
						go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		static void Begin(NetworkPeerType t)
		{
			Host.FrameStart -= Pump;
			Host.FrameStart += Pump;
			lock(inbox)
				session++;
			type = t;
			peerIndex = 0;
		}

		static void Close()
		{
			lock(inbox)
			{
				session++;
				if(peer != null)
					peer.Close();
				peer = null;
			}
			if(listener != null)
				listener.Stop();
			listener = null;
			writer = null;
			linked = false;
			type = NetworkPeerType.Disconnected;
			views.Clear();
			buffered.Clear();
		}

		static void Send(string msg)
		{
			if(!linked)
				return;
			try
			{
				if(writer == null)
					writer = new BinaryWriter(peer.GetStream());
				writer.Write(msg);
				writer.Flush();
			}
			catch(Exception e)
			{
				Debug.LogWarning("Network: send failed: " + e.Message);
			}
		}

		static void Read(TcpClient c, int s)
		{
			try
			{
				var reader = new BinaryReader(c.GetStream());
				while(true)
				{
					string msg = reader.ReadString();
					Post(s, msg);
					if(msg == "D")
						return;
				}
			}
			catch(Exception)
			{
				// A dropped connection reads as the peer disconnecting.
				Post(s, "D");
			}
		}

		static void Post(int s, string msg) { inbox.Enqueue(new KeyValuePair<int, string>(s, msg)); }
		static void Run(ThreadStart body) { new Thread(body) { IsBackground = true, Name = "Network" }.Start(); }
		static string F(float v) { return v.ToString("R", CultureInfo.InvariantCulture); }
		static float P(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	}
}

// Stand-in for the Unity engine's legacy networking (Network, NetworkView, MasterServer): in process, no sockets.
// This process is the only peer: InitializeServer and Connect set the peer type, an RPC addressed to
// this peer runs the [RPC] method on the view's object, and the master server keeps its host list here.
// The other peer's part (a player connecting, a host it registers, the RPCs it receives) is played by the host
// through PlayerLoop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Network
	{
		const int ServerPlayerIndex = 0;
		const int FirstClientIndex = 1;

		static NetworkPeerType currentPeerType = NetworkPeerType.Disconnected;
		static NetworkPlayer localPlayer = new NetworkPlayer(-1, 0);
		static NetworkPlayer[] connectedPlayers = new NetworkPlayer[0];
		static int lastViewID;
		static int levelPrefix;
		static readonly Dictionary<int, bool> sendingEnabled = new Dictionary<int, bool>();
		// The RPCs sent to the other peers, as "Function(arg, ...)": what they would receive.
		internal static readonly List<string> sentToPeers = new List<string>();

		public static string natFacilitatorIP = "";
		public static int natFacilitatorPort;
		public static int maxConnections;
		public static bool isMessageQueueRunning = true;

		public static NetworkPeerType peerType { get { return currentPeerType; } }
		public static bool isServer { get { return currentPeerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return currentPeerType == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return localPlayer; } }

		// The other peers this one is connected to: the server for a client; for a server, its clients.
		public static NetworkPlayer[] connections { get { return (NetworkPlayer[])connectedPlayers.Clone(); } }

		// A player of another process connects to this server, as the engine reports it: the player joins
		// connections and OnPlayerConnected is sent. Refused when this is no server or the room is full.
		internal static bool AcceptPlayer()
		{
			if (currentPeerType != NetworkPeerType.Server || connectedPlayers.Length >= maxConnections)
				return false;
			NetworkPlayer joined = new NetworkPlayer(FirstClientIndex + connectedPlayers.Length, 0);
			connectedPlayers = connectedPlayers.Concat(new[] { joined }).ToArray();
			Messages.Send("OnPlayerConnected", joined);
			return true;
		}

		// A new start of the program: no connection, the settings at their defaults.
		internal static void Reset()
		{
			currentPeerType = NetworkPeerType.Disconnected;
			localPlayer = new NetworkPlayer(-1, 0);
			connectedPlayers = new NetworkPlayer[0];
			lastViewID = 0;
			levelPrefix = 0;
			sendingEnabled.Clear();
			sentToPeers.Clear();
			natFacilitatorIP = "";
			natFacilitatorPort = 0;
			maxConnections = 0;
			isMessageQueueRunning = true;
			MasterServer.Reset();
		}

		// True when one of this machine's interfaces has an address outside the private, loopback and
		// link-local ranges.
		public static bool HavePublicAddress()
		{
			try
			{
				foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (nic.OperationalStatus != OperationalStatus.Up)
						continue;
					foreach (UnicastIPAddressInformation info in nic.GetIPProperties().UnicastAddresses)
					{
						if (info.Address.AddressFamily != AddressFamily.InterNetwork || System.Net.IPAddress.IsLoopback(info.Address))
							continue;
						byte[] b = info.Address.GetAddressBytes();
						bool isPrivate = b[0] == 10 || (b[0] == 172 && b[1] >= 16 && b[1] <= 31) || (b[0] == 192 && b[1] == 168)
							|| (b[0] == 169 && b[1] == 254) || (b[0] == 100 && b[1] >= 64 && b[1] <= 127);
						if (!isPrivate)
							return true;
					}
				}
			}
			catch (NetworkInformationException)
			{
			}
			return false;
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (currentPeerType != NetworkPeerType.Disconnected)
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			maxConnections = connections;
			currentPeerType = NetworkPeerType.Server;
			localPlayer = new NetworkPlayer(ServerPlayerIndex, listenPort);
			connectedPlayers = new NetworkPlayer[0];
			Messages.Send("OnServerInitialized", null);
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(HostData hostData)
		{
			if (currentPeerType != NetworkPeerType.Disconnected)
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			currentPeerType = NetworkPeerType.Client;
			localPlayer = new NetworkPlayer(FirstClientIndex, 0);
			connectedPlayers = new[] { new NetworkPlayer(ServerPlayerIndex, hostData.port) };
			Messages.Send("OnConnectedToServer", null);
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			if (currentPeerType == NetworkPeerType.Disconnected)
				return;
			bool wasServer = currentPeerType == NetworkPeerType.Server;
			currentPeerType = NetworkPeerType.Disconnected;
			localPlayer = new NetworkPlayer(-1, 0);
			connectedPlayers = new NetworkPlayer[0];
			if (wasServer)
				MasterServer.UnregisterHost();
			Messages.Send("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		// Copies the prefab as Object.Instantiate does and gives each NetworkView in the copy a new view ID.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			Object copy = Object.Instantiate(prefab, position, rotation);
			GameObject root = copy as GameObject;
			if (root == null && copy is Component)
				root = ((Component)copy).gameObject;
			if (root != null)
				foreach (NetworkView view in root.GetComponentsInChildren<NetworkView>(true))
					view.viewID = AllocateViewID();
			return copy;
		}

		public static NetworkViewID AllocateViewID()
		{
			return new NetworkViewID(++lastViewID);
		}

		public static void SetLevelPrefix(int prefix)
		{
			levelPrefix = prefix;
		}

		public static void SetSendingEnabled(int group, bool enabled)
		{
			sendingEnabled[group] = enabled;
		}
	}

	// Sends a network event by name to every MonoBehaviour in the scene, as Unity does.
	static class Messages
	{
		internal static void Send(string message, object value)
		{
			HashSet<GameObject> seen = new HashSet<GameObject>();
			foreach (Object found in Object.FindObjectsOfType(typeof(MonoBehaviour)))
			{
				GameObject target = ((MonoBehaviour)found).gameObject;
				if (target != null && seen.Add(target))
					target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class NetworkView : Behaviour
	{
		public NetworkViewID viewID;

		// Runs the call here when the mode includes this peer; the other peers it names are not in
		// this process, so the call is only noted as sent to them.
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (Network.peerType == NetworkPeerType.Disconnected)
			{
				Debug.LogError("Can't send RPC function since no connection was started");
				return;
			}
			args = args ?? new object[0];
			if (Network.connections.Length > 0 && !(mode == RPCMode.Server && Network.isServer))
				Network.sentToPeers.Add(name + "(" + string.Join(", ", args) + ")");
			bool here = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
			if (here)
				RunHere(name, args);
		}

		void RunHere(string name, object[] args)
		{
			bool found = false;
			foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
			{
				for (Type type = script.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.IsDefined(typeof(RPC), true) && m.GetParameters().Length == args.Length);
					if (method == null)
						continue;
					found = true;
					try
					{
						method.Invoke(script, args);
					}
					catch (TargetInvocationException e)
					{
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					break;
				}
			}
			if (!found)
				Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + gameObject.name + "'");
		}
	}

	public struct NetworkViewID
	{
		readonly int id;

		internal NetworkViewID(int id)
		{
			this.id = id;
		}

		public override string ToString()
		{
			return "AllocatedID: " + id;
		}
	}

	public struct NetworkPlayer
	{
		readonly int index;
		readonly int listenPort;

		internal NetworkPlayer(int index, int port)
		{
			this.index = index;
			listenPort = port;
		}

		// Every peer is in this process.
		public string ipAddress { get { return "127.0.0.1"; } }
		public int port { get { return listenPort; } }

		// Learned from the facilitator in Unity; it is never contacted here, so it stays unassigned.
		public string externalIP { get { return "UNASSIGNED_SYSTEM_ADDRESS"; } }

		public override string ToString()
		{
			return index.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2 }
	public enum RPCMode { Server = 0, Others = 1, All = 2, AllBuffered = 6 }
	public enum NetworkConnectionError { NoError = 0, AlreadyConnectedToAnotherServer = -1 }
	public enum NetworkDisconnection { Disconnected = 19 }

	// The master server's host list, kept in this process. The address the game sets is only stored.
	public static class MasterServer
	{
		static readonly List<HostData> registered = new List<HostData>();
		static HostData ownHost;
		static HostData[] received = new HostData[0];

		public static string ipAddress = "";
		public static int port;
		public static bool dedicatedServer;

		public static void RegisterHost(string gameTypeName, string gameName)
		{
			if (!Network.isServer)
			{
				Messages.Send("OnMasterServerEvent", MasterServerEvent.RegistrationFailedNoServer);
				return;
			}
			if (string.IsNullOrEmpty(gameTypeName))
			{
				Messages.Send("OnMasterServerEvent", MasterServerEvent.RegistrationFailedGameType);
				return;
			}
			if (string.IsNullOrEmpty(gameName))
			{
				Messages.Send("OnMasterServerEvent", MasterServerEvent.RegistrationFailedGameName);
				return;
			}
			if (ownHost != null)
				registered.Remove(ownHost);
			ownHost = new HostData
			{
				gameType = gameTypeName,
				gameName = gameName,
				ip = new[] { Network.player.ipAddress },
				port = Network.player.port,
			};
			registered.Add(ownHost);
			Messages.Send("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded);
		}

		public static void UnregisterHost()
		{
			if (ownHost != null)
				registered.Remove(ownHost);
			ownHost = null;
		}

		public static void RequestHostList(string gameTypeName)
		{
			received = registered.Where(h => h.gameType == gameTypeName).ToArray();
			Messages.Send("OnMasterServerEvent", MasterServerEvent.HostListReceived);
		}

		public static HostData[] PollHostList()
		{
			return (HostData[])received.Clone();
		}

		public static void ClearHostList()
		{
			received = new HostData[0];
		}

		// A host that a peer in another process registered.
		internal static void ListHost(string gameTypeName, string gameName, int port)
		{
			registered.Add(new HostData { gameType = gameTypeName, gameName = gameName, ip = new[] { "127.0.0.1" }, port = port });
		}

		internal static void Reset()
		{
			registered.Clear();
			ownHost = null;
			received = new HostData[0];
			ipAddress = "";
			port = 0;
			dedicatedServer = false;
		}
	}

	public enum MasterServerEvent { RegistrationFailedGameName = 0, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

	public class HostData
	{
		public string gameType;
		public string gameName;
		public string[] ip;
		public int port;
	}

	[System.AttributeUsage(System.AttributeTargets.Method)]
	public sealed class RPC : System.Attribute { }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}

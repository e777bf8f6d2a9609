// Stand-in for the Google Play Games plug-in: signs in a local player (name from REVERSI_PLAYER_NAME,
// else the system user name) and matches two copies of the game on this machine in a real-time room
// over TCP on 127.0.0.1, port REVERSI_ROOM_PORT (default 47700). Callbacks run on the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
	public class PlayGamesUser
	{
		public string userName = "";
		public string AvatarURL;
		public bool authenticated;

		public void Authenticate(Action<bool> callback)
		{
			PlayGamesPlatform.Instance.Authenticate(callback, false);
		}
	}

	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		public readonly PlayGamesUser localUser = new PlayGamesUser();
		public readonly RealTimeRoom RealTime = new RealTimeRoom();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				// Made again if the scene was cleared.
				if (GameObject.Find("PlayGamesCallbacks") == null)
					new GameObject("PlayGamesCallbacks").AddComponent<CallbackPump>();
				return instance;
			}
		}

		// Silent or not, the local player is always there to sign in.
		public void Authenticate(Action<bool> callback, bool silent)
		{
			string name = Environment.GetEnvironmentVariable("REVERSI_PLAYER_NAME");
			localUser.userName = string.IsNullOrEmpty(name) ? Environment.UserName : name;
			localUser.authenticated = true;
			CallbackPump.Post(() => callback(true));
		}

		public void SignOut()
		{
			localUser.authenticated = false;
			localUser.userName = "";
		}
	}

	// Runs on the frame loop what the socket threads hand over.
	class CallbackPump : MonoBehaviour
	{
		static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

		internal static void Post(Action action) { queue.Enqueue(action); }

		void Update()
		{
			while (queue.TryDequeue(out Action action))
				action();
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public interface RealTimeMultiplayerListener
	{
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnParticipantLeft(Participant participant);
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public class Participant
	{
		public string ParticipantId;
		public string DisplayName;
		public PlayGamesUser Player; // null for the other copy, as for an auto-matched opponent
	}

	/// <summary>
	/// The first copy listens on the port ("p1"), the second connects ("p2"); the listener greets
	/// with one byte 1, then each side sends its player name (a length-prefixed UTF-8 string). Then
	/// each message is a frame: int32 length (little-endian), one byte isReliable, the data. A
	/// length of -1 is leaving the room; a connection closed without it is a dropped peer.
	/// </summary>
	public class RealTimeRoom
	{
		const int WaitMs = 5000;
		readonly object gate = new object();
		volatile int room;
		bool matching;
		TcpClient peer;
		RealTimeMultiplayerListener listener;
		List<Participant> participants = new List<Participant>();
		Participant self;

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			string name = PlayGamesPlatform.Instance.localUser.userName;
			int id;
			lock (gate)
			{
				id = ++room;
				matching = true;
				this.listener = listener;
			}
			new Thread(() => Match(id, listener, name)) { IsBackground = true }.Start();
		}

		public List<Participant> GetConnectedParticipants() { lock (gate) return new List<Participant>(participants); }

		public Participant GetSelf() { return self; }

		public void SendMessage(bool isReliable, string participantId, byte[] data) { SendMessageToAll(isReliable, data); }

		public void SendMessageToAll(bool isReliable, byte[] data)
		{
			lock (gate)
			{
				if (peer == null)
					return;
				try
				{
					var w = new BinaryWriter(peer.GetStream());
					w.Write(data.Length);
					w.Write(isReliable);
					w.Write(data);
					w.Flush();
				}
				catch (Exception) { }
			}
		}

		public void LeaveRoom()
		{
			RealTimeMultiplayerListener l;
			bool wasMatching;
			lock (gate)
			{
				room++;
				wasMatching = matching;
				matching = false;
				if (peer != null)
					try { new BinaryWriter(peer.GetStream()).Write(-1); }
					catch (Exception) { }
				peer?.Close();
				peer = null;
				participants = new List<Participant>();
				l = listener;
			}
			if (l == null)
				return;
			if (wasMatching)
				CallbackPump.Post(() => l.OnRoomConnected(false));
			CallbackPump.Post(l.OnLeftRoom);
		}

		// Delivers a room callback unless the room has been left or replaced meanwhile.
		void Post(int id, Action action) { CallbackPump.Post(() => { if (id == room) action(); }); }

		void Match(int id, RealTimeMultiplayerListener l, string name)
		{
			int port = int.TryParse(Environment.GetEnvironmentVariable("REVERSI_ROOM_PORT"), out int p) ? p : 47700;
			var ep = new IPEndPoint(IPAddress.Loopback, port);
			DateTime start = DateTime.UtcNow;
			TcpListener server = null;
			TcpClient c = null;
			bool host = false;
			string otherName = null;
			double ms;
			while (c == null && id == room && (ms = (DateTime.UtcNow - start).TotalMilliseconds) < WaitMs)
			{
				float percent = (float)(ms * 100 / WaitMs);
				Post(id, () => l.OnRoomSetupProgress(percent));
				try
				{
					if (server == null)
					{
						var s = new TcpListener(ep);
						try { s.Start(); server = s; }
						catch (SocketException) { c = Join(ep); } // another copy waits on the port
					}
					if (server != null && server.Pending())
					{
						c = server.AcceptTcpClient();
						c.GetStream().WriteByte(1);
						host = true;
					}
					if (c != null)
						otherName = Swap(c, name);
				}
				catch (Exception) { c?.Close(); c = null; }
				if (c == null)
					Thread.Sleep(200);
			}
			server?.Stop();

			var mine = new Participant { ParticipantId = host ? "p1" : "p2", DisplayName = name, Player = new PlayGamesUser { userName = name } };
			var other = new Participant { ParticipantId = host ? "p2" : "p1", DisplayName = otherName };
			lock (gate)
			{
				if (id != room || c == null)
				{
					c?.Close();
					if (id == room)
					{
						matching = false;
						Post(id, () => l.OnRoomConnected(false));
					}
					return;
				}
				matching = false;
				peer = c;
				self = mine;
				participants = host ? new List<Participant> { mine, other } : new List<Participant> { other, mine };
				Post(id, () => l.OnPeersConnected(new[] { other.ParticipantId }));
				Post(id, () => l.OnRoomConnected(true));
			}

			bool left = false;
			try
			{
				var r = new BinaryReader(c.GetStream());
				while (true)
				{
					int n = r.ReadInt32();
					left = n < 0;
					if (left)
						break;
					bool reliable = r.ReadBoolean();
					byte[] data = r.ReadBytes(n);
					if (data.Length < n)
						break;
					Post(id, () => l.OnRealTimeMessageReceived(reliable, other.ParticipantId, data));
				}
			}
			catch (Exception) { }
			lock (gate)
			{
				if (peer != c)
					return;
				peer.Close();
				peer = null;
				if (left)
					Post(id, () => l.OnParticipantLeft(other));
				else
					Post(id, () => l.OnPeersDisconnected(new[] { other.ParticipantId }));
			}
		}

		// Sends our name and reads the other copy's, which must come within a second.
		static string Swap(TcpClient c, string name)
		{
			c.ReceiveTimeout = 1000;
			new BinaryWriter(c.GetStream()).Write(name);
			string other = new BinaryReader(c.GetStream()).ReadString();
			c.ReceiveTimeout = 0;
			return other;
		}

		static TcpClient Join(IPEndPoint ep)
		{
			var c = new TcpClient();
			try
			{
				c.Connect(ep);
				c.ReceiveTimeout = 1000;
				if (c.GetStream().ReadByte() == 1)
				{
					c.ReceiveTimeout = 0;
					return c;
				}
			}
			catch (Exception) { }
			c.Close();
			return null;
		}
	}
}

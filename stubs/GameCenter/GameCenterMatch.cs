// Stand-in for GameCenter's peer-to-peer match (GKMatch) that local multiplayer uses. The nearby player is another
// run on this machine (or another match in this process): found over loopback only (127.0.0.1, the port in
// EGGFIGHT_PEER_PORT, default 47780); the first to look listens, the second connects. Byte messages go both ways
// (over TCP: always reliable and in order). The socket thread queues the connect, the messages and the peer leaving;
// they reach the game on the frame loop. While a match is open with no peer in this process, frames keep to the
// wall clock (1/64 s each), as on a device, so two runs stay in step. Player.Reset closes every match.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public sealed class GameCenterMatch
{
	public const string PortVariable = "EGGFIGHT_PEER_PORT";
	public static int Port => int.TryParse(Environment.GetEnvironmentVariable(PortVariable), out int p) ? p : 47780;

	static readonly List<GameCenterMatch> open = new List<GameCenterMatch>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static TimeSpan lastFrame;
	static int serials;

	static GameCenterMatch()
	{
		Player.FrameHooks += Pump;
		Player.ResetHooks += () => { foreach (var m in Open()) m.Disconnect(); };
	}
	static GameCenterMatch[] Open() { lock (open) return open.ToArray(); }

	public event Action PlayerConnected, PlayerDisconnected;
	public event Action<byte[]> DataReceived;

	readonly int serial = Interlocked.Increment(ref serials);
	readonly object gate = new object();
	readonly Queue<Action> inbox = new Queue<Action>();
	volatile bool closed, left;
	volatile GameCenterMatch twin;
	TcpListener listener;
	TcpClient client;
	NetworkStream stream;
	long received;

	/// <summary>Starts looking for the other player; PlayerConnected comes on the frame loop when found.</summary>
	public static GameCenterMatch Find()
	{
		var m = new GameCenterMatch();
		lock (open) open.Add(m);
		new Thread(m.Run) { IsBackground = true, Name = "GameCenter match" }.Start();
		return m;
	}

	/// <summary>Sends to the peer (dropped when none). A peer in this process has it queued when this returns.</summary>
	public void SendData(byte[] data, bool reliably)
	{
		if (closed || stream == null) return;
		try { stream.Write(BitConverter.GetBytes(data.Length).Concat(data).ToArray()); }
		catch (Exception e) when (e is IOException || e is ObjectDisposedException) { return; }
		var peer = twin;
		long count = Interlocked.Increment(ref sent);
		if (peer != null) SpinWait.SpinUntil(() => peer.closed || Interlocked.Read(ref peer.received) >= count, 1000);
	}
	long sent;

	/// <summary>Leaves the match (or stops looking); nothing more is handed over. A peer in this process has the
	/// leaving queued when this returns.</summary>
	public void Disconnect()
	{
		lock (gate) { closed = true; listener?.Stop(); client?.Close(); }
		lock (open) open.Remove(this);
		var peer = twin;
		if (peer != null) SpinWait.SpinUntil(() => peer.closed || peer.left, 1000);
	}

	void Run()
	{
		try
		{
			while (!closed)
			{
				TcpClient c = Listen() ?? Dial();
				if (c != null && Greet(c)) { Read(c); return; }
				c?.Close();
				Thread.Sleep(50);
			}
		}
		catch (Exception) { }
	}

	TcpClient Listen()
	{
		var l = new TcpListener(IPAddress.Loopback, Port);
		try { l.Start(); } catch (SocketException) { return null; }
		lock (gate) { listener = l; if (closed) l.Stop(); }
		try { return l.AcceptTcpClient(); } finally { l.Stop(); }
	}

	static TcpClient Dial()
	{
		var c = new TcpClient(AddressFamily.InterNetwork);
		try { c.Connect(IPAddress.Loopback, Port); return c; }
		catch (SocketException) { c.Dispose(); return null; }
	}

	/// <summary>Both ends say who they are (process id, match serial), so a peer in this process is known.</summary>
	bool Greet(TcpClient c)
	{
		lock (gate) { client = c; if (closed) c.Close(); }
		try
		{
			c.NoDelay = true;
			c.ReceiveTimeout = 2000;
			var s = c.GetStream();
			s.Write(BitConverter.GetBytes(Environment.ProcessId).Concat(BitConverter.GetBytes(serial)).ToArray());
			var hello = new BinaryReader(s);
			int pid = hello.ReadInt32(), peer = hello.ReadInt32();
			c.ReceiveTimeout = 0;
			if (pid == Environment.ProcessId) twin = Open().FirstOrDefault(m => m.serial == peer);
			stream = s;
			return true;
		}
		catch (Exception) { return false; }
	}

	void Read(TcpClient c)
	{
		Post(() => PlayerConnected?.Invoke());
		var reader = new BinaryReader(stream);
		try
		{
			while (true)
			{
				int n = reader.ReadInt32();
				byte[] data = reader.ReadBytes(n);
				if (data.Length < n) break;
				Post(() => DataReceived?.Invoke(data));
				Interlocked.Increment(ref received);
			}
		}
		catch (Exception) { }
		Post(() => PlayerDisconnected?.Invoke());
		left = true;
	}

	void Post(Action a) { lock (inbox) inbox.Enqueue(a); }

	static void Pump()
	{
		var all = Open();
		foreach (var m in all)
		{
			Action[] now;
			lock (m.inbox) { now = m.inbox.ToArray(); m.inbox.Clear(); }
			foreach (var a in now) if (!m.closed) a();
		}
		TimeSpan wait = lastFrame + TimeSpan.FromSeconds(Player.FrameStep) - clock.Elapsed;
		if (wait > TimeSpan.Zero && Open().Any(m => m.twin == null)) Thread.Sleep(wait);
		lastFrame = clock.Elapsed;
	}
}

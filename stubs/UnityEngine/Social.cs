// Stand-in for Unity's Social API over GameCenter: this machine has no GameCenter account, so the local user
// is never signed in; sign-in, scores and progress report failure and the leaderboard UI does not open.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
	public interface IScore { int rank { get; } }
	public interface ILeaderboard
	{
		string id { get; set; }
		IScore localUserScore { get; }
		void LoadScores(Action<bool> callback);
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class User : ILocalUser
		{
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		}
		class Board : ILeaderboard
		{
			public string id { get; set; }
			public IScore localUserScore => null;
			public void LoadScores(Action<bool> callback) => callback?.Invoke(false);
		}
		public static ILocalUser localUser { get; } = new User();
		/// <summary>How often the game asked to show the leaderboard.</summary>
		public static int leaderboardRequests;
		public static ILeaderboard CreateLeaderboard() => new Board();
		public static void ShowLeaderboardUI() => leaderboardRequests++;
		public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
		public static void ReportProgress(string achievement, double progress, Action<bool> callback) => callback?.Invoke(false);
	}
}

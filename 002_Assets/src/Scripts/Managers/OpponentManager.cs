/*
 * Keeps a queue of opponents for offline matches and hands them out one at a time. Start seeds the
 * queue with local names. A coroutine then asks a cloud function for real players in a level band
 * and turns each result into an OpponentHolder. It drops the seeded locals once, shuffles, and
 * tops up from a second player service when fewer than eighteen remain. SelectRandomOpponent pops
 * from the front and triggers refills as the queue shrinks, while OpponentHolder derives each
 * opponent's level, egg character, difficulty and picture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;
using Random = UnityEngine.Random;

public class OpponentManager : Singleton<OpponentManager>
{
	public string[] LocalOpponentNames;
	public Texture2D[] OfflineOpponentIcons;
	/// <summary>
	/// Target queue size; also the level spread below the player in server queries, the result
	/// count that triggers the top-players fallback, and the base of the top-up count.
	/// </summary>
	private const int NumberOfOpponentsToKeep = 20;
	public List<OpponentHolder> OpponentList;
	private OpponentHolder _currentOpponent;
	/// <summary>
	/// While a peer connection is up, reads return the network manager's opponent data and the
	/// local copy is ignored; the setter only writes the local copy.
	/// </summary>
	public OpponentHolder CurrentOpponent
	{
		get
		{
			return NetworkManager.IsConnectedToPeer ? Singleton<NetworkManager>.Instance.OpponentData : _currentOpponent;

		}
		private set { _currentOpponent = value; }
	}
	/// <summary>
	/// Set after a getPlayers reply with fewer than twenty results; from then on every fetch calls
	/// topPlayers with a limit of 100.
	/// </summary>
	private bool TopPlayerListisUsed;
	/// <summary>
	/// Cleared after the first successful fetch, so the seeded local opponents are stripped only
	/// once.
	/// </summary>
	private bool LocalsAreInside = true;
	/// <summary>
	/// Display cursor for GetPlayerToShowOnly, separate from queue order.
	/// </summary>
	private int lastIndex;
	/// <summary>
	/// Stops fetch coroutines from overlapping; cleared at the end and before the fallback restart.
	/// </summary>
	private bool UpdateInProgress;

	private void Start()
	{
		OpponentList = new List<OpponentHolder>();
		foreach (string localOpponentName in LocalOpponentNames)
		{
			OpponentList.Add( new OpponentHolder( localOpponentName) );
		}
		CurrentOpponent = OpponentList[0];
		StartCoroutine(GetPlayerListFromParse());
	}

	public void SelectRandomOpponent()
	{
		// Takes from the front; an empty queue starts a fetch and leaves the current opponent
		// unchanged.
		OpponentHolder opponent = OpponentList.Count > 0 ? OpponentList[0] : null;
		if (opponent == null)
		{
			StartCoroutine(GetPlayerListFromParse());
			return;
		}
		OpponentList.RemoveAt(0);
		CurrentOpponent = opponent;
		// Small queues recycle the taken opponent to the back. Twelve entries drop to eleven and
		// it is re-added, while twenty drop to nineteen and it is not.
		if (OpponentList.Count <= 11)
		{
			OpponentList.Add(opponent);
		}
		// At six or fewer a refill starts; the in-progress flag keeps repeated calls from stacking
		// requests.
		if (OpponentList.Count <= 6)
		{
			StartCoroutine(GetPlayerListFromParse());
		}
	}

	/// <summary>
	/// Cycles through the queue for display without removing or selecting anyone; the cursor
	/// advances before reading, so the first call shows index 1, and with five entries index 4
	/// wraps to 0.
	/// </summary>
	public OpponentHolder GetPlayerToShowOnly()
	{
		if (OpponentList.Count == 0)
		{
			// An empty queue yields a fresh opponent built by the random constructor.
			return new OpponentHolder("EggFighter");
		}
		lastIndex = (lastIndex+1) % OpponentList.Count;
		return OpponentList[lastIndex];
	}

	public void SetOpponent(OpponentHolder opponent)
	{
		CurrentOpponent = opponent;
		// Removal keeps SelectRandomOpponent from handing this opponent out again.
		OpponentList.Remove(opponent);
	}

	IEnumerator GetPlayerListFromParse()
	{
		if(UpdateInProgress)
			yield break;

		UpdateInProgress = true;
		int myLevel = ObjManager.CurrentLevel;
		JSONObject myJson = JSONObject.Create(JSONObject.Type.OBJECT);
		// For level 15: minLevel is max(10, -5) = 10, the clamp gives 30, and the request sends
		// maxLevel 15 + 30 = 45.
		int minLevel = Math.Max(10, myLevel - NumberOfOpponentsToKeep);
		int maxLevel = Mathf.Clamp( myLevel*2 , NumberOfOpponentsToKeep, 50);
		myJson.AddField("minLevel", minLevel );
		myJson.AddField("maxLevel", myLevel + maxLevel);
		myJson.AddField("limit", TopPlayerListisUsed ? 100 :NumberOfOpponentsToKeep);

		WWW www = GetParseFunction(TopPlayerListisUsed?"topPlayers":"getPlayers" , myJson);
		yield return www;
		if (string.IsNullOrEmpty (www.error))
		{
			print(www.text);
			JSONObject json = new JSONObject(www.text, -2, false, false);
			JSONObject result = json.GetField("result");

			// A thin getPlayers reply switches permanently to topPlayers and restarts; the flag is
			// cleared first or the new coroutine would exit at the guard.
			if (!TopPlayerListisUsed && result.list.Count < NumberOfOpponentsToKeep)
			{
				TopPlayerListisUsed = true;
				UpdateInProgress = false;
				StartCoroutine(GetPlayerListFromParse());
				yield break;
			}
			
			for (int index = 0; index < result.list.Count; index++)
			{
				JSONObject guy = result.list[index];
				string name = string.Empty;
				string userId = string.Empty;
				int level = 1;
				int eggIndex = 0;
				int raceIndex = 0;
				guy.GetField(ref name, "name", null);
				guy.GetField(ref userId, "userId", null);
				guy.GetField(ref level, "level", null);
				guy.GetField(ref eggIndex, "EggIndex", null);
				guy.GetField(ref raceIndex, "RaceIndex", null);
				// The player's own record is skipped.
				if (userId != FacebookManager.ID)
				{
					OpponentHolder opponent = new OpponentHolder(name, level, raceIndex, eggIndex, userId);
					// The first ten pictures load at once; later ones wait index × 0.3 s (index 10
					// waits 3 s, index 19 waits 5.7 s), spreading requests out.
					if (index >= 10)
					{
						StartCoroutine(GetImageWithDelay(opponent, userId, index * 0.3f));
					}
					else
					{
						StartCoroutine(opponent.GetPicture("http://graph.facebook.com/" + userId + "/picture?type=large"));
					}
					OpponentList.Add(opponent);
				}
			}


			if (LocalsAreInside)
			{
				LocalsAreInside = false;
				int GuyCountToRemove = LocalOpponentNames.Length;
				bool searchDone = false;
				// Walks backwards so RemoveAt does not shift entries not yet checked.
				for (int i = OpponentList.Count - 1; i >= 0; i--)
				{
					foreach (string localOpponentName in LocalOpponentNames)
					{
						if (OpponentList[i].FullName == localOpponentName)
						{
							OpponentList.RemoveAt(i);
							GuyCountToRemove--;
							break;
						}
					}
					if (searchDone) break;
				}
			}
			// Mixes fetched and leftover entries so queue order is random.
			Shuffle(OpponentList);
		}
		else
		{
			Debug.LogError(www.error);
		}
		// Runs after success or error; with twelve opponents it asks the second source for 20 − 12
		// = 8 players.
		if (OpponentList.Count < NumberOfOpponentsToKeep - 2)
		{
			StartCoroutine(GetPlayerListFromCaltatec(NumberOfOpponentsToKeep - OpponentList.Count));
		}
		
		UpdateInProgress = false;
	}

	IEnumerator GetImageWithDelay(OpponentHolder opponent, string userId, float delay)
	{
		yield return new WaitForSeconds(delay);
		StartCoroutine(opponent.GetPicture("http://graph.facebook.com/" + userId + "/picture?type=large"));
	}

	/// <summary>
	/// Fisher–Yates: each slot swaps with a random slot at or after it; the int Random.Range
	/// excludes its upper bound, so picks stay in range.
	/// </summary>
	private void Shuffle(List<OpponentHolder> opponents)
	{
		for (int i = 0; i < opponents.Count; i++)
		{
			OpponentHolder temp = opponents[i];
			int randomIndex = Random.Range(i, opponents.Count);
			opponents[i] = opponents[randomIndex];
			opponents[randomIndex] = temp;
		}
	}

	/// <summary>
	/// Builds a POST to the named cloud function, with the JSON parameters as a UTF-8 body.
	/// </summary>
	private WWW GetParseFunction(string function, JSONObject Parameters)
	{
		string uri = "https://api.parse.com/1/functions/" + function;
		var headers = new Hashtable(3);
		headers.Add("X-Parse-Application-Id", "YOUR_PARSE_APPLICATION_ID");
		headers.Add("X-Parse-REST-API-Key", "YOUR_PARSE_REST_API_KEY");
		headers.Add("Content-Type", "application/json");

		return new WWW(uri, System.Text.Encoding.UTF8.GetBytes(Parameters.ToString()), headers);
	}

	/// <summary>
	/// Expects a JSON array of objects with userId and userName; pauses half a second after each
	/// added opponent, so picture requests are spread out. It does not check the in-progress flag.
	/// </summary>
	IEnumerator GetPlayerListFromCaltatec(int NumberOfGuys)
	{
		string RandomPlayerUrl = "http://players.example/stress/getRandomUsers.php?count="+NumberOfGuys;
		WWW www = new WWW(RandomPlayerUrl);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("Problem getting random playerlist " + www.error);
			yield break;
		}
		List<object> players = Json.Deserialize(www.text) as List<object>;
		
		foreach (var entry in players)
		{
			Dictionary<string, object> player = entry as Dictionary<string, object>;
			if (player["userId"] as string != FacebookManager.ID)
			{
				OpponentHolder opponent = new OpponentHolder(player["userName"] as string);
				opponent.FacebookID = player["userId"] as string;
				StartCoroutine(opponent.GetPicture("http://graph.facebook.com/" + player["userId"] + "/picture?type=large"));
				OpponentList.Add(opponent);
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}

/// <summary>
/// Pairs a time with a normalized screen position.
/// </summary>
public class TouchTimeHolder
{
	public float ScreenPositionNormalized;
	public float Time;

	public TouchTimeHolder(float time, float screenPos)
	{
		Time = time;
		ScreenPositionNormalized = screenPos;
	}
}

[Serializable]
public class OpponentHolder
{
	public string FullName;
	public int Level;
	public EggGuyData OpponentEggGuy;
	public string FacebookID = String.Empty;
	public Texture2D ProfilePic;
	public float Difficulty;

	/// <summary>
	/// Builds an offline opponent: random level near the player's, a difficulty, an egg character
	/// for that level and a random offline icon.
	/// </summary>
	public OpponentHolder( string name )
	{
		int currentLevel = ObjManager.CurrentLevel;
		FullName = name;
		Difficulty = GetDifficulty();
		// For level 15, the int Random.Range over [10, 30) gives 10 to 29.
		int minLevel = Math.Max(10, currentLevel - 20);
		int maxLevel = Mathf.Clamp(currentLevel * 2, 20, 50);
		Level = UnityEngine.Random.Range(minLevel, maxLevel);

		List<EggGuyData> allEggs = Singleton<EggTypeManager>.Instance.ListOfAllEggsTotal;
		// Index of the last egg whose required level is within the opponent's level, or -1 if
		// none.
		int levelEggindex = allEggs.FindLastIndex(x => x.MinLvlRequared <= Level);
		
		int EggIndex;
		// One time in four any eligible egg is picked; otherwise one of the three highest eligible
		// indices, negatives clamped to 0. levelEggindex 5 gives 3 to 5.
		if (UnityEngine.Random.Range(0, 4) == 0)
		{
			EggIndex = Mathf.Clamp(UnityEngine.Random.Range(0, levelEggindex + 1), 0,allEggs.Count);
		}
		else
		{
			EggIndex = Mathf.Clamp(UnityEngine.Random.Range(levelEggindex - 2, levelEggindex + 1), 0, allEggs.Count);
		}
		OpponentEggGuy = allEggs[EggIndex];
		ProfilePic = Singleton<OpponentManager>.Instance.OfflineOpponentIcons[UnityEngine.Random.Range(0, Singleton<OpponentManager>.Instance.OfflineOpponentIcons.Length)];
	}

	/// <summary>
	/// Race index is capped at the last race and egg index is used as given; the picture stays the
	/// default profile image until GetPicture replaces it.
	/// </summary>
	public OpponentHolder(string name , int level, int RaceIndex, int EggIndex , string FacebookID = "")
	{
		FullName = name;
		Level = level;
		if (RaceIndex >= Singleton<EggTypeManager>.Instance.EggRace.Length)
		{
			RaceIndex = Singleton<EggTypeManager>.Instance.EggRace.Length - 1;
		}
		OpponentEggGuy = Singleton<EggTypeManager>.Instance.EggRace[RaceIndex].GuyList[EggIndex];
		ProfilePic = Singleton<FacebookManager>.Instance.DefaultProfilePic;
		Difficulty = GetDifficulty();
		this.FacebookID = FacebookID;
	}

	/// <summary>
	/// Level 35 at win ratio 0.5 gives [0.5, 1]; a ratio below 0.4 halves it to [0.25, 0.5]. Above
	/// level 70 the top becomes 1.25, and above 100 the bottom becomes 0.75, overriding any
	/// halving.
	/// </summary>
	private float GetDifficulty()
	{
		int MyLevel = ObjManager.CurrentLevel;
		float minDiffuculty = Mathf.Min(MyLevel/70f , 0.5f);
		float maxDiffuculty = MyLevel > 7 ? 1f : 0.5f;
		if (MatchManager.GetWinRatio() < 0.4f)
		{
			minDiffuculty /= 2;
			maxDiffuculty /= 2;
		}
		if (MyLevel > 70)
		{
			maxDiffuculty = 1.25f;
		}
		if (MyLevel > 100)
		{
			minDiffuculty = 0.75f;
		}
		return UnityEngine.Random.Range(minDiffuculty, maxDiffuculty );
	}

	public string FirstName
	{
		// Text before the first space after trimming: " Egg Fighter " gives "Egg".
		get { return FullName.Trim().Split(' ')[0]; }
	}

	public IEnumerator GetPicture(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		// On failure the existing picture is kept.
		if (!string.IsNullOrEmpty(www.error))
		{
			yield break;
		}
		ProfilePic = www.texture;
	}
}

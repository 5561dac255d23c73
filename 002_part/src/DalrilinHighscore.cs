using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Encapsulates highscores operation.
/// </summary>
/// <seealso cref="DalrilinSingleton"/>
public class DalrilinHighscore : DalrilinSingleton<DalrilinHighscore>
{
	/// <summary>
	/// Time in seconds to retry after an initializing connection error.
	/// </summary>
	public float initialTimeRetry = 10.0f;

	/// <summary>
	/// Time in seconds between highscores automatic refreshes. Set to 0 to disable auto refreshing.
	/// </summary>
	public float refreshInterval = 3600.0f;

	/// <summary>
	/// Defines how long is the global rankings list.
	/// </summary>
	public int rankingLength = 10;

	/// <summary>
	/// Game modes to keep track of.
	/// </summary>
	public List<string> gameModes = new List<string>(new string[] { "default" });

	private List<ModeData> data = new List<ModeData>();
	
	/// <summary>
	/// Gets the game modes highscore data.
	/// </summary>
	public static ModeProxy Mode
	{
		get
		{
			return new ModeProxy();
		}
	}

	/// <summary>
	/// Determines whether the highscore data is ready.
	/// </summary>
	/// <value> <c>true</c> if ready; otherwise, <c>false</c>.</value>
	public static bool IsReady { get; private set; }

	/// <summary>
	/// Refreshes the highscore data.
	/// </summary>
	public static void Refresh()
	{
		DalrilinHighscore.Instance.StartCoroutine(DalrilinHighscore.Instance.RequestHighscoresCoroutine());
	}

	#region Game modes highscore data proxy
	public class ModeProxy
	{
		/// <summary>
		/// Gets the highscore data of the game mode situated at @index.
		/// </summary>
		public ModeData this[int index]
		{
			get
			{
				return DalrilinHighscore.Instance.data[index];
			}
		}

		/// <summary>
		/// Gets the highscore data of the specific game mode.
		/// </summary>
		public ModeData this[string mode]
		{
			get
			{
				return DalrilinHighscore.Instance.data[DalrilinHighscore.Instance.gameModes.IndexOf(mode)];
			}
		}

		/// <summary>
		/// Gets the number of game modes.
		/// </summary>
		public int Count
		{
			get
			{
				return DalrilinHighscore.Instance.gameModes.Count;
			}
		}
	}
	#endregion

	#region Specific game mode's highscore data
	public class ModeData
	{
		internal string mode;
		internal List<RankingData> ranking;
		internal PlayerData player;

		/// <summary>
		/// Gets the player's ranking data.
		/// </summary>
		public PlayerData Player
		{
			get
			{
				player.mode = mode;

				return player;
			}
		}

		/// <summary>
		/// Gets the ranking's data.
		/// </summary>
		public RankingProxy Ranking
		{
			get
			{
				return new RankingProxy
				{
					rankData = ranking
				};
			}
		}

		/// <summary>
		/// Submits the specified score to the global highscores.
		/// </summary>
		public void Submit(int score)
		{
			if(score > DalrilinPrefs.Int["DalrilinHighscore:" + mode])
			{
				DalrilinPrefs.Int["DalrilinHighscore:" + mode] = score;
				DalrilinPrefs.Bool["DalrilinHighscore:" + mode + "Sync"] = false;
				DalrilinHighscore.Instance.StartCoroutine(DalrilinHighscore.Instance.SubmitScoreCoroutine());
			}
		}

		#region Highscores player data
		public class PlayerData
		{
			internal int place;
			internal int score;
			internal string mode;

			/// <summary>
			/// Gets the player rank place.
			/// </summary>
			public string Place
			{
				get
				{
					return PlaceSuffix(place);
				}
			}
			
			/// <summary>
			/// Gets the player position.
			/// </summary>
			public int Position
			{
				get
				{
					return place;
				}
			}

			/// <summary>
			/// Gets the player score.
			/// </summary>
			public int Score
			{
				get
				{
					return DalrilinPrefs.Int["DalrilinHighscore:" + mode];
				}
			}

			#region Auxiliar functions
			private string PlaceSuffix(int x)
			{
				if (x % 100 >= 11 && x % 100 <= 13)
				{
					return x + "th";
				}

				if (x % 10 == 1)
				{
					return x + "st";
				}

				if (x % 10 == 2)
				{
					return x + "nd";
				}

				if (x % 10 == 3)
				{
					return x + "rd";
				}

				return x + "th";
			}
			#endregion
		}
		#endregion

		#region Highscores ranking list proxy
		public class RankingProxy
		{
			internal List<RankingData> rankData;

			/// <summary>
			/// Gets the ranking data of the position at @index .
			/// </summary>
			public RankingData this[int index]
			{
				get
				{
					return rankData[index];
				}
			}

			/// <summary>
			/// Gets the number of ranks.
			/// </summary>
			public int Count
			{
				get
				{
					return rankData.Count;
				}
			}
		}
		#endregion

		#region Highscores ranking data
		public class RankingData
		{
			internal string username;
			internal int score;

			/// <summary>
			/// Gets the username.
			/// </summary>
			public string Username
			{
				get
				{
					return username;
				}
			}

			/// <summary>
			/// Gets the score.
			/// </summary>
			public int Score
			{
				get
				{
					return score;
				}
			}
		}
		#endregion
	}
	#endregion

	#region Core
	private void Awake()
	{
		// Initalize data.
		for(int i = 0; i < DalrilinHighscore.Instance.gameModes.Count; i++)
		{
			DalrilinHighscore.Instance.data.Add(new ModeData());
			DalrilinHighscore.Instance.data[i].mode = DalrilinHighscore.Instance.gameModes[i];
			DalrilinHighscore.Instance.data[i].player = new ModeData.PlayerData();
			DalrilinHighscore.Instance.data[i].ranking = new List<ModeData.RankingData>();
			for(int j = 0; j < rankingLength; j++)
			{
				DalrilinHighscore.Instance.data[i].ranking.Add(new ModeData.RankingData());
			}
		}
	}

	private void Start()
	{
		this.StartCoroutine(InitialRequestCoroutine());
	}

	private IEnumerator InitialRequestCoroutine()
	{
		while(!IsReady)
		{
			yield return StartCoroutine(RequestHighscoresCoroutine());
			yield return new WaitForSeconds(initialTimeRetry);
		}

		this.StartCoroutine(AutoRefreshCoroutine());
	}

	private IEnumerator AutoRefreshCoroutine()
	{
		while(true)
		{
			yield return new WaitForSeconds(refreshInterval);
			if(refreshInterval > 0)
			{
				StartCoroutine(RequestHighscoresCoroutine());
			}
		}
	}

	private IEnumerator SubmitScoreCoroutine()
	{
		foreach(string mode in gameModes)
		{
			// if has not submitted this highscore mode yet.
			if(!DalrilinPrefs.Bool["DalrilinHighscore:" + mode + "Sync", true])
			{
				DalrilinRequest req = new DalrilinRequest();
				req[mode] = DalrilinPrefs.Int["DalrilinHighscore:" + mode, 0].ToString();
				yield return req.Post("scores/submit");

				if(req.Error == null)
				{
					if(Debug.isDebugBuild)
					{
						Debug.Log("DalrilinHighscore: SubmitOK.");
					}

					DalrilinPrefs.Bool["DalrilinHighscore:" + mode + "Sync"] = true;
				}
				else if(Debug.isDebugBuild)
				{
					Debug.Log("DalrilinHighscore: SubmitError: " + req.Error);
				}
			}
		}

		StartCoroutine(RequestHighscoresCoroutine());
	}

	private IEnumerator RequestHighscoresCoroutine()
	{
		for(int i = 0; i < gameModes.Count; i++)
		{
			DalrilinRequest req = new DalrilinRequest();
			req["mode"] = gameModes[i];
			req["limit"] = rankingLength.ToString();
			yield return req.Post("scores/get");

			if(req.Error == null && req.Text != string.Empty)
			{
				if(Debug.isDebugBuild)
				{
					Debug.Log("DalrilinHighscore: " + gameModes[i] + " request: OK.");
				}

				if(i == 0)
				{
					IsReady = true;
				}

				XmlElement xml = req.Xml;

				// Each mode's entry is replaced in place, so the other modes stay readable while
				// this refresh waits on their requests.
				if(i < data.Count)
				{
					data[i] = new ModeData();
				}
				else
				{
					data.Add(new ModeData());
				}
				data[i].mode = gameModes[i];
				data[i].player = new ModeData.PlayerData();
				data[i].player.place = int.Parse(xml["place"].InnerText);
				data[i].player.score = int.Parse(xml["score"].InnerText);
				data[i].ranking = new List<ModeData.RankingData>();

				for(int rank = 0; rank < xml["top"].ChildNodes.Count; rank++)
				{
					data[i].ranking.Add(new ModeData.RankingData());
					data[i].ranking[rank].username = xml["top"].ChildNodes[rank]["username"].InnerText;
					data[i].ranking[rank].score = int.Parse(xml["top"].ChildNodes[rank]["score"].InnerText);
				}

				if(data[i].player.score > DalrilinPrefs.Int["DalrilinHighscore:" + gameModes[i], 0])
				{
					DalrilinPrefs.Int["DalrilinHighscore:" + gameModes[i]] = data[i].player.score;
					DalrilinPrefs.Bool["DalrilinHighscore:" + gameModes[i] + "Sync"] = true;
				}
			}
			else
			{
				if(Debug.isDebugBuild)
				{
					Debug.LogError("DalrilinHighscore: Failed to request " + gameModes[i] + " highscores: " + req.Error);
				}

				IsReady = false;
			}
		}
	}
	#endregion
}

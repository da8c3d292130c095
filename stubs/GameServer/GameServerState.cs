// Stand-in for the game's server: its data, kept in memory (players, sessions, matches, results, leaderboards).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Keeps accounts, sessions, matches and results in memory and answers each request through Handle,
/// which locks one gate, maps the form's "s" (else "d") session to a player, creates an anonymous
/// player for an unknown session, and dispatches by service name in Run. A ServiceError becomes a
/// bare {"E": code} answer. A result is wrapped in an envelope with the player's name, unlock
/// points and unlocks, plus the announcements when asked for and the shared config when the game's
/// is older. Match services need a registered name (Account). A match is created or joined, then
/// both teams are committed, then the first reported winner fixes the scores and points and, for
/// type 1, the Elo ratings and leagues.
/// </summary>
public class GameServerState
{

	class Player
	{
		public int Id;
		public string Name; // null until the player registers (an anonymous session)
		public string Email;
		public string SecurityCode;
		public int UnlockPoints;
		public int League;
		public int BestLeague;
		public int Wins;
		public int Points; // experience: each better campaign score and each match score adds to it
		public readonly Dictionary<int, int> Ratings = new Dictionary<int, int>();
		public readonly Dictionary<string, int> CampaignScores = new Dictionary<string, int>();
		public JObject Data; // the player's synced data: version, where and when it was pushed from, the values
		public readonly List<string> Unlocks = new List<string>(); // customization items, "<category>[-<bot class>]_<name>"
	}

	class Match
	{
		public int Id, Type, Mode, MissionId, EngineVersion;
		public int RatingChange; // player 1's, of a ranked match (player 2's is its opposite)
		public readonly Player[] Players = new Player[2];
		public readonly JToken[] Teams = new JToken[2];
		public readonly int[] Reported = new int[2];
		public readonly int[] Scores = new int[2];
		public int Winner; // 0 until a result is set, then the winner as the game sent it: the winning slot (1 or 2), or -1 for a draw
		public long Created, Started;
		public bool Deleted, Recorded;
	}

	class ServiceError : Exception
	{
		public readonly string Code;
		public ServiceError(string code) : base(code) { Code = code; }
	}

	public int InitialUnlockPoints;
	public int InitialRating = 1000;
	public int DefaultLeague = 1;
	public int[] RatedModes = { 2, 3, 6 }; // Match.GameMode Collection, Elimination, Domination
	public JObject SharedConfig; // the game's shared config ("Version" and its values), sent to a game whose version ("gcv") is older
								 // Unlock points price of a customization item, by its category and tier (1 to 3)
	public readonly Dictionary<string, int[]> TierPrices = new Dictionary<string, int[]> {
		{ "SkinColorPattern", new[] { 100, 250, 500 } }, { "SkinColor", new[] { 100, 250, 500 } }, { "SkinTexture", new[] { 100, 250, 500 } }
	};
	public readonly Dictionary<int, List<int>> MissionsByMode = new Dictionary<int, List<int>>(); // the server's multiplayer missions, by match mode
	public bool Maintenance; // every service answers MT
	public readonly List<JObject> Tournaments = new List<JObject>(); // { I: id, N: name, S: state, R: open to registration }, sent with the tournament match lists
	public readonly HashSet<string> TournamentRegistrations = new HashSet<string>(); // "<player name>/<tournament id>"
	public readonly List<JObject> Announcements = new List<JObject>(); // sent to a game that asks for them ("ga")
	public readonly List<string> BugReports = new List<string>();
	public readonly List<string> BugLogs = new List<string>();
	public readonly Dictionary<string, string> SurveyAnswers = new Dictionary<string, string>();

	readonly object gate = new object();
	readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
	readonly List<Player> players = new List<Player>();
	readonly List<Match> matches = new List<Match>();
	readonly Random random = new Random();
	int nextPlayerId = 1, nextMatchId = 1;

	public string Handle(string service, Dictionary<string, string> form)
	{
		lock (gate)
		{
			string session = Param(form, "s") ?? Param(form, "d") ?? "";
			if (!sessions.ContainsKey(session)) sessions[session] = NewPlayer();
			JToken data;
			try
			{
				if (Maintenance) throw new ServiceError("MT");
				data = Run(service, form, session);
			}
			catch (ServiceError e)
			{
				Console.WriteLine("{0}: error {1}", service, e.Code);
				return new JObject { { "E", e.Code } }.ToString(Formatting.None);
			}
			Console.WriteLine("{0}: ok", service);
			JObject envelope = Envelope(sessions[session], data);
			if (Param(form, "ga") == "true") envelope["A"] = new JArray(Announcements);
			if (SharedConfig != null && IntOr(form, "gcv", 0) < (int)SharedConfig["Version"]) envelope["SGC"] = SharedConfig;
			return envelope.ToString(Formatting.None);
		}
	}

	JToken Run(string service, Dictionary<string, string> form, string session)
	{
		Player player = sessions[session];
		switch (service)
		{
			case "Register": return Register(session, Param(form, "playerName"));
			case "Login":
				Player named = FindByName(Param(form, "playerName"));
				if (named == null) throw new ServiceError("IPN");
				Console.WriteLine("Security code of {0}: {1}", named.Name, named.SecurityCode); // the server would e-mail it
				return "";
			case "CheckSecurityCode":
				Player account = FindByName(Param(form, "playerName"));
				if (account == null) throw new ServiceError("IPN");
				if (account.SecurityCode != (Param(form, "securityCode") ?? "").Trim().ToUpperInvariant()) throw new ServiceError("ISC");
				sessions[session] = account;
				return "";
			case "GetSecurityCode": return Account(player).SecurityCode;
			case "SetEmail": return SetEmail(Account(player), Param(form, "email"));
			case "GetPlayerEmail": return Account(player).Email ?? "";
			case "GetPlayerDataVersion": return player.Data == null ? 0 : (int)player.Data["Version"];
			case "SetPlayerData": return SetPlayerData(player, form);
			case "GetPlayerData": return player.Data ?? new JObject { { "Version", 0 } };
			case "CreateMatch": return CreateMatch(Account(player), form);
			case "JoinMatch": return JoinMatch(Account(player), FindMatch(form));
			case "GetMatchList": return MatchList(Account(player), Int(form, "matchType"), IntOr(form, "matchScope", 3));
			case "GetMatch": return MatchDetails(Account(player), FindMatch(form, "MI")); // a match asked for by its ID (replay)
			case "GetMatchPlayerConfig":
				Match config = FindMatch(form);
				int slot = Slot(config, Account(player));
				if (slot < 0) throw new ServiceError("AC");
				return new JObject { { "PC", config.Teams[slot] } };
			case "CommitMatch": return CommitMatch(Account(player), FindMatch(form), Param(form, "playerConfig"));
			case "SetMatchWinner": return SetMatchWinner(Account(player), FindMatch(form), form);
			case "DeleteMatch": return DeleteMatch(Account(player), FindMatch(form));
			case "GetLeaderboardPlayers": return Leaderboard(player, IntOr(form, "matchMode", 1), IntOr(form, "maxPlayerCount", 100));
			case "GetNextRecordableMatch":
				foreach (Match m in matches)
				{
					if (m.Deleted || m.Recorded || m.Winner == 0) continue;
					m.Recorded = true;
					return MatchDetails(m.Players[0], m);
				}
				throw new ServiceError("RC");
			case "SetCampaignMissionResult":
				string key = string.Format("{0}/{1}/{2}", Int(form, "matchMode"), Int(form, "chapter"), Int(form, "level"));
				int score = Int(form, "playerScore"), best;
				player.CampaignScores.TryGetValue(key, out best);
				if (score > best)
				{
					player.CampaignScores[key] = score;
					player.Points += score - best;
				}
				return "";
			case "RegisterToTournament":
				string tournament = Param(form, "tournamentID");
				if (!Tournaments.Exists(t => (string)t["I"] == tournament)) throw new ServiceError("TN");
				TournamentRegistrations.Add(Account(player).Name + "/" + tournament);
				return "";
			case "AnswerSurvey":
				SurveyAnswers[player.Id + "/" + Param(form, "announcementID")] = Param(form, "answerNumber");
				return "";
			case "UnlockCustomizationItems": return UnlockItems(player, Param(form, "items"));
			case "ReportBug":
				BugReports.Add(Param(form, "message") ?? "");
				BugLogs.Add(Param(form, "logs") ?? "");
				return "";
			default:
				throw new ServiceError("BR");
		}
	}

	// What the player would read in the e-mail the server sends, and what it keeps
	public string SecurityCodeOf(string name) { lock (gate) { Player p = FindByName(name); return p == null ? null : p.SecurityCode; } }
	public string EmailOf(string name) { lock (gate) { Player p = FindByName(name); return p == null ? null : p.Email; } }

	JToken Register(string session, string name)
	{
		name = (name ?? "").Trim();
		if (name.Length < 3 || name.Length > 16) throw new ServiceError("IPN");
		if (FindByName(name) != null) throw new ServiceError("DPN");
		Player player = sessions[session];
		if (player.Name != null) sessions[session] = player = NewPlayer();
		player.Name = name;
		player.SecurityCode = NewSecurityCode();
		return "";
	}

	// items: "<category>[-<bot class>]_<name>/<tier>" separated by spaces, paid together with unlock points
	JToken UnlockItems(Player player, string items)
	{
		var keys = new List<string>();
		int price = 0;
		foreach (string item in (items ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int slash = item.LastIndexOf('/'), tier;
			if (slash < 0 || !int.TryParse(item.Substring(slash + 1), out tier)) throw new ServiceError("IP");
			string key = item.Substring(0, slash);
			int[] prices;
			if (!TierPrices.TryGetValue(key.Split('_', '-')[0], out prices) || tier < 1 || tier > prices.Length) throw new ServiceError("IP");
			if (player.Unlocks.Contains(key)) throw new ServiceError("AU");
			price += prices[tier - 1];
			keys.Add(key);
		}
		if (keys.Count == 0) throw new ServiceError("IP");
		if (price > player.UnlockPoints) throw new ServiceError("NU");
		player.UnlockPoints -= price;
		player.Unlocks.AddRange(keys);
		return "";
	}

	JToken SetEmail(Player player, string email)
	{
		email = (email ?? "").Trim();
		foreach (Player other in players)
			if (other != player && other.Email != null && string.Equals(other.Email, email, StringComparison.OrdinalIgnoreCase))
				throw new ServiceError("DEM");
		player.Email = email.Length == 0 ? null : email;
		return "";
	}

	// A push made over a newer one from elsewhere is refused (UD) unless forced
	JToken SetPlayerData(Player player, Dictionary<string, string> form)
	{
		int version = player.Data == null ? 0 : (int)player.Data["Version"];
		if (IntOr(form, "pv", 0) < version && Param(form, "f") != "1") throw new ServiceError("UD");
		JObject data;
		try
		{
			data = JObject.Parse(Param(form, "pd") ?? "{}");
		}
		catch (JsonReaderException)
		{
			throw new ServiceError("IP");
		}
		player.Data = new JObject {
			{ "Version", version + 1 }, { "Device", Param(form, "d") }, { "Platform", Param(form, "p") },
			{ "Time", Now() }, { "GameVersion", Param(form, "g") }, { "Data", data }
		};
		return version + 1;
	}

	JToken CreateMatch(Player player, Dictionary<string, string> form)
	{
		int type = Int(form, "matchType"), mode = Int(form, "matchMode"), engine = IntOr(form, "resolutionEngineVersion", 0);
		string opponentName = Param(form, "opponentPlayerName");
		Player opponent = null;
		if (opponentName != null)
		{
			opponent = FindByName(opponentName);
			if (opponent == null || opponent == player) throw new ServiceError("IPN");
		}
		else if (type == 0 || type == 1)
		{
			// ranked and unranked: take the seat of an open match of another player first
			foreach (Match open in matches)
			{
				if (open.Deleted || open.Type != type || open.Mode != mode || open.EngineVersion != engine) continue;
				if (open.Players[1] != null || open.Players[0] == player) continue;
				open.Players[1] = player;
				return new JObject { { "NM", false }, { "MI", open.Id } };
			}
		}
		// a match asked for without a mission gets one of its mode
		int missionId = IntOr(form, "missionID", 0);
		List<int> missions;
		if (missionId <= 0 && MissionsByMode.TryGetValue(mode, out missions) && missions.Count > 0) missionId = missions[random.Next(missions.Count)];
		var match = new Match { Id = nextMatchId++, Type = type, Mode = mode, MissionId = missionId, EngineVersion = engine, Created = Now() };
		match.Players[0] = player;
		match.Players[1] = opponent;
		matches.Add(match);
		return new JObject { { "NM", opponent != null }, { "MI", match.Id } };
	}

	JToken JoinMatch(Player player, Match match)
	{
		int slot = Slot(match, player);
		if (slot < 0)
		{
			if (match.Players[1] != null) throw new ServiceError("FM");
			match.Players[1] = player;
			slot = 1;
		}
		return new JObject { { "M", match.MissionId }, { "S", slot + 1 } };
	}

	JToken CommitMatch(Player player, Match match, string playerConfig)
	{
		int slot = Slot(match, player);
		if (slot < 0) throw new ServiceError("AC");
		if (match.Teams[slot] != null) throw new ServiceError("ACM");
		if (match.Winner != 0) throw new ServiceError("CN");
		try
		{
			match.Teams[slot] = JToken.Parse(playerConfig ?? "");
		}
		catch (JsonReaderException)
		{
			throw new ServiceError("IP");
		}
		bool ready = match.Teams[0] != null && match.Teams[1] != null;
		if (ready) match.Started = Now();
		return new JObject { { "R", ready } };
	}

	JToken SetMatchWinner(Player player, Match match, Dictionary<string, string> form)
	{
		int slot = Slot(match, player);
		if (slot < 0) throw new ServiceError("AC");
		if (match.Teams[0] == null || match.Teams[1] == null) throw new ServiceError("UCM");
		int winner = Int(form, "winnerPlayerSlot");
		match.Reported[slot] = winner;
		if (match.Winner == 0)
		{
			match.Winner = winner;
			match.Scores[0] = IntOr(form, "player1Score", 0);
			match.Scores[1] = IntOr(form, "player2Score", 0);
			match.Players[0].Points += match.Scores[0];
			match.Players[1].Points += match.Scores[1];
			if (match.Type == 1) Rate(match);
			if (match.Winner == 1 || match.Winner == 2) match.Players[match.Winner - 1].Wins++;
		}
		return new JObject { { "P1SD", match.RatingChange } };
	}

	// Elo, for the match's mode
	void Rate(Match match)
	{
		int r1 = Rating(match.Players[0], match.Mode), r2 = Rating(match.Players[1], match.Mode);
		double expected = 1.0 / (1.0 + Math.Pow(10.0, (r2 - r1) / 400.0));
		double result = match.Winner == 1 ? 1.0 : match.Winner == 2 ? 0.0 : 0.5;
		int change = match.RatingChange = (int)Math.Round(32.0 * (result - expected));
		match.Players[0].Ratings[match.Mode] = r1 + change;
		match.Players[1].Ratings[match.Mode] = r2 - change;
		Move(match.Players[0]);
		Move(match.Players[1]);
	}

	// Promotion and demotion by the rating over all modes, at the scores of the shared config's leagues
	void Move(Player player)
	{
		JArray leagues = SharedConfig == null ? null : SharedConfig["LeagueConfigs"] as JArray;
		if (leagues == null || player.League < 1 || player.League > leagues.Count) return;
		int rating = Rating(player, 1);
		JToken league = leagues[player.League - 1];
		if (player.League < leagues.Count && rating >= (int)league["PromotionScore"]) player.League++;
		else if (player.League > 1 && rating < (int)league["DemotionScore"]) player.League--;
		player.BestLeague = Math.Max(player.BestLeague, player.League);
	}

	JToken DeleteMatch(Player player, Match match)
	{
		if (Slot(match, player) < 0) throw new ServiceError("AC"); // its creator, or the invitee declining
		if (match.Players[1] != null && match.Teams[1] != null) throw new ServiceError("DM"); // the opponent has played
		match.Deleted = true;
		return "";
	}

	JToken MatchList(Player player, int type, int scope)
	{
		var list = new JArray();
		foreach (Match m in matches)
		{
			if (m.Deleted || m.Type != type) continue;
			int slot = Slot(m, player);
			if (scope == 1 && slot < 0) continue; // MatchScope.Player: the player's own matches
			list.Add(new JObject {
				{ "I", m.Id }, { "M", m.MissionId }, { "R", m.EngineVersion },
				{ "P1", Name(m.Players[0]) }, { "P2", Name(m.Players[1]) },
				{ "S", slot + 1 }, { "WW", m.Winner }, { "W", slot < 0 ? 0 : m.Reported[slot] },
				{ "I1", m.Scores[0] }, { "I2", m.Scores[1] }, { "D", m.RatingChange },
				{ "C1", m.Teams[0] != null }, { "C2", m.Teams[1] != null },
				{ "CT", m.Created }, { "ST", m.Started }
			});
		}
		JObject answer = Standing(player);
		answer["T"] = type == 3 ? new JArray(Tournaments) : new JArray(); // MatchType.Tournament
		answer["M"] = list;
		return answer;
	}

	JToken MatchDetails(Player player, Match m)
	{
		int slot = Slot(m, player);
		return new JObject {
			{ "ID", m.Id }, { "TP", m.Type }, { "MI", m.MissionId }, { "R", m.EngineVersion },
			{ "P1N", Name(m.Players[0]) }, { "P2N", Name(m.Players[1]) },
			{ "P1C", m.Teams[0] }, { "P2C", m.Teams[1] },
			{ "P1P", m.Teams[0] != null }, { "P2P", m.Teams[1] != null },
			{ "LPS", slot + 1 }, { "WPS", m.Winner }, { "LWS", slot < 0 ? 0 : m.Reported[slot] },
			{ "P1S", m.Scores[0] }, { "P2S", m.Scores[1] }, { "TS", m.Created }
		};
	}

	JToken Leaderboard(Player player, int mode, int max)
	{
		List<Player> ranked = Ranked(mode);
		var rows = new JArray();
		for (int i = 0; i < ranked.Count && i < max; i++)
			rows.Add(new JObject { { "I", ranked[i].Id }, { "N", ranked[i].Name }, { "R", i + 1 }, { "S", Rating(ranked[i], mode) }, { "X", ranked[i].Wins }, { "O", true } }); // O: a player's row, with its stats and invitation buttons
		JObject answer = Standing(player);
		answer["P"] = rows;
		return answer;
	}

	// The player's own standing, sent with the match list and the leaderboard: rating, league, best league, rank, points
	JObject Standing(Player player)
	{
		int rank = Ranked(1).IndexOf(player) + 1;
		return new JObject { { "S", Rating(player, 1) }, { "L", player.League }, { "ML", player.BestLeague }, { "TS", rank }, { "PP", player.Points } };
	}

	List<Player> Ranked(int mode)
	{
		var ranked = new List<Player>();
		foreach (Player p in players) if (p.Name != null) ranked.Add(p);
		ranked.Sort((a, b) => Rating(b, mode).CompareTo(Rating(a, mode)));
		return ranked;
	}

	// Match.GameMode.All (1) is the sum over the rated modes
	int Rating(Player player, int mode)
	{
		if (mode == 1)
		{
			int sum = 0;
			foreach (int rated in RatedModes) sum += Rating(player, rated);
			return sum;
		}
		int rating;
		return player.Ratings.TryGetValue(mode, out rating) ? rating : InitialRating;
	}

	JObject Envelope(Player player, JToken data)
	{
		return new JObject {
			{ "PN", player.Name }, { "PI", player.Name != null ? player.Id.ToString() : "" },
			{ "PG", 0 }, { "PR", false }, { "DC", false }, { "UP", player.UnlockPoints },
			{ "GR", -1 }, { "LR", -1 }, { "US", new JArray(player.Unlocks) }, { "A", new JArray() }, { "D", data }
		};
	}

	Player NewPlayer()
	{
		var player = new Player { Id = nextPlayerId++, UnlockPoints = SharedConfig == null ? InitialUnlockPoints : (int)SharedConfig["InitUnlockPoints"], League = DefaultLeague, BestLeague = DefaultLeague };
		players.Add(player);
		return player;
	}

	string NewSecurityCode()
	{
		const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		var code = new char[6];
		for (int i = 0; i < code.Length; i++) code[i] = chars[random.Next(chars.Length)];
		return new string(code);
	}

	Player FindByName(string name)
	{
		if (name == null) return null;
		foreach (Player p in players)
			if (p.Name != null && string.Equals(p.Name, name.Trim(), StringComparison.OrdinalIgnoreCase)) return p;
		return null;
	}

	Match FindMatch(Dictionary<string, string> form, string unknown = "UM")
	{
		int id = Int(form, "matchID");
		foreach (Match m in matches)
		{
			if (m.Id != id) continue;
			if (m.Deleted) throw new ServiceError("DM");
			return m;
		}
		throw new ServiceError(unknown);
	}

	static Player Account(Player player)
	{
		if (player.Name == null) throw new ServiceError("PN");
		return player;
	}

	static int Slot(Match match, Player player) { return match.Players[0] == player ? 0 : match.Players[1] == player ? 1 : -1; }
	static string Name(Player player) { return player == null ? null : player.Name; }
	static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

	static string Param(Dictionary<string, string> form, string key)
	{
		string value;
		return form.TryGetValue(key, out value) && value.Length > 0 ? value : null;
	}

	static int Int(Dictionary<string, string> form, string key)
	{
		int value;
		if (!int.TryParse(Param(form, key), out value)) throw new ServiceError("IP");
		return value;
	}

	static int IntOr(Dictionary<string, string> form, string key, int fallback)
	{
		int value;
		return int.TryParse(Param(form, key), out value) ? value : fallback;
	}
}

// Stand-in for the game's backend service (GameSparks): no network; requests are answered at once from an
// in-memory store of players, their data and best scores. GS.Available = false acts offline.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

namespace GameSparks.Core {
	public class GSData {
		internal Dictionary<string, object> d = new Dictionary<string, object> ();
		public GSData Add (string key, object value) { d[key] = value; return this; }
		object Get (string key) { object v; d.TryGetValue (key, out v); return v; }
		public string GetString (string key) { return Get (key) as string; }
		public long GetLong (string key) { object v = Get (key); return v == null ? 0 : Convert.ToInt64 (v); }
		public int GetInt (string key) { return (int)GetLong (key); }
		public GSData GetGSData (string key) { return Get (key) as GSData; }
		public List<GSData> GetGSDataList (string key) { return Get (key) as List<GSData> ?? new List<GSData> (); }
		public GSData Clone () {
			GSData c = new GSData ();
			foreach (var kv in d)
				c.d[kv.Key] = kv.Value is GSData g ? g.Clone () : kv.Value is List<GSData> l ? l.ConvertAll (x => x.Clone ()) : kv.Value;
			return c;
		}
	}

	public static class GS {
		public static bool Available = true;
		internal class Player { public string id, name; public GSData data = new GSData (), best; }
		// user name, or "fb:" + Facebook id, to player
		internal static Dictionary<string, Player> names = new Dictionary<string, Player> ();
		internal static List<Player> players = new List<Player> ();
		internal static Player current;

		public static void Reset () { Available = true; names.Clear (); players.Clear (); current = null; }

		// Test hook: a player's stored data (live: a test may put server grants here, e.g. AWARD).
		public static GSData PlayerData (string userId) { return players.Find (x => x.id == userId)?.data; }


		internal static GSData Error (string key, string value) { return new GSData ().Add (key, value); }
	}
}

namespace GameSparks.Api.Responses {
	public class GSResponse { public GSData Errors, ScriptData; public bool HasErrors { get { return Errors != null; } } }
	public class AuthenticationResponse : GSResponse { public string UserId, DisplayName; public bool NewPlayer; }
	public class LogEventResponse : GSResponse { }
	public class LeaderboardData : GSData { public int Rank; public string UserId, UserName; }
	public class LeaderboardDataResponse : GSResponse { public List<LeaderboardData> Data = new List<LeaderboardData> (); }
}

namespace GameSparks.Api.Messages {
	// Pushed when a posted score is the player's new best.
	public class NewHighScoreMessage { public static Action<GSData> Listener; }
}

namespace GameSparks.Api.Requests {
	public abstract class GSRequest<R> where R : GSResponse, new () {
		protected bool signIn; // needs no signed-in player
		protected abstract void Answer (R r);

		public void Send (Action<R> callback) {
			R r = new R ();
			if (!GS.Available) r.Errors = GS.Error ("error", "timeout");
			else if (!signIn && GS.current == null) r.Errors = GS.Error ("authentication", "NOTAUTHORIZED");
			else Answer (r);
			callback?.Invoke (r);
		}
	}

	// Finds the player by user name, or makes a new one.
	public class AuthenticationRequest : GSRequest<AuthenticationResponse> {
		protected string user, display;
		public AuthenticationRequest () { signIn = true; }
		public AuthenticationRequest SetUserName (string v) { user = v; return this; }
		public AuthenticationRequest SetDisplayName (string v) { display = v; return this; }
		protected override void Answer (AuthenticationResponse r) {
			if (string.IsNullOrEmpty (user)) { r.Errors = GS.Error ("USERNAME", "REQUIRED"); return; }
			GS.Player p;
			r.NewPlayer = !GS.names.TryGetValue (user, out p);
			if (r.NewPlayer) GS.players.Add (GS.names[user] = p = new GS.Player { id = (GS.players.Count + 1).ToString ("x24"), name = display ?? user });
			GS.current = p; r.UserId = p.id; r.DisplayName = p.name;
		}
	}

	// Signs in the player with this Facebook id; else connects it to the signed-in player (renamed) or a new one.
	public class FacebookConnectRequest : AuthenticationRequest {
		public FacebookConnectRequest SetFacebookId (string v) { user = string.IsNullOrEmpty (v) ? null : "fb:" + v; return this; }
		protected override void Answer (AuthenticationResponse r) {
			if (user != null && GS.current != null && !GS.names.ContainsKey (user)) {
				GS.names[user] = GS.current;
				GS.current.name = display ?? GS.current.name;
			}
			base.Answer (r);
		}
	}

	// SAVE (attribute DATA: kept as sent), LOAD (ScriptData: that data), SCORE (attributes kept if SCORE is a best).
	public class LogEventRequest : GSRequest<LogEventResponse> {
		string key;
		GSData attr = new GSData ();
		public LogEventRequest SetEventKey (string v) { key = v; return this; }
		public LogEventRequest SetEventAttribute (string name, object value) { attr.Add (name, value); return this; }
		protected override void Answer (LogEventResponse r) {
			GS.Player p = GS.current;
			if (key == "SAVE") p.data = (attr.GetGSData ("DATA") ?? new GSData ()).Clone ();
			else if (key == "LOAD") r.ScriptData = p.data.Clone ();
			else if (key != "SCORE") r.Errors = GS.Error ("eventKey", "INVALID");
			else if (p.best == null || attr.GetLong ("SCORE") > p.best.GetLong ("SCORE")) {
				p.best = attr.Clone ();
				NewHighScoreMessage.Listener?.Invoke (attr.Clone ());
			}
		}
	}

	// The players' best scores, highest first, ranked from 1.
	public class LeaderboardDataRequest : GSRequest<LeaderboardDataResponse> {
		protected override void Answer (LeaderboardDataResponse r) {
			foreach (GS.Player p in GS.players.Where (x => x.best != null).OrderByDescending (x => x.best.GetLong ("SCORE")))
				r.Data.Add (new LeaderboardData { Rank = r.Data.Count + 1, UserId = p.id, UserName = p.name, d = p.best.Clone ().d });
		}
	}
}

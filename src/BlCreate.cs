using UnityEngine;
using System.Collections.Generic;

public class BlCreate : MonoBehaviour {

	// Rows count in the hero's y: a hero treading row r stands at y = r + 1. floor is one above the top
	// row that has arrived; heroes below floorfinished die and the camera's parent follows it.
	public int floor;
	public int floorfinished;
	public float speed = 5f;
	public float delay = 1.5f;

	private int _row = -1;
	private int _shownFloor;
	private float _next = float.MaxValue;
	private Dictionary<int, Transform> _rows = new Dictionary<int, Transform> ();
	private Dictionary<int, int> _moving = new Dictionary<int, int> ();
	private Dictionary<int, int> _exits = new Dictionary<int, int> ();
	private List<Transform> _warps = new List<Transform> ();
	private List<BlMove> _sliding = new List<BlMove> ();
	private HeroSkill heroskill;
	private GameObject _nFloor;

	#region Event
	void Start () {
		heroskill = GameObject.FindGameObjectWithTag ("GameController").GetComponent<HeroSkill> ();
		Build (false);
	}

	void Update () {
		// A warp may raise floor: the rows up to it are put in place at once.
		while (_row < floor - 1)
			Build (false);
		if (heroskill._heroList.Count > 0) {
			if (Time.time >= _next)
				CreateBrick ();
		} else {
			// With no hero left the rows on their way settle at once, ready for a hero to come back.
			foreach (BlMove m in _sliding)
				m.transform.position = new Vector3 (m.posiX, m.posiY);
		}
		if (floorfinished < floor - 1) {
			floorfinished++;
			Transform _old;
			if (_rows.TryGetValue (floorfinished - 10, out _old)) {
				Destroy (_old.gameObject);
				_rows.Remove (floorfinished - 10);
			}
		}
		Transform _cam = Camera.main.transform.parent;
		_cam.position = Vector3.MoveTowards (_cam.position, new Vector3 (0f, floorfinished), 5f * Time.deltaTime);
		if (GameStatus.FLOOR > _shownFloor) {
			_shownFloor = GameStatus.FLOOR;
			if (_nFloor)
				Destroy (_nFloor);
			_nFloor = Instantiate (Resources.Load<GameObject> ("Prefabs/Game/ShowNFloor"), new Vector3 (0f, floor + 2f), Quaternion.identity);
		}
		// A warp once used holds the aura it made.
		for (int i = _warps.Count - 1; i >= 0; i--) {
			if (_warps [i] == null || _warps [i].childCount > 0) {
				if (_warps [i] != null)
					GameStatus.G_WARP++;
				_warps.RemoveAt (i);
			}
		}
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Builds the next row; its bricks slide in from the sides, the outer ones first.
	/// </summary>
	public void CreateBrick () {
		_next = float.MaxValue;
		Build (true);
	}

	public void recreiveBonus (int diamond, int count = 8) {
		GameStatus.COIN += count;
		GameStatus.DIAMOND += diamond;
		GameStatus.G_DIAMOND += diamond;
	}

	/// <summary>
	/// Builds the exit of an extra warp: door - 1 is its row.
	/// </summary>
	public void extraWarp (int door) {
		if (!_exits.ContainsKey (door - 1))
			Warp (door - 1, "WarpExit", door, Random.Range (-4, 5));
	}
	#endregion

	#region Private Function
	private void Build (bool slide) {
		int r = ++_row;
		int _exit, _warp = r > 2 && Random.value < 0.15f ? Random.Range (-4, 5) : 9;
		if (!_exits.TryGetValue (r, out _exit))
			_exit = 9;
		_moving [r] = 0;
		for (int k = 0; k < 9; k++) {
			int x = k % 2 == 0 ? k / 2 - 4 : 4 - k / 2;
			if (x == _exit)
				continue;
			BlStatus _bl;
			if (x == _warp) {
				// A warp leads 3 to 5 rows up; an extra warp 8 to 12, its exit built when it is taken.
				int e = r + Random.Range (3, 6);
				bool extra = _exits.ContainsKey (e) || Random.value < 0.25f;
				_bl = Warp (r, extra ? "WarpExtra" : "WarpEntry", extra ? r + Random.Range (9, 14) : e + 1, x);
				if (!extra)
					Warp (e, "WarpExit", e + 1, Random.Range (-4, 5));
				_warps.Add (_bl.transform);
			} else {
				_bl = Piece ("brick", r, x, "Floor");
				if (r > 1 && Random.value < 0.08f) {
					_bl.gameObject.AddComponent<BlSpike> ();
					_bl.isHit = true;
					GameStatus.G_SPIKE++;
				}
			}
			if (slide) {
				int side = x < 0 || (x == 0 && r % 2 == 0) ? -1 : 1;
				_bl.transform.position = new Vector3 (side * (6 + k), r);
				BlMove _move = _bl.GetComponent<BlMove> ();
				_move.prefix = -side;
				_move.posiX = x;
				_move.posiY = r;
				_move.speed = speed;
				_move.id = k;
				_move.FINISHED += Finished;
				_move.move = true;
				_sliding.Add (_move);
				_moving [r]++;
			}
		}
		if (r > 0 && Random.value < 0.3f) {
			int big = Random.value < 0.2f ? 5 : 1;
			BlStatus _coin = Piece ("coin", r, Random.Range (-4, 5), "Coin");
			_coin.score = 10 * big;
			_coin.gold = big;
			_coin.diamond = Random.value < 0.1f ? 1 : 0;
		}
		// The ghosts of earlier deaths lie as eggs where they died, named by their tid.
		foreach (Tuple<string, Vector3> g in GhostStatusList.ghosts) {
			if (Mathf.RoundToInt (g.Second.y) == r) {
				Piece ("egg", r, g.Second.x, "Egg").name = g.First;
				GameStatus.G_GHOST++;
			}
		}
		if (_moving [r] == 0)
			Arrived (r);
	}

	private void Finished (BlMove bl) {
		bl.FINISHED -= Finished;
		_sliding.Remove (bl);
		int r = Mathf.RoundToInt (bl.posiY);
		if (--_moving [r] == 0)
			Arrived (r);
	}

	private void Arrived (int r) {
		floor = Mathf.Max (floor, r + 1);
		_next = Time.time + delay;
	}

	private BlStatus Warp (int r, string tag, int door, int x) {
		BlStatus _bl = Piece ("warp", r, x, tag);
		_bl.door = door;
		// A warp is never trodden, so it counts as hit for a full row.
		_bl.isHit = true;
		if (tag == "WarpExit")
			_exits [r] = x;
		return _bl;
	}

	private BlStatus Piece (string prefab, int r, float x, string tag) {
		Transform _floor;
		if (!_rows.TryGetValue (r, out _floor)) {
			_floor = new GameObject ("floor" + r).transform;
			_floor.position = new Vector3 (0f, r);
			_floor.parent = transform;
			_rows [r] = _floor;
		}
		GameObject _go = Instantiate (Resources.Load<GameObject> ("Prefabs/Game/bl/" + prefab), new Vector3 (x, r), Quaternion.identity);
		_go.transform.parent = _floor;
		_go.tag = tag;
		return _go.GetComponent<BlStatus> ();
	}
	#endregion
}

using UnityEngine;
using System.Collections.Generic;

public class HeroSkill : MonoBehaviour {

	public List<HeroController> _heroList = new List<HeroController> ();
	public float _score = 1f;
	public float _bonus;
	public float _bonusSpacialBonus = 10f;
	public int _diamond = 1;
	public bool isWhenBrickJassy, isWhenBrickUwargg, isWhenBrickAndy, isHoody;

	[SerializeField]
	private IconSkill _iconSkill;

	// IconSkill ids of the skilled characters: 1 Jassy, 2 Uwargg, 4 Andy, 6 Hoody.
	private static Dictionary<string, int> SKILL = new Dictionary<string, int> {
		{ "p002", 1 }, { "p003", 2 }, { "p004", 4 }, { "p024", 6 }
	};

	/// <summary>
	/// Recomputes the team's values from the heroes alive and shows them. A follower of the player's own
	/// character doubles coin score (id 5), any other follower adds a fifth of it (id 3).
	/// </summary>
	public void checkBonus () {
		_heroList.RemoveAll (h => h == null || h.isDead);
		_score = 1f;
		_bonus = 0f;
		_bonusSpacialBonus = 10f + 2f * Mathf.Max (0, _heroList.Count - 1);
		_diamond = 1;
		isWhenBrickJassy = isWhenBrickUwargg = isWhenBrickAndy = isHoody = false;
		if (_iconSkill)
			_iconSkill.ClearBonus ();
		for (int i = 0; i < _heroList.Count; i++) {
			int id;
			if (!SKILL.TryGetValue (_heroList [i].tid, out id))
				id = i == 0 ? 0 : _heroList [i].tid == GhostStatusList.CTID ? 5 : 3;
			switch (id) {
			case 1: isWhenBrickJassy = true; break;
			case 2: isWhenBrickUwargg = true; break;
			case 3: _bonus += 0.2f; break;
			case 4: isWhenBrickAndy = true; break;
			case 5: _score += 1f; break;
			case 6: isHoody = true; break;
			}
			if (_iconSkill)
				_iconSkill.AddBonus (id);
		}
	}
}

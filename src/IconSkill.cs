/*
 * Adds bonus icons as children in a row, each 0.25 units right of the last. ClearBonus resets both
 * counters and destroys every icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconSkill : MonoBehaviour {

	[SerializeField]
	private GameObject[] icPrefab;
	private int bonusCoin = 0;
	private int bonusx2 = 0;

	public void AddBonus (int id){
		int getC = 0;
		// An id maps to an icon number n, which uses icPrefab[n-1]. Ids 3 and 5 step up on repeats
		// and stop at 4 extra: id 3 gives icons 3, 4, 5, 6, 7, 7.
		switch (id) {
		case 1:
			getC = 1;
			break;
		case 2:
			getC = 2;
			break;
		case 3:
			getC = 3+bonusCoin;
			if((bonusCoin += 1)>4) bonusCoin = 4;
			break;
		case 4:
			getC = 8;
			break;
		case 5:
			getC = 9+bonusx2;
			if((bonusx2 += 1)>4) bonusx2 = 4;
			break;
		case 6:
			getC = 14;
			break;
		default :
			break;
		}

		if (getC > 0) {
			int _cc = transform.childCount;
			var _pos = transform.position + new Vector3 (0.25f * _cc, 0, 0);
			GameObject ic = Instantiate (icPrefab [getC-1], _pos, Quaternion.identity);
			ic.name = getC.ToString();
			ic.transform.parent = transform;
			ic.transform.localScale = Vector3.one;
		}
	}
	public void ClearBonus(){
		bonusCoin = 0;
		bonusx2 = 0;
		for (int i = transform.childCount - 1; i >= 0; i--) {
			Destroy (transform.GetChild (i).gameObject);
		}
	}
}

/*
 * On start, hides its own sprite and spawns a spiked prefab as a child; destroy reverses this by
 * restoring full opacity and removing the spike and this component.
 */
using UnityEngine;

public class BlSpike : MonoBehaviour {

	private GameObject _spike;


	// Use this for initialization
	void Start () {

		Vector3 spos = transform.position;
		transform.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
		 _spike =  Instantiate(Resources.Load("Prefabs/Game/bl/bl-spiked",
                				  typeof(GameObject)), spos, Quaternion.identity) as GameObject;
			_spike.transform.parent = transform;
	}
	
	public void destroy(){
		transform.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
		Destroy(_spike);
		Destroy(this);
	}

}

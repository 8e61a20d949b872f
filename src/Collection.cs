/*
 * Builds the character collection screen and shows the details of the selected character. On
 * enable it snapshots the owned character list and then fills a paged scroll view from the full
 * character catalog, putting ten items on each page. The owned ones use one prefab and the rest
 * another. After a short delay it selects the current character, which fills the detail panel and
 * snaps the scroll view to that character's group. The list is rebuilt again whenever the
 * USER_CHAR event fires.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Facebook.Unity;
public class Collection : MonoBehaviour {
	#region Serialized Field
	[SerializeField] private DynamicScrollView _CollectionView;
	[SerializeField] private ScrollRectSnap _ScrollRectSnap;
	[SerializeField] private Text _t_name;
	[SerializeField] private Image _img_char;
	[SerializeField] private Text _t_score;
	[SerializeField] private GameObject _t_infinity;
	[SerializeField] private Text _t_ghost;
	[SerializeField] private Text _t_skill;
	[SerializeField] private Text _t_lvl;
	[SerializeField] private EXPBar _g_exp;
	#endregion

	/// <summary>
	/// Group index for the scroll snap. It is set in SelectChar and read later by point.
	/// </summary>
	private int cid;
	[SerializeField] private GameObject[] ItemPrefabs;

	/// <summary>
	/// Owned characters as they were when the screen was enabled. Owned characters missing from
	/// this snapshot are marked as new.
	/// </summary>
	private CharacterStatus[] cList;

	#region Event
	void Awake(){
		GameSparkManager.instance.USER_CHAR += CharacterInfo;
	}

	void OnEnable(){
		AdMobManager.instance.HideBanner();
		// The snapshot is taken before the rebuild is dispatched, so characters gained while the
		// screen is open are compared against the older list.
		cList = PlayerStatus.cList.ToArray();
		Dispatcher.Instance.Invoke (() => { CharacterInfo(); });
	}

	void OnDestroy(){
		CancelInvoke("delay");
		GameSparkManager.instance.USER_CHAR -= CharacterInfo;
	}
	#endregion

	#region Function
	/// <summary>
	/// Removes the old pages and rebuilds them in catalog order. Each item is named by its tid,
	/// which is how SelectChar finds it later.
	/// </summary>
	public void CharacterInfo(){
		_CollectionView.ClearOldElement();

		GameObject _lastelement = null; 
		CharacterStatus _cs = null;
		bool fIsNew;

		int _cCount = CharacterStatusList.cStatus.Count;
		for(int i = 0;i < _cCount;i++){
			_cs = null;
			// A new page starts at every tenth entry. For example, entries 20 to 29 go on page
			// 20/10+1 = 3.
			if (i % 10 == 0) {
				_lastelement = _CollectionView.AddNewElement(i / 10 +1, 0);
			}

			if (_lastelement != null) {
				_cs = PlayerStatus.GetCharacterByID (CharacterStatusList.cStatus[i].tid);
				GameObject _cObj;
				// An owned character shows the player's own status. A character that is not owned
				// falls back to the catalog status and is never marked new.
				if(_cs != null){
					_cObj = GameObject.Instantiate(ItemPrefabs[0]);
					fIsNew = true;
					for(int j=0;j<cList.Length;j++){
						if(_cs.tid == cList[j].tid){
							fIsNew = false;
							break;
						}
					}
				}else{
					fIsNew = false;
					_cObj = GameObject.Instantiate(ItemPrefabs[1]);
					_cs = CharacterStatusList.cStatus[i];
				}
				_cObj.GetComponent<CollectionItem> ().status = _cs;
				_cObj.GetComponent<CollectionItem> ().isNew = fIsNew;
				_cObj.name = _cs.tid;
				_cObj.transform.SetParent (_lastelement.transform);
				_cObj.transform.localScale = Vector3.one;
			}
		}

		// Selecting the current character is put off by 0.02 seconds instead of being done inside
		// this call.
		Invoke("delay",0.02f);
	}

	void delay(){
		CancelInvoke("delay");
		SelectChar(PlayerStatus.CTID);
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Looks up tid among the owned characters. If nid is given, the snap group comes from that
	/// catalog entry; otherwise it comes from the owned status.
	/// </summary>
	public void SelectChar(string tid,string nid=""){
		CharacterStatus status  = PlayerStatus.GetCharacterByID (tid);

		if(nid != string.Empty){
			cid = CharacterStatusList.GetCharacterByID(nid).cid;
		}else{
			cid = status.cid;
		}
			
		// Checks every page for a child named tid. A match turns that item on, fills the detail
		// panel and schedules the scroll snap.
		for(int i = 0;i < _CollectionView.layout.transform.childCount;i++){
			Transform _t = _CollectionView.layout.transform.GetChild(i).Find(tid);
			if (_t != null) {
				_t.GetComponent<CollectionItem> ().isOn = true;
				SelectCharItem(status);
				Invoke("point",0.02f);
			}
		}
	}

	void SelectCharItem(CharacterStatus status){
		PlayerStatus.CTID = status.tid;
		SpriteCollection _sprites = new SpriteCollection ("Sprites/char/" + status.tid);
		_img_char.sprite = _sprites.GetSprite (status.tid+"_0");
		// Reads the field named "name" plus the language code through reflection. With "en" it
		// reads the field "nameen".
		_t_name.text = status.GetType().GetField("name" + PlayerStatus.isLanguage).GetValue(status) as string;
		_t_score.text = status.score.ToString ();
		if (status.ghostfull > 0) {
			_t_ghost.gameObject.SetActive (true);
			_t_infinity.gameObject.SetActive (false);
			// The remaining count is clamped at zero. For example, ghostfull 5 and ghost 7 show
			// "0/5". When ghostfull is 0 or less, the infinity marker is shown instead.
			int _ghost = status.ghostfull - status.ghost > 0 ? status.ghostfull - status.ghost : 0;
			_t_ghost.text = _ghost.ToString ()+"/"+status.ghostfull.ToString ();
		} else {
			_t_ghost.gameObject.SetActive (false);
			_t_infinity.gameObject.SetActive (true);
		}
		_t_skill.text = status.GetType().GetField("skill" + PlayerStatus.isLanguage).GetValue(status) as string;

		_g_exp.Level = status.lvl;
		// Float division gives a fraction of the bar. For example, exp 30 and nextexp 120 give
		// 0.25.
		_g_exp.Percent = status.exp * 1.0f / (status.nextexp*1.0f);
	}

	void point(){
		_ScrollRectSnap.SelectGroup (cid);
	}

	public void Summon(){
		// Sets a summon count of one before the summon shop scene opens on top of this one.
		PlayerStatus.isSummonCount = 1;
		CloseScene.openAdditive (PlayerStatus.isLanguage + "_ShopSummon");
	}

	#endregion
}

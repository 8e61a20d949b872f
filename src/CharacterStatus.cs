[System.Serializable]
public class CharacterStatus {
	public string tid;
	public int cid, lvl, exp, nextexp, score, life, ghost, ghostfull, hfloor, hbrick, hscore;
	// Read by reflection as "name" / "skill" + language.
	public string nameen, nameth, skillen, skillth;

	public CharacterStatus Copy () {
		return (CharacterStatus)MemberwiseClone ();
	}
}

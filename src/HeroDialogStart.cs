/*
 * Builds the start-screen procession: the player character walks in from x = -5 to -2.5. Each
 * non-empty C_ENTRY friend is logged to analytics and walks from -5.8 to -3.3 × (slot + 1) at 0.8
 * scale and 0.1 slower. Empty slots still count, so friends in slots 0 and 2 stop at -3.3 and
 * -9.9. FixedUpdate shows the dialog_tap child once the player at index 0 stops walking.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class HeroDialogStart : MonoBehaviour
{
    protected CharacterController2D _controller;
    [SerializeField]
    private GameObject _HeroLivePrefabs;

    public List<AnimationCharWalk> hero;

    void Awake()
    {
        hero = new List<AnimationCharWalk>();
        hero.Add(CharEntry(_HeroLivePrefabs, PlayerStatus.CTID, new Vector3(-5f, 1f, 0f), new Vector3(-2.5f, 1f, 0f)));
        for (int i = 0; i < GameStatus.C_ENTRY.Length; i++)
        {
            if(GameStatus.C_ENTRY[i]!=string.Empty)
            {
                AnalyticsManager.instance.AnalyticsEvent("Game", new Dictionary<string, object> { { "Friend ID", GameStatus.C_ENTRY[i] } });
                AnimationCharWalk _hero = CharEntry(_HeroLivePrefabs, GameStatus.C_ENTRY[i], new Vector3(-5.8f, 1f, 0f), new Vector3(-3.3f * (i+1), 1f, 0f));
                _hero.hero.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                _hero.runSpeed -= 0.1f;
                hero.Add(_hero);
            }
        }
    }

    private AnimationCharWalk CharEntry(GameObject prefab, string tid, Vector3 startTrans, Vector3 endTrans)
    {
        GameObject _heroW = Instantiate(prefab, startTrans, Quaternion.identity);
        AnimationCharWalk _anim = _heroW.GetComponent<AnimationCharWalk>();
        _anim.tid = tid;
        _anim.startTrans = startTrans;
        _anim.endTrans = endTrans;
        _anim.isLoop = false;
        _heroW.transform.SetParent(transform);
        return _heroW.GetComponent<AnimationCharWalk>();
    }

    void FixedUpdate()
    {
        if (!hero[0].isWalking)
        {
            transform.Find("dialog_tap").gameObject.SetActive(true);
        }
    }
}

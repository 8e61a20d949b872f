/*
 * On hero tread, triggers the hit animation, spawns an aura child and returns true with it.
 */
using System;
using UnityEngine;

public class BlWarp : BlStatus{

    public override Tuple<bool, GameObject> heroTread()
    {
        _anim.SetBool("isHit", true);
        GameObject aura = Instantiate<GameObject>(_auraPrefab, transform.position, Quaternion.identity);
        aura.transform.parent = transform;
        return new Tuple<bool, GameObject>(true, aura);
    }
}

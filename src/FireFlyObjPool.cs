/*
 * Keeps a growing list of fireflies under this transform and reuses idle ones before cloning new
 * ones from Resources/Prefab/firefly.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireFlyObjPool : MonoBehaviour {
    private List<FireFlyObj> fireFlyobjs;
    private GameObject fireFlyPerfs;
    void Awake()
    {
        fireFlyPerfs = Resources.Load("Prefab/firefly") as GameObject;
        fireFlyobjs = new List<FireFlyObj>();
    }


    public void CreateFireFlys(Vector2 startPos, Transform endPos)
    {
        FireFlyObj temp = GetFireFlyObj();

        // A firefly stays busy until it reaches its target, so a new one is made only when every
        // pooled firefly is in flight. Instantiate places it at startPos in world space, but init
        // then resets localPosition, so startPos acts as a position local to the pool.
        if (temp == null)
        {
            GameObject FFlyObj = Instantiate(fireFlyPerfs, startPos, Quaternion.identity);
            FFlyObj.transform.parent = this.transform;
            FFlyObj.transform.localScale = Vector3.one;
            temp = FFlyObj.GetComponent<FireFlyObj>();
            fireFlyobjs.Add(temp);
        }
        temp.init(startPos,endPos);
        temp.Emit();

    }

    private FireFlyObj GetFireFlyObj()
    {
        for (int i = 0; i < fireFlyobjs.Count; i++)
        {
            if (fireFlyobjs[i].IsAssemble)
            {
                return fireFlyobjs[i];
            }
        }
        return null;
    }

    public void resetPoolInEnd()
    {

        // Fireflies still in flight are parked, so none reaches a target of the ended round; idle
        // ones are parked already.
        for (int i = 0; i < fireFlyobjs.Count; i++)
        {
            if (!fireFlyobjs[i].IsAssemble)
            {
                fireFlyobjs[i].ReSetState();
            }
        }
    }
	
}

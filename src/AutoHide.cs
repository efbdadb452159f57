/*
 * Deactivates its object hideTime seconds, four by default, after each enable.
 */
using UnityEngine;

public class AutoHide : MonoBehaviour {
    public float hideTime = 4;

    void OnEnable()
    {
        Invoke("Hdie", hideTime);
    }
    void Hdie()
    {
        this.gameObject.SetActive(false);
    }
}

/*
 * Marks the level end: any collider entering its trigger schedules, after 1.5, a color change and
 * the story screen; enabling the object shows Signmesh again.
 */
using UnityEngine;

public class BestSgin : MonoBehaviour
{
    public GameObject Signmesh;
    void Awake()
    {
        Signmesh = transform.Find("Signmesh").gameObject;
    }

    void OnEnable()
    {
        Signmesh.SetActive(true);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        GameController._instance.mLogicScheduler.Schedule(() => {
            GameController._instance.mapRoot.colorSpawn.Set2ChangeColor();
            GameController._instance.mapRoot.OnShowStory();
        }, 1.5f, string.Empty);
    }
}

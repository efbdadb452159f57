/*
 * Screen ripples: ShowWave starts a ripple at a screen point, and each ripple spreads for
 * waveLifetime seconds, then ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterWaveEffect : MonoBehaviour
{
    class Wave
    {
        public Vector2 center;
        public float age;
    }

    public float waveLifetime = 1f;
    private readonly List<Wave> waves = new List<Wave>();

    public void ShowWave(Vector2 screenPoint)
    {
        waves.Add(new Wave { center = screenPoint });
    }

    void Update()
    {
        for (int i = waves.Count - 1; i >= 0; i--)
        {
            waves[i].age += Time.deltaTime;
            if (waves[i].age >= waveLifetime)
            {
                waves.RemoveAt(i);
            }
        }
    }
}

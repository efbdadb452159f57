/*
 * Passes the camera's final image through mat as a full-screen effect.
 */
using UnityEngine;

public class TestCamera : MonoBehaviour
{
    public Material mat;

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, mat);
    }
}

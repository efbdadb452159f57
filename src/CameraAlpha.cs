/*
 * Draws the first Renderer found under targetObject into a 512x512 temporary texture before the
 * main camera's opaque forward pass, and uses that texture as this object's main texture. OnEnable
 * builds and attaches the command buffer, and OnDisable removes, clears and releases it, then
 * releases the texture, so the two calls must pair.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CameraAlpha : MonoBehaviour
{
    private CommandBuffer commandBuffer;
    private RenderTexture renderTexture;
    private Renderer targetRenderer;
    public GameObject targetObject;
    public Material replaceMaterial;

    private void OnEnable()
    {
        targetRenderer = targetObject.GetComponentInChildren<Renderer>();
        // 16-bit depth buffer and 4x antialiasing.
        renderTexture = RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, 4);
        commandBuffer = new CommandBuffer();
        commandBuffer.SetRenderTarget(renderTexture);
        // Depth and color are cleared to gray every frame before the draw.
        commandBuffer.ClearRenderTarget(true, true, Color.gray);
        // Falls back to the target's own material when no replacement is set.
        Material drawMat = replaceMaterial == null ? targetRenderer.sharedMaterial : replaceMaterial;
        commandBuffer.DrawRenderer(targetRenderer, drawMat);
        // Changing sharedMaterial changes every renderer that uses this material.
        GetComponent<Renderer>().sharedMaterial.mainTexture = renderTexture;
        Camera.main.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, commandBuffer);
    }

    private void OnDisable()
    {
        Camera.main.RemoveCommandBuffer(CameraEvent.BeforeForwardOpaque, commandBuffer);
        commandBuffer.Clear();
        commandBuffer.Release();
        RenderTexture.ReleaseTemporary(renderTexture);
    }
}

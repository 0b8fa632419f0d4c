using Valve.VR;
using UnityEngine;

/// <summary>
/// Shows the tracked camera feed on the material and sizes and places the target quad to match.
/// </summary>
public class SteamVR_TestTrackedCamera : MonoBehaviour
{
    public Material material;
    public Transform target;

    public bool undistorted = true; // technically just the video stream input (HMD projection is always distorted)
    public bool cropped = true;

    void OnEnable()
    {
        // Changing undistorted while enabled would make Release act on a different source than
        // Acquire.
        var source = SteamVR_TrackedCamera.Source(undistorted);
        source.Acquire(); // required if you intend to access frameBounds or header

        if (!source.hasCamera)
        {
            // Disabling here makes Unity call OnDisable, which releases the source acquired above.
            enabled = false;
            return;
        }
    }

    void OnDisable()
    {
        material.mainTexture = null;

        var source = SteamVR_TrackedCamera.Source(undistorted);
        source.Release();
    }

    void Update()
    {
        var source = SteamVR_TrackedCamera.Source(undistorted);
        var texture = source.texture;
        // The texture stays null until the first frame arrives.
        if (texture == null)
        {
            return;
        }

        material.mainTexture = texture;
        float width = texture.width;
        float height = texture.height;
        float aspect = width / height;

        if (cropped)
        {
            // can use (0,0,1,1) for full texture, but cropped feels better on HMD
            var bounds = source.frameBounds;
            material.mainTextureOffset = new Vector2(bounds.uMin, bounds.vMin);
            float du = bounds.uMax - bounds.uMin;
            float dv = bounds.vMax - bounds.vMin;
            material.mainTextureScale = new Vector2(du, dv);
            // Abs allows for flipped bounds. For example, 640x480 with du 0.8 and dv 0.6 gives
            // 1.333 × 1.333 ≈ 1.78.
            aspect *= Mathf.Abs(du / dv);
        }
        else
        {
            // vertical flip is necessary because source texture comes in directX (left top) convention
            material.mainTextureOffset = Vector2.zero;
            material.mainTextureScale = new Vector2(1f, -1f);
        }

        // With an aspect of 1.78 the quad's height is 0.5625.
        target.localScale = new Vector3(1f, 1f / aspect, 1f); // scale quad so we don't stretch non-square textures

        if (source.hasTracking)
        {
            var t = source.transform; // will return SteamVR_Utils.RigidTransform.identity if not hasTracking
            target.localPosition = t.pos;
            target.localRotation = t.rot;
        }
    }
}

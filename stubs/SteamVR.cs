// Stand-in for the SteamVR plug-in's device side (a device: not rebuilt). Tracked objects,
// controllers and the tracked camera hold the state that the host sets, as a headset would report
// it; a controller's touch changes show for one frame.
using System.Collections.Generic;
using UnityEngine;

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex { None = -1, Hmd, Device1, Device2 }

    public EIndex index;
    public Transform origin;
}

public static class SteamVR_Controller
{
    public static class ButtonMask
    {
        public const ulong Trigger = 1ul << 33;
    }

    static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();

    public static Device Input(int deviceIndex) =>
        devices.TryGetValue(deviceIndex, out var device) ? device : devices[deviceIndex] = new Device();

    public class Device
    {
        /// <summary>The buttons touched now, set by the host.</summary>
        public ulong touch;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        ulong now;
        ulong before;
        int frame = -1;

        public bool GetTouchDown(ulong buttonMask) => Touched(buttonMask, true);
        public bool GetTouchUp(ulong buttonMask) => Touched(buttonMask, false);

        bool Touched(ulong buttonMask, bool down)
        {
            if (frame != Time.frameCount)
            {
                frame = Time.frameCount;
                before = now;
                now = touch;
            }
            return ((now & buttonMask) != 0) == down && ((before & buttonMask) != 0) != down;
        }
    }
}

public static class SteamVR_TrackedCamera
{
    static readonly VideoStreamTexture[] sources = { new VideoStreamTexture(), new VideoStreamTexture() };

    public static VideoStreamTexture Source(bool undistorted) => sources[undistorted ? 1 : 0];

    public class VideoStreamTexture
    {
        public bool hasCamera;
        public bool hasTracking;
        public Texture2D texture;
        public Valve.VR.VRTextureBounds_t frameBounds;
        public SteamVR_Utils.RigidTransform transform;
        /// <summary>How many holders have acquired the source and not released it.</summary>
        public int acquired;

        public void Acquire() => acquired++;
        public void Release() => acquired--;
    }
}

public static class SteamVR_Utils
{
    public struct RigidTransform
    {
        public Vector3 pos;
        public Quaternion rot;
    }
}

namespace Valve.VR
{
    public struct VRTextureBounds_t
    {
        public float uMin, vMin, uMax, vMax;
    }
}

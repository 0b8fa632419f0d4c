/*
 * Exercises two SteamVR helper components in a reset scene by setting fake device and
 * tracked-camera state, stepping time with Scene.Run and checking what the components leave
 * behind. The throw test holds the trigger to spawn a ball joined to the attach point, releases
 * it, and checks that the controller's motion is carried into world space through the tracked
 * origin, then the parent, then nothing. The camera test walks one component through having no
 * camera, a camera without a frame, a cropped frame, and a full tracked frame, checking the
 * material and quad after each step.
 */
using UnityEngine;
using Valve.VR;
using Xunit;
using Object = UnityEngine.Object;

public class SteamVRTests
{
    [Fact]
    public void TriggerHoldsCopyAtAttachPointAndReleaseThrowsIt()
    {
        Scene.Reset();
        var prefabs = new GameObject("Prefabs");
        // Because this parent is inactive, the Ball template stays inactive in the scene.
        prefabs.SetActive(false);
        var ball = new GameObject("Ball");
        ball.transform.parent = prefabs.transform;
        ball.AddComponent<Rigidbody>();
        var rig = new GameObject("Rig");
        // This 180° yaw is the fallback frame once the tracked origin is cleared.
        rig.transform.rotation = Quaternion.Euler(0, 180, 0);
        var controller = new GameObject("Controller");
        controller.transform.parent = rig.transform;
        var attach = new GameObject("Attach").AddComponent<Rigidbody>();
        attach.transform.parent = controller.transform;
        attach.transform.localPosition = new Vector3(0, 0, 0.1f);
        var thrower = controller.AddComponent<SteamVR_TestThrow>();
        thrower.prefab = ball;
        thrower.attachPoint = attach;
        // The test relies on adding the thrower also giving the controller a
        // SteamVR_TrackedObject.
        var tracked = controller.GetComponent<SteamVR_TrackedObject>();
        tracked.index = SteamVR_TrackedObject.EIndex.Device1;
        tracked.origin = new GameObject("Origin").transform;
        tracked.origin.rotation = Quaternion.Euler(0, 90, 0);
        // Input(1) is the same device slot as EIndex.Device1.
        var device = SteamVR_Controller.Input(1);
        device.velocity = new Vector3(0, 0, 1);
        device.angularVelocity = new Vector3(2, 0, 0);

        // Holding the trigger must create exactly one joint linking a new ball to the attach
        // point. Letting go must remove it and leave the ball free.
        Rigidbody Throw()
        {
            device.touch = SteamVR_Controller.ButtonMask.Trigger;
            Scene.Run(0.1f);
            var joint = Assert.Single(Object.FindObjectsOfType<FixedJoint>());
            Assert.Same(attach, joint.connectedBody);
            Scene.Near(attach.transform.position, joint.transform.position);
            device.touch = 0;
            Scene.Run(0.02f);
            Assert.Empty(Object.FindObjectsOfType<FixedJoint>());
            return joint.GetComponent<Rigidbody>();
        }

        var thrown = Throw();
        // The origin's 90° yaw turns forward velocity (0,0,1) into (1,0,0) and spin (2,0,0) into
        // (0,0,-2).
        Scene.Near(new Vector3(1, 0, 0), thrown.velocity);
        Scene.Near(new Vector3(0, 0, -2), thrown.angularVelocity);
        // The spin cap is raised to the spin's magnitude, 2.
        Assert.Equal(2, thrown.maxAngularVelocity, 3);
        // Without an origin the rig's 180° yaw applies, so (0,0,1) becomes (0,0,-1).
        tracked.origin = null;
        Scene.Near(new Vector3(0, 0, -1), Throw().velocity);
        controller.transform.parent = null;
        Scene.Near(new Vector3(0, 0, 1), Throw().velocity);

        // About 14.7 s after its release the first ball still exists. About 15.1 s after it, the
        // ball is gone.
        Scene.Run(14.5f);
        Assert.True(thrown);
        Scene.Run(0.4f);
        Assert.False(thrown);
    }

    [Fact]
    public void TrackedCameraShowsItsFrameOnSizedQuadAtTrackedPose()
    {
        Scene.Reset();
        var source = SteamVR_TrackedCamera.Source(true);
        source.hasCamera = source.hasTracking = false;
        source.texture = null;
        var eye = new GameObject("Camera");
        // The camera is inactive while it is wired, so enabling starts from the settings above.
        eye.SetActive(false);
        var quad = new GameObject("Quad").transform;
        quad.parent = eye.transform;
        var view = eye.AddComponent<SteamVR_TestTrackedCamera>();
        var material = view.material = new Material { mainTexture = new Texture2D(8, 8) };
        view.target = quad;
        Vector3 Shown() => new Vector3(material.mainTextureOffset.x, material.mainTextureOffset.y, material.mainTextureScale.x);

        // With no camera the component disables itself, acquires nothing and clears the material
        // texture.
        eye.SetActive(true);
        Assert.False(view.enabled);
        Assert.Equal(0, source.acquired);
        Assert.Null(material.mainTexture);

        source.hasCamera = true;
        // Re-enabling once a camera exists acquires the source exactly once.
        view.enabled = true;
        Assert.Equal(1, source.acquired);
        Scene.Run(0.02f);
        Assert.Null(material.mainTexture);
        // Without a frame, the texture and the quad's scale are left alone.
        Scene.Near(Vector3.one, quad.localScale);

        source.texture = new Texture2D(640, 480);
        source.frameBounds = new VRTextureBounds_t { uMin = 0.1f, vMin = 0.2f, uMax = 0.9f, vMax = 0.8f };
        Scene.Run(0.02f);
        Assert.Same(source.texture, material.mainTexture);
        // Bounds u 0.1–0.9 and v 0.2–0.8 give offset (0.1, 0.2) and scale (0.8, 0.6).
        Scene.Near(new Vector3(0.1f, 0.2f, 0.8f), Shown());
        Assert.Equal(0.6f, material.mainTextureScale.y, 3);
        // The cropped area is 512×288 pixels, and 288/512 = 0.5625 sets the quad's height.
        Scene.Near(new Vector3(1, 0.5625f, 1), quad.localScale);
        Scene.Near(Vector3.zero, quad.localPosition);

        view.cropped = false;
        source.hasTracking = true;
        source.transform = new SteamVR_Utils.RigidTransform { pos = new Vector3(0, 0, 2), rot = Quaternion.Euler(0, 90, 0) };
        Scene.Run(0.02f);
        Scene.Near(new Vector3(0, 0, 1), Shown());
        // The full frame is mapped with a vertical flip, and its 480/640 aspect gives height 0.75.
        Assert.Equal(-1, material.mainTextureScale.y);
        Scene.Near(new Vector3(1, 0.75f, 1), quad.localScale);
        // The tracked pose sets the quad's position and turns its forward direction to +x.
        Scene.Near(new Vector3(0, 0, 2), quad.localPosition);
        Scene.Near(new Vector3(1, 0, 0), quad.rotation * Vector3.forward);
    }
}

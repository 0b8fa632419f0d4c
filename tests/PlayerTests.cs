using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using VRTK;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests
{
    /// <summary>
    /// Moves the desktop rig's right hand, clear of the left, at 1 m/s along y into a body 0.4 away
    /// for 0.3 s, counting the frames in which the body's speed jumps and the hand's sound restarts.
    /// </summary>
    static (Absorbable body, CosmicForce palm, int jumps, int sounds) Swing(float direction)
    {
        var system = Scene.Load();
        var palm = Object.FindObjectsOfType<CosmicForce>()[1];
        var hand = palm.transform.parent;
        hand.position = new Vector3(3, 1, 0);
        Scene.Run(0.2f);
        var body = Scene.Body(system.nebulaPrefab, new Vector3(3, 1 + 0.4f * direction, 0), 1);
        var rb = body.GetComponent<Rigidbody>();
        var sound = hand.GetComponent<AudioSource>();
        float speed = 0;
        int jumps = 0, sounds = 0;
        Scene.Run(0.3f, () =>
        {
            hand.position += new Vector3(0, 0.02f * direction, 0);
            jumps += Mathf.Abs(rb.velocity.y - speed) > 0.1f ? 1 : 0;
            sounds += sound.isPlaying && sound.time == 0 ? 1 : 0;
            speed = rb.velocity.y;
        });
        Assert.True(body.touchedByPlayer);
        return (body, palm, jumps, sounds);
    }

    [Fact]
    public void HandPushesFlatSideFirstAndSlapsEdgeFirstWithCoolDowns()
    {
        // Down, against the palm's up: a steady push, its effects at most every 0.1 s.
        var (body, palm, jumps, sounds) = Swing(-1);
        Assert.True(body.rb.velocity.y < -0.1f);
        Assert.Equal(0, jumps);
        Assert.InRange(sounds, 1, 3);
        Assert.Equal((palm.transform.parent.gameObject, 0.1f), VRTK_ControllerHaptics.lastPulse);
        Assert.True(palm.forceParticle.isPlaying && !palm.slapParticle.isPlaying);

        // Up, with the palm's up: one slap while the slap particle plays.
        (body, palm, jumps, sounds) = Swing(1);
        Assert.True(body.rb.velocity.y > 0.1f);
        Assert.Equal(1, jumps);
        Assert.Equal(1, sounds);
        Assert.Equal((palm.transform.parent.gameObject, 1f), VRTK_ControllerHaptics.lastPulse);
        Assert.True(palm.slapParticle.isPlaying && !palm.forceParticle.isPlaying);
    }

    [Fact]
    public void HandTrailEmitsOnlyWhileMoving()
    {
        Scene.Load();
        var hand = Object.FindObjectsOfType<CosmicHand>()[1];

        Scene.Run(0.2f, () => hand.transform.position += new Vector3(0.0008f, 0, 0));
        Assert.False(hand.movePartSys.emission.enabled);
        Scene.Run(0.2f, () => hand.transform.position += new Vector3(0.002f, 0, 0));
        Assert.True(hand.movePartSys.emission.enabled);
    }

    [Fact]
    public void DesktopRigFliesEasedAtScaledSpeedWithinHeights()
    {
        Scene.Load();
        var rig = Object.FindObjectsOfType<NonVR>()[0].transform;

        void Hold(float seconds, params string[] keys)
        {
            Array.ForEach(keys, key => Input.values[key] = 1);
            Scene.Run(seconds);
            Input.values.Clear();
            Scene.Run(3);
        }

        Hold(1, "Vertical");
        Assert.Equal(3, rig.position.z, 1);
        Hold(1, "Vertical", "Sprint");
        Assert.Equal(9, rig.position.z, 1);
        rig.root.localScale = Vector3.one * 2;
        rig.root.GetComponent<SpringyScale>().targetScale = 2;
        Hold(1, "Horizontal");
        Assert.Equal(6, rig.position.x, 1);
        Hold(3, "Jump");
        Assert.Equal(8, rig.position.y, 1);
        Hold(8, "Crouch");
        Assert.Equal(-6, rig.position.y, 1);
    }

    [Fact]
    public void DesktopRigTurnsWithMouseAndHoldsSlap()
    {
        Scene.Load();
        var rig = Object.FindObjectsOfType<NonVR>()[0];
        Input.values["Mouse X"] = 90;
        Input.values["Fire1"] = 1;
        Scene.Run(0.02f);
        Assert.True(rig.GetComponent<Animator>().GetBool("SlapHeld"));
        Input.values.Clear();
        Scene.Run(2);
        Scene.Near(new Vector3(1, 0, 0), rig.transform.rotation * Vector3.forward);

        // Pitch stops short of straight up instead of turning over.
        Input.values["Mouse Y"] = 100;
        Scene.Run(0.02f);
        Input.values.Clear();
        Scene.Run(2);
        var forward = rig.transform.rotation * Vector3.forward;
        Assert.True(forward.y > 0.99f && forward.x > 0, $"{forward}");
        Assert.False(rig.GetComponent<Animator>().GetBool("SlapHeld"));
    }

    [Fact]
    public void ScoreResetsAndShowsEasedNonZeroScoreWithTick()
    {
        Score.score = 777;
        Scene.Load();
        var panel = Object.FindObjectsOfType<Score>()[0];
        var text = panel.GetComponent<TextMeshProUGUI>();
        Assert.Equal(0, Score.score);
        Scene.Run(0.5f);
        Assert.Null(text.text);

        Score.score = 1000;
        Scene.Run(0.1f);
        Assert.InRange(int.Parse(text.text), 1, 999);
        Assert.True(panel.GetComponent<AudioSource>().isPlaying);
        Scene.Run(5);
        Assert.Equal("1000", text.text);
    }

    [Fact]
    public void ScorePanelFollowsItsAnchorAndKeepsTheVrOne()
    {
        foreach (var vr in new[] { false, true })
        {
            Scene.Load(vr);
            var follow = Object.FindObjectsOfType<LerpToTransform>()[0];
            var desktop = follow.lerpTrans;
            Scene.Run(5);
            var anchor = vr ? follow.alternateTrans : desktop;
            Assert.Same(anchor, follow.lerpTrans);
            Scene.Near(anchor.position, follow.transform.position);
            // Turned so that its up points away from the camera.
            Scene.Near((anchor.position - Camera.main.transform.position).normalized, follow.transform.up);

            desktop.parent.parent.gameObject.SetActive(true);
            Scene.Run(0.1f);
            Assert.Same(anchor, follow.lerpTrans);
        }
    }

    [Fact]
    public void StartPlaysTypedInputOnTheChosenRig()
    {
        foreach (var vr in new[] { false, true })
        {
            Scene.Reset(spawn: true);
            var output = new StringWriter();
            Console.SetIn(new StringReader("1\n1, Vertical=1, Sprint=1\n"));
            Console.SetOut(output);
            Game.Main(vr ? new[] { "vr" } : new string[0]);

            var lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^time=[\d.]+ shown=- score=0 nebulae=[1-9]\d* protostars=0 stars=0 comets=0 blackholes=\d size=\d+\.\d rig=", lines[0]);
            Assert.Matches(vr ? @"rig=\(0\.00, 0\.00, 0\.00\)$" : @"rig=\(0\.00, 1\.00, [1-5]\.\d\d\)$", lines[1]);
            Assert.Equal(vr, StarSystem.isVr);
        }
    }
}

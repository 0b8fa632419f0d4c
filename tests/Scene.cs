// Helpers shared by the tests: a fresh copy of the start's scene, the frame loop, and bodies laid out
// from the scene's own prefabs.
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The game keeps its counts in statics, as Unity scripts do, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    /// <summary>
    /// Unloads the last scene and sets the statics that a new run of the game starts with. Without
    /// spawning, the star system's nebula cap is zero, which also keeps its black holes away.
    /// </summary>
    public static void Reset(bool spawn = false)
    {
        Engine.Clear();
        Input.values.Clear();
        UnityEngine.Random.InitState(1);
        StarSystem.maxNebulae = spawn ? 20 : 0;
    }

    /// <summary>Builds the start's scene and runs its first frame.</summary>
    public static StarSystem Load(bool vr = false, bool spawn = false)
    {
        Reset(spawn);
        var system = Game.Build(vr);
        Run(0.02f);
        return system;
    }

    public static void Run(float seconds, Action everyFrame = null)
    {
        for (int frame = 0; frame < Math.Round(seconds / 0.02f); frame++)
        {
            everyFrame?.Invoke();
            Engine.Step(0.02f);
        }
    }

    /// <summary>A still copy of a prefab at a position, with the given mass and scale.</summary>
    public static Absorbable Body(GameObject prefab, Vector3 position, float mass, float scale = 0.1f)
    {
        var body = Object.Instantiate(prefab, position, Quaternion.identity);
        body.GetComponent<OrbitalBody>().setMass(mass);
        body.GetComponent<Rigidbody>().velocity = Vector3.zero;
        body.transform.localScale = Vector3.one * scale;
        body.GetComponent<SpringyScale>().targetScale = scale;
        return body.GetComponent<Absorbable>();
    }

    public static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
}

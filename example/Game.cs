// The start: lays out in code the scene that the engine would load, then plays it on the engine
// stand-in's frame loop. Each line read is "SECONDS[, NAME=VALUE ...]": those Input values are held
// for that many seconds of 1/50 s frames, then one line of figures is printed.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using VRTK;
using Object = UnityEngine.Object;

public static class Game
{
    public const int BodyLayer = 0;
    public const int BlackHoleLayer = 10;

    public static void Main(string[] args)
    {
        Build(args.Contains("vr"));
        var rig = Camera.main.transform.parent;
        var text = Object.FindObjectsOfType<TextMeshProUGUI>()[0];
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var parts = line.Split(',');
            if (!float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                continue;
            }
            Input.values.Clear();
            foreach (var pair in parts.Skip(1).Select(p => p.Split('=')))
            {
                Input.values[pair[0].Trim()] = float.Parse(pair[1], CultureInfo.InvariantCulture);
            }
            for (int frame = 0; frame < Math.Round(seconds * 50); frame++)
            {
                Engine.Step(0.02f);
            }
            int stars = Object.FindObjectsOfType<Star>().Count(s => !(s is ProtoStar));
            Console.WriteLine(FormattableString.Invariant(
                $"time={Time.time:F1} shown={text.text ?? "-"} score={Score.score} nebulae={Count<Nebula>()} protostars={Count<ProtoStar>()} stars={stars} comets={Count<Comet>()} blackholes={Count<Singularity>()} size={StarSystem.instance.systemSize:F1} rig={rig.position}"));
        }
    }

    public static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;

    /// <summary>Lays out the scene: prefabs, the star system under a springy root, both rigs and the score.</summary>
    public static StarSystem Build(bool vr)
    {
        var blank = new AudioClip { name = "Blank", length = 0.3f };
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        var nebula = Body("Nebula", prefabs, 0.2f, typeof(Nebula), typeof(AudioSource), typeof(DestroyDistant));
        var clouds = nebula.GetComponent<Nebula>();
        clouds.innerCloud = Particles("InnerCloud", nebula);
        clouds.outerCloud = Particles("OuterCloud", nebula);
        clouds.birthBurst = Particles("BirthBurst", nebula);
        nebula.GetComponent<AudioSource>().clip = blank;

        var protostar = Body("ProtoStar", prefabs, 1, typeof(ProtoStar), typeof(MeshRenderer));
        var disks = protostar.GetComponent<ProtoStar>();
        disks.accDisk = Particles("AccretionDisk", protostar);
        disks.debDisk = Particles("DebrisDisk", protostar);
        disks.corona = Particles("Corona", protostar);
        protostar.GetComponent<MeshRenderer>().enabled = false;

        var star = Body("Star", prefabs, 1, typeof(Star));
        var comet = Body("Comet", prefabs, 0.01f, typeof(Comet), typeof(DestroyDistant));
        var blackHole = Body("BlackHole", prefabs, 1, typeof(Singularity));
        blackHole.layer = BlackHoleLayer;
        blackHole.GetComponent<Absorbable>().preventAbsorb = true;
        Child("Disk", blackHole).AddComponent<ConstantRotate>().speed = 90;

        var root = new GameObject("Root");
        root.AddComponent<SpringyScale>().targetScale = 1;
        var centre = Child("StarSystem", root);
        centre.transform.localPosition = Vector3.up;
        var system = centre.AddComponent<StarSystem>();
        system.nebulaPrefab = nebula;
        system.protostarPrefab = protostar;
        system.starPrefab = star;
        system.cometPrefab = comet;
        system.blackholePrefab = blackHole;
        system.noBlackHoles = 1 << BodyLayer;
        system.onlyBlackHoles = 1 << BlackHoleLayer;

        var desktop = Child("Desktop", root);
        desktop.SetActive(!vr);
        desktop.transform.localPosition = Vector3.up;
        desktop.AddComponent<Animator>();
        desktop.AddComponent<NonVR>();
        var desktopEye = Child("Camera", desktop);
        desktopEye.AddComponent<Camera>();
        Hand("LeftHand", desktop, new Vector3(-0.3f, -0.3f, 0.5f), blank);
        Hand("RightHand", desktop, new Vector3(0.3f, -0.3f, 0.5f), blank);

        var steamVR = Child("SteamVR", root);
        steamVR.SetActive(vr);
        system.SteamVR = steamVR;
        var vrEye = Child("Camera", steamVR);
        vrEye.transform.localPosition = new Vector3(0, 1.6f, 0);
        vrEye.AddComponent<Camera>();
        Hand("LeftController", steamVR, new Vector3(-0.3f, 1.2f, 0.4f), blank).AddComponent<SteamVR_TrackedObject>().index = SteamVR_TrackedObject.EIndex.Device1;
        Hand("RightController", steamVR, new Vector3(0.3f, 1.2f, 0.4f), blank).AddComponent<SteamVR_TrackedObject>().index = SteamVR_TrackedObject.EIndex.Device2;

        var panel = new GameObject("Score");
        panel.AddComponent<TextMeshProUGUI>();
        panel.AddComponent<AudioSource>().clip = blank;
        panel.AddComponent<Score>();
        var follow = panel.AddComponent<LerpToTransform>();
        follow.lerpTrans = Anchor(desktopEye);
        follow.alternateTrans = Anchor(vrEye);
        return system;
    }

    static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static Transform Anchor(GameObject eye)
    {
        var anchor = Child("ScoreAnchor", eye).transform;
        anchor.localPosition = new Vector3(0, -0.3f, 1.5f);
        return anchor;
    }

    static ParticleSystem Particles(string name, GameObject parent) => Child(name, parent).AddComponent<ParticleSystem>();

    /// <summary>A body prefab under the inactive holder, so that its scripts wake only in copies.</summary>
    static GameObject Body(string name, GameObject holder, float mass, params Type[] scripts)
    {
        var body = Child(name, holder);
        body.layer = BodyLayer;
        body.AddComponent<Rigidbody>().mass = mass;
        var shape = body.AddComponent<SphereCollider>();
        shape.isTrigger = true;
        shape.radius = 5;
        body.AddComponent<SpringyScale>();
        body.AddComponent<OrbitalBody>().randomOffset = 0.3f;
        body.AddComponent<Absorbable>();
        foreach (var script in scripts)
        {
            body.AddComponent(script);
        }
        return body;
    }

    static GameObject Hand(string name, GameObject rig, Vector3 position, AudioClip sound)
    {
        var hand = Child(name, rig);
        hand.transform.localPosition = position;
        hand.AddComponent<VRTK_VelocityEstimator>();
        var events = hand.AddComponent<VRTK_ControllerEvents>();
        hand.AddComponent<AudioSource>();
        hand.AddComponent<CosmicHand>().movePartSys = Particles("Trail", hand);

        var palm = Child("Palm", hand);
        var reach = palm.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 0.5f;
        var force = palm.AddComponent<CosmicForce>();
        force.baseForce = 1;
        force.forceFactorFull = 1;
        force.forceFactorSide = 0.5f;
        force.soiFalloff = 0.2f;
        force.forceParticle = Particles("Push", palm);
        force.slapParticle = Particles("Slap", palm);
        force.slapParticle.main.duration = 0.5f;
        force.controllerEvents = events;
        force.slapSound = sound;
        force.pushSound = sound;
        return hand;
    }
}

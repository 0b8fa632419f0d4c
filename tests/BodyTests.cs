using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BodyTests
{
    static readonly Vector3 Away = new Vector3(0, 1, 15);

    [Fact]
    public void HeavierWellPullsBothBodies()
    {
        var system = Scene.Load();
        var heavy = Scene.Body(system.starPrefab, Away, 1);
        var light = Scene.Body(system.starPrefab, Away + new Vector3(2, 0, 0), 0.5f);
        var twinA = Scene.Body(system.starPrefab, Away + new Vector3(60, 0, 0), 1);
        var twinB = Scene.Body(system.starPrefab, Away + new Vector3(60.2f, 0, 0), 1);
        var hole = Scene.Body(system.blackholePrefab, Away + new Vector3(-60, 0, 0), 2);
        Scene.Run(0.04f);
        foreach (var body in new[] { heavy, light, twinA, twinB })
        {
            body.rb.velocity = Vector3.zero;
        }
        Scene.Run(0.02f);

        // 2·1·0.5/2² pulls each body toward the other; the lighter well adds nothing.
        Assert.Equal(-0.01f, light.rb.velocity.x, 3);
        Assert.Equal(0.005f, heavy.rb.velocity.x, 3);
        // Equal wells each add half, and the distance counts as at least 0.5: 2·1·1/0.5².
        Assert.Equal(0.16f, twinA.rb.velocity.x, 3);
        // Well radii in world units: 20 × mass, and 5% of that for a black hole.
        Assert.Equal(10f, light.GetComponent<OrbitalBody>().gravWell.GetComponent<SphereCollider>().radius * 0.1f, 3);
        Assert.Equal(2f, hole.GetComponent<OrbitalBody>().gravWell.GetComponent<SphereCollider>().radius * 0.1f, 3);
        Assert.Same(GravityWell.heaviest, heavy.GetComponent<OrbitalBody>().gravWell);
    }

    [Fact]
    public void BodiesStartWithTheirVelocityAndAreKeptInTheHeightBand()
    {
        var system = Scene.Load();
        var orbit = system.cometPrefab.GetComponent<OrbitalBody>();
        orbit.startVelocity = new Vector3(0, 0, 2);
        var comet = Object.Instantiate(system.cometPrefab, Away, Quaternion.Euler(0, 90, 0));
        Assert.Equal(orbit.randomOffset, (comet.GetComponent<Rigidbody>().velocity - new Vector3(2, 0, 0)).magnitude, 3);

        foreach (var vr in new[] { false, true })
        {
            system = Scene.Load(vr);
            var heights = new[] { 2.5f, 1.9f, 1.5f, 0.5f, -0.5f };
            var pushed = new float[heights.Length];
            for (int i = 0; i < heights.Length; i++)
            {
                var body = Scene.Body(system.starPrefab, new Vector3(i * 5, heights[i], 20), 2);
                Scene.Run(0.02f);
                pushed[i] = body.rb.velocity.y;
                Object.DestroyImmediate(body.gameObject);
            }
            // A push of 2 × mass for a frame: 0.04 up or down.
            Assert.Equal(vr ? new[] { -0.04f, -0.04f, 0, 0.04f, 0.04f } : new[] { -0.04f, 0, 0, 0, 0.04f }, pushed);
        }
    }

    [Fact]
    public void LargerBodySwallowsSmallerThroughTriggerStay()
    {
        var system = Scene.Load();
        var large = Scene.Body(system.nebulaPrefab, Away, 0.5f, 0.2f);
        var small = Scene.Body(system.nebulaPrefab, Away + new Vector3(0.3f, 0, 0), 0.3f, 0.1f);
        small.GetComponent<Rigidbody>().velocity = new Vector3(1, 0, 0);

        Scene.Run(0.02f);

        Assert.False(small);
        Assert.Equal(0.8f, large.rb.mass, 3);
        // Volumes added: radii 1 and 0.5 give 1.04, over the collider's radius of 5.
        Assert.Equal(Mathf.Pow(1.125f, 1f / 3f) / 5, large.GetComponent<SpringyScale>().targetScale, 3);
        Assert.Equal(0.3f / 0.8f, large.rb.velocity.x, 2);

        // A swallowed body goes to one body only, though two reach it, and swallows nothing more.
        var left = Scene.Body(system.nebulaPrefab, Away + new Vector3(28.6f, 0, 0), 0.5f, 0.2f);
        Scene.Body(system.nebulaPrefab, Away + new Vector3(30, 0, 0), 0.3f);
        var right = Scene.Body(system.nebulaPrefab, Away + new Vector3(31.4f, 0, 0), 0.5f, 0.2f);
        var dust = Scene.Body(system.nebulaPrefab, Away + new Vector3(30, 0.5f, 0), 0.1f, 0.01f);
        Scene.Run(0.02f);
        Assert.Equal(1.3f, left.rb.mass + right.rb.mass, 3);
        Assert.True(dust);
    }

    [Fact]
    public void BodiesThatCannotMergeStayApart()
    {
        var system = Scene.Load();
        var twinA = Scene.Body(system.nebulaPrefab, Away, 0.5f);
        var twinB = Scene.Body(system.nebulaPrefab, Away + new Vector3(0.1f, 0, 0), 0.5f);
        var hole = Scene.Body(system.blackholePrefab, Away + new Vector3(30, 0, 0), 0.1f, 0.02f);
        var cloud = Scene.Body(system.nebulaPrefab, Away + new Vector3(30.1f, 0, 0), 1, 0.5f);
        var far = Scene.Body(system.nebulaPrefab, Away + new Vector3(-30, 0, 0), 0.1f, 0.4f);
        var near = Scene.Body(system.nebulaPrefab, Away + new Vector3(-32.5f, 0, 0), 0.1f, 0.3f);
        near.GetComponent<Rigidbody>().velocity = new Vector3(1, 0, 0);

        Scene.Run(0.1f);

        Assert.True(twinA && twinB && hole && cloud && far && near);
        // Too far apart for the 0.5 size difference: the bodies trade momentum instead.
        Assert.InRange(far.rb.velocity.x, 0.1f, 0.5f);
        Assert.InRange(near.rb.velocity.x, 0.5f, 0.9f);
    }

    [Fact]
    public void MergesScoreOnlyWhenThePlayerTouched()
    {
        var system = Scene.Load();
        var touched = Scene.Body(system.nebulaPrefab, Away, 0.5f, 0.2f);
        touched.touchedByPlayer = true;
        Scene.Body(system.nebulaPrefab, Away, 0.3f);
        var star = Scene.Body(system.starPrefab, Away + new Vector3(10, 0, 0), 1, 0.2f);
        star.touchedByPlayer = true;
        Scene.Body(system.cometPrefab, Away + new Vector3(10, 0, 0), 0.5f);
        Scene.Body(system.nebulaPrefab, Away + new Vector3(-10, 0, 0), 0.5f, 0.2f);
        Scene.Body(system.nebulaPrefab, Away + new Vector3(-10, 0, 0), 0.3f);

        Scene.Run(0.04f);

        Assert.Equal(3, Game.Count<Absorbable>());
        Assert.Equal(8000 + 75000, Score.score);
        Assert.True(touched.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void NebulaMixesFuelAndCollapsesIntoProtostar()
    {
        var system = Scene.Load();
        var nebula = Scene.Body(system.nebulaPrefab, Away, 2, 0.3f).GetComponent<Nebula>();
        var clouds = Scene.Body(system.nebulaPrefab, Away, 0.5f).GetComponent<Nebula>();
        nebula.fuel = 0;
        clouds.fuel = 1;
        Scene.Run(0.04f);

        // Fuel mixed by the old masses; progress from 0.05 to 3.5 sets the cloud effects.
        Assert.Equal(0.2f, nebula.fuel, 3);
        Assert.Equal(0.84f, nebula.outerCloud.main.startColor.color.b, 3);
        Assert.Equal(5 - 3 * 2.45f / 3.45f, nebula.innerCloud.main.startLifetime, 3);

        Scene.Body(system.nebulaPrefab, Away, 1.1f).GetComponent<Nebula>().fuel = 0.2f;
        Scene.Run(0.04f);
        Assert.True(nebula.birthBurst.isPlaying);
        Assert.Equal(0, Game.Count<ProtoStar>());

        Scene.Run(2.2f);
        var proto = Assert.Single(Object.FindObjectsOfType<ProtoStar>());
        Assert.False(nebula);
        Assert.Equal(Mathf.CeilToInt(15000 * nebula.rb.mass), Score.score);
        Assert.Equal(50 * nebula.rb.mass, proto.GetComponent<Rigidbody>().mass, 1);
        Assert.Equal(0.2f, proto.fuel, 3);
    }

    [Fact]
    public void ProtostarGrowsIntoStar()
    {
        var system = Scene.Load();
        var proto = Scene.Body(system.protostarPrefab, Away, 5000).GetComponent<ProtoStar>();
        proto.fuel = 0.7f;
        var rb = proto.GetComponent<Rigidbody>();
        var mesh = proto.GetComponent<MeshRenderer>();
        Scene.Run(0.02f);
        Assert.Equal(5, StarSystem.maxComets);
        StarSystem.maxComets = 0;

        // 5000/100 a second toward 100: progress 0.5 after a second.
        Scene.Run(1);
        Assert.Equal(0.625f, proto.accDisk.transform.localScale.x, 1);
        Assert.False(mesh.enabled);
        Scene.Run(0.7f);
        Assert.False(proto.accDisk.gameObject.activeSelf || proto.debDisk.gameObject.activeSelf);
        Assert.True(mesh.enabled);
        Assert.Equal(1, Game.Count<Star>());

        Scene.Run(2.5f);
        var star = Assert.Single(Object.FindObjectsOfType<Star>());
        Assert.False(proto);
        Assert.Equal(10 * rb.mass, star.GetComponent<Rigidbody>().mass, 1);
        Assert.Equal(0.7f, star.fuel);
        Assert.Equal(Mathf.CeilToInt(40000 * rb.mass), Score.score);
    }

    [Fact]
    public void StarMixesFuelOfNebulaItSwallows()
    {
        var system = Scene.Load();
        var star = Scene.Body(system.starPrefab, Away, 3, 0.3f).GetComponent<Star>();
        Scene.Run(0.02f);
        Scene.Body(system.nebulaPrefab, Away, 1).GetComponent<Nebula>().fuel = 1;

        Scene.Run(0.04f);

        Assert.Equal(1, Game.Count<Absorbable>());
        Assert.Equal(0.25f, star.fuel, 3);
    }

    [Fact]
    public void BlackHoleDrainsBodiesThenSwallowsWithoutGrowing()
    {
        var system = Scene.Load();
        var hole = Scene.Body(system.blackholePrefab, Away, 1, 0.04f);
        var other = Scene.Body(system.blackholePrefab, Away, 1, 0.04f);
        var cloud = Scene.Body(system.nebulaPrefab, Away, 0.2f, 2);

        // Each black hole drains 0.5 a second.
        Scene.Run(1);
        Assert.Equal(0.01f, cloud.rb.mass);
        Assert.InRange(cloud.GetComponent<SpringyScale>().targetScale, 0.95f, 1.05f);
        Assert.Equal(1, other.rb.mass);

        Scene.Run(1.5f);
        Assert.False(cloud);
        Assert.Equal(1, hole.rb.mass);
        Assert.Equal(0.04f, hole.GetComponent<SpringyScale>().targetScale);
    }

    [Fact]
    public void ScaleSpringsToTargetAndDiskSpins()
    {
        var system = Scene.Load();
        var cloud = Scene.Body(system.nebulaPrefab, Away, 0.2f, 0);
        cloud.GetComponent<SpringyScale>().targetScale = 0.5f;
        Object.Instantiate(system.blackholePrefab, Away + new Vector3(10, 0, 0), Quaternion.identity);
        var disk = Object.FindObjectsOfType<ConstantRotate>()[0].transform;

        Scene.Run(1);
        Assert.Equal(-1, disk.up.x, 2);
        Scene.Run(4);
        Assert.Equal(0.5f, cloud.transform.localScale.x, 1);
    }

    [Fact]
    public void DistantBodiesAreRemovedEveryThreeSeconds()
    {
        var system = Scene.Load();
        var near = Scene.Body(system.nebulaPrefab, new Vector3(0, 1, 15), 0.01f);
        var far = Scene.Body(system.nebulaPrefab, new Vector3(0, 1, 25), 0.01f);

        Scene.Run(2.9f);
        Assert.True(far);
        Scene.Run(0.2f);
        Assert.False(far);
        Assert.True(near);
    }
}

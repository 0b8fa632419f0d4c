/*
 * Checks how the star system spawns and scales nebulae, black holes and comets over stepped time,
 * and how it keeps static running counts. Each test loads or resets a scene, places bodies with
 * Scene.Body where needed, runs the simulation and checks positions, counts and statics.
 * Horizontal distance from the system centre, ignoring height, is the measure used for every ring.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SystemTests
{
    /// <summary>
    /// The horizontal distance between two points, ignoring y.
    /// </summary>
    static float Across(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, 0, a.z - b.z).magnitude;

    [Fact]
    public void SpawnsNebulaeOnTheRingWithRoomAroundThemUpToTwenty()
    {
        Scene.Reset(spawn: true);
        var system = Game.Build(false);
        system.nebulaPrefab.GetComponent<Rigidbody>().mass = 0.01f;
        var seen = new HashSet<Nebula>();

        Scene.Run(40, () =>
        {
            var nebulae = Object.FindObjectsOfType<Nebula>();
            Assert.InRange(nebulae.Length, 0, 20);
            // The seen.Add filter means each nebula is checked only on the first step it appears.
            foreach (var nebula in nebulae.Where(seen.Add))
            {
                var position = nebula.transform.position;
                Assert.InRange(Across(position, system.transform.position), 5, 7.5f);
                Assert.InRange(position.y - system.transform.position.y, -1, 1);
                Assert.InRange(nebula.GetComponent<SpringyScale>().targetScale, 0.05f, 0.15f);
                // Every newly seen nebula must be at least 2.5 from every other nebula present at
                // that moment.
                Assert.All(nebulae.Where(n => n != nebula), n => Assert.True(Vector3.Distance(n.transform.position, position) >= 2.5f));
            }
        });

        Assert.Equal(20, StarSystem.totalNebulae);
        Assert.Equal(20, Game.Count<Nebula>());
        // All nebulae spawned get different fuel values.
        Assert.Equal(seen.Count, seen.Select(n => n.fuel).Distinct().Count());
    }

    [Fact]
    public void SystemSizeFollowsHeaviestWellAndRaisesBlackHoleCap()
    {
        var system = Scene.Load(spawn: true);
        var root = system.transform.root.GetComponent<SpringyScale>();
        // A wide body swallows the first nebula (0.2) and keeps every ring point taken.
        var heavy = Scene.Body(system.nebulaPrefab, system.transform.position, 0.7f, 20);

        Scene.Run(0.1f);
        // One heavy body gives a system size of 36, two black holes and a root scale of 3.
        Assert.Equal(36, system.systemSize, 3);
        Assert.Equal(2, StarSystem.maxBlackHoles);
        Assert.Equal(3, root.targetScale);
        // Two steps of a unit down from 1, each taken while the root has grown a little.
        Assert.InRange(system.transform.localPosition.y, -1, -0.9f);
        var holes = Object.FindObjectsOfType<Singularity>();
        Assert.Equal(2, holes.Length);
        // Both black holes land between 17.9 and 27.1 from the heavy body.
        Assert.All(holes, h => Assert.InRange(Vector3.Distance(h.transform.position, heavy.transform.position), 17.9f, 27.1f));

        // Writing 100 does not hold, because after a step the size reads 60. At 60 the cap rises
        // to three black holes.
        system.systemSize = 100;
        Scene.Run(0.1f);
        Assert.Equal(60, system.systemSize);
        Assert.Equal(3, StarSystem.maxBlackHoles);
        Assert.Equal(3, root.targetScale);
        Assert.Equal(3, Game.Count<Singularity>());

        // Spawned nebulae grow with the system: at size 60 by 2.5 in mass and 1.5 in scale.
        Object.DestroyImmediate(heavy.gameObject);
        Scene.Run(0.02f);
        var nebula = Assert.Single(Object.FindObjectsOfType<Nebula>());
        Assert.Equal(2.7f, nebula.GetComponent<Rigidbody>().mass, 3);
        Assert.InRange(nebula.GetComponent<SpringyScale>().targetScale, 1.55f, 1.65f);
        // This is the 5 to 7.5 ring of the spawning test, scaled by six.
        Assert.InRange(Across(nebula.transform.position, system.transform.position), 30, 45);

        // A second load of the scene starts its black holes over.
        system = Scene.Load(spawn: true);
        Scene.Body(system.nebulaPrefab, system.transform.position, 0.7f, 20);
        Scene.Run(0.1f);
        // Two holes rather than three shows that the black-hole count starts over with the load.
        Assert.Equal(2, Game.Count<Singularity>());
    }

    [Fact]
    public void CometsOrbitTheRingUnlessBlackHoleIsNearAndAreCounted()
    {
        var system = Scene.Load();
        var hole = Scene.Body(system.blackholePrefab, system.transform.position, 1, 2);
        StarSystem.maxComets = 3;
        Scene.Run(0.1f);
        // No comets appear while a black hole sits at the centre.
        Assert.Equal(0, Game.Count<Comet>());

        Object.DestroyImmediate(hole.gameObject);
        var seen = new HashSet<Comet>();
        Scene.Run(0.1f, () =>
        {
            foreach (var comet in Object.FindObjectsOfType<Comet>().Where(seen.Add))
            {
                var outward = comet.transform.position - system.transform.position;
                Assert.InRange(Across(comet.transform.position, system.transform.position), 3, 4);
                // A zero dot product with the outward vector means each comet starts moving
                // tangentially to its ring.
                Assert.Equal(0, Vector3.Dot(comet.GetComponent<Rigidbody>().velocity, outward), 3);
            }
        });
        Assert.Equal(3, seen.Count);
        Assert.Equal(3, StarSystem.totalComets);

        StarSystem.maxComets = 0;
        // Object.Destroy takes effect later, so a step runs before the counts are checked.
        Object.Destroy(seen.First().gameObject);
        Scene.Run(0.02f);
        // With the cap at 0, the lost comet is subtracted from the total and not replaced.
        Assert.Equal(2, StarSystem.totalComets);
        Assert.Equal(2, Game.Count<Comet>());
    }
}

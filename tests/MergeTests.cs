using UnityEngine;
using Xunit;

public class MergeTests
{
    [Fact]
    public void LargerBodySwallowsSmallerThroughTriggerStay()
    {
        var system = Scene.Load();
        var large = Scene.Body(system.nebulaPrefab, new Vector3(0, 1, 20), 0.5f, 0.2f);
        var small = Scene.Body(system.nebulaPrefab, new Vector3(0.5f, 1, 20), 0.3f, 0.1f);

        Scene.Run(0.1f);

        Assert.False(small);
        Assert.Equal(1, Scene.Count<Nebula>());
        Assert.Equal(0.8f, large.rb.mass, 3);
    }
}

// One short test a job of ../shared/JOBS.md, each through the example's scene and frame loop,
// played by input as a player gives it. The stand-in's state is global: no parallel tests.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    readonly ParkourScene scene = new ParkourScene();
    Vector3 pos => scene.player.transform.position;

    [Fact]
    public void Walk_pushes_the_body_along_the_view_and_it_stays_on_the_floor()
    {
        scene.Run("60 W");
        Assert.True(scene.PMMS.get_isGrounded());
        Assert.True(pos.z > 5 && System.Math.Abs(pos.x) < 0.01f && System.Math.Abs(pos.y) < 0.01f);
        scene.Run("1 mouse=-90,0");
        scene.Run("60 W");
        Assert.True(pos.x < -5, "after turning left, W pushes towards -x");
    }
}

// One short test for each thing the player can do, through the example's scene and frame loop,
// played by input as a player gives it, then the rules those rest on. The stand-in's state is
// global: no parallel tests.
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each Fact drives a scene through Run, whose string gives a frame count and then the keys held,
/// or a mouse move, for those frames. Run also returns a status line, and asserts read the player
/// and its scripts between runs.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// xUnit builds a new PlayerTests for each Fact, so each test gets a scene of its own.
    /// </summary>
    readonly ParkourScene scene = new ParkourScene();
    Vector3 pos => scene.player.transform.position;
    Vector3 vel => scene.rb.velocity;
    bool grounded => scene.PMMS.get_isGrounded();
    string Run(string line) => scene.Run(line);

    /// <summary>
    /// Reads the field named canWallRun_ plus the side through the scene's Get helper, so side must
    /// match the field's suffix, as "left" and "right" do here.
    /// </summary>
    bool CanWallRun(string side) =>
        (bool)ParkourScene.Get(scene.player.GetComponent<advancedMovementScript_wallRun_mkII>(), "canWallRun_" + side);

    [Fact]
    public void Start_locks_and_hides_the_cursor()
    {
        // One empty frame is enough for the start-up code to set the cursor.
        Run("1");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void Walk_pushes_the_body_along_the_view_and_it_stays_on_the_floor()
    {
        Run("60 W");
        Assert.True(grounded);
        // On the flat floor a straight walk along +z must keep x and y within 0.01 of zero, so
        // there is no drift and no hop.
        Assert.True(pos.z > 5 && Mathf.Abs(pos.x) < 0.01f && Mathf.Abs(pos.y) < 0.01f);
        // One frame of mouse -90 turns the view a quarter turn left before the next walk.
        Run("1 mouse=-90,0");
        Run("60 W");
        Assert.True(pos.x < -5, "after turning left, W pushes towards -x");
    }

    [Fact]
    public void Walk_follows_the_slope_up_and_down_and_stays_grounded_on_it()
    {
        // Strafing left for 50 frames carries the body up the slope, so it is grounded and also
        // rising faster than 1.
        Run("50 A");
        Assert.True(grounded && pos.y > 0.5f && vel.y > 1);
        // Turning 90 and walking faces downhill; grounded is checked every frame, so a single
        // frame off the slope fails the test.
        Run("1 mouse=90,0");
        for (int i = 0; i < 25; i++)
        {
            Run("1 W");
            Assert.True(grounded, "walking down the slope");
        }
    }

    [Fact]
    public void Walk_in_the_air_pushes_less_and_a_fall_speeds_up()
    {
        // Crouch, let it settle, fly up in noclip with E, then leave noclip so the crouched body
        // is left in the air.
        Run("1 LeftControl");
        Run("30");
        Run("1 N");
        Run("60 E");
        Run("1 N");
        Run("1 W");
        // 60 times 0.2 times 0.02 is 0.24, and precision 1 rounds both sides to one decimal, so
        // vel.z must round to 0.2.
        Assert.Equal(60 * 0.2f * 0.02f, vel.z, 1); // still crouched in the air: one step of the air push (airControl 0.2)
        Run("29 W");
        Assert.False(grounded);
        Assert.InRange(vel.z, 1, 6); // 30 frames on the ground reach about 8
        Assert.InRange(vel.y, -9.81f, -9.81f * 0.5f); // faster than gravity alone, at most gravityMultiplier 2 times it
    }

    [Fact]
    public void Jump_twice_then_no_more_until_landing()
    {
        Run("3 Space");
        Assert.True(vel.y > 4 && !grounded);
        Run("10");
        // The speed is sampled after 10 frames, so the second jump must add more than 5 to it.
        float v = vel.y;
        Run("3 Space");
        Assert.True(vel.y > v + 5, "the air jump");
        Run("10");
        v = vel.y;
        // A third press may only let the velocity keep falling.
        Run("3 Space");
        Assert.True(vel.y < v, "no third jump");
        Run("120");
        Assert.True(grounded);
        Run("3 Space");
        Assert.True(vel.y > 4, "landing refills");
    }

    [Fact]
    public void Look_turns_yaw_and_clamped_pitch_and_the_rig_and_body_follow()
    {
        // Thirty frames of 3 give 90 degrees of yaw; thirty frames of 4 would give 120 degrees of
        // pitch, so the 80 checked below is the clamp.
        Run("30 mouse=3,-4");
        Run("30 W");
        Assert.Equal(90, scene.orientation.transform.localEulerAngles.y, 1);
        Assert.Equal(80, scene.cam.transform.localEulerAngles.x, 1);
        Assert.True(pos.x > 1);
        Assert.Equal(pos + new Vector3(0, 0.6f, 0), scene.holder.transform.position);
        // The holder faces exactly +x while the camera is pitched 80, so it follows yaw only.
        Assert.Equal(Vector3.right, scene.holder.transform.forward);
        Assert.Equal(pos, scene.body.transform.position);
    }

    [Fact]
    public void Crouch_toggles_the_capsule_and_crouched_walking_is_slower()
    {
        // One frame of LeftControl is one press, and the 30 frames that follow let the capsule
        // settle.
        Run("1 LeftControl");
        Run("30");
        Assert.Equal(1, scene.capsule.height);
        Assert.True(scene.PMMS.get_isCrouching());
        Run("60 W");
        Assert.InRange(vel.z, 2, 6); // standing walking reaches about 9
        Run("1 LeftControl");
        Run("30");
        Assert.Equal(2, scene.capsule.height);
        Assert.False(scene.PMMS.get_isCrouching());
    }

    [Fact]
    public void Crouch_starts_not_in_the_air_and_stays_under_the_low_ceiling()
    {
        Run("3 Space");
        // A crouch pressed in the air after the jump leaves the capsule at full height.
        Run("1 LeftControl");
        Run("30");
        Assert.Equal(2, scene.capsule.height);
        Run("120");
        Run("1 LeftControl");
        Run("30");
        // Walking back crouched for 70 frames puts the player under the low ceiling, and the z
        // range checks that; the next toggle cannot stand up there, so the height stays 1.
        Run("70 S");
        Run("30");
        Assert.InRange(pos.z, -7.5f, -4.5f);
        Run("1 LeftControl");
        Run("30");
        Assert.Equal(1, scene.capsule.height);
        Assert.True(scene.PMMS.get_isCrouching());
    }

    [Fact]
    public void Dash_throws_along_the_view_then_cools_down()
    {
        Run("3 LeftShift");
        Assert.True(vel.z > 12);
        Run("10");
        float v = vel.z;
        Run("3 LeftShift");
        Assert.True(vel.z < v, "no dash during the cooldown");
        // Sixty idle frames outlast the cooldown.
        Run("60");
        Run("3 LeftShift");
        Assert.True(vel.z > 12);
    }

    [Fact]
    public void Dash_holds_the_height_for_dashTime_and_is_refused_while_crouched()
    {
        // The view turns to +x first, so the dash is checked only for its height after the jump.
        Run("1 mouse=90,0");
        Run("3 Space");
        Run("10");
        Run("1 LeftShift");
        float y = pos.y;
        Run("12");
        // The height must match to 3 decimals for 12 frames after the dash, and differ at 1
        // decimal 10 frames later, once dashTime is over.
        Assert.Equal(y, pos.y, 3);
        Run("10");
        Assert.NotEqual(y, pos.y, 1);
        Run("120");
        Run("1 LeftControl");
        Run("30");
        Run("3 LeftShift");
        // While crouched, a dash must leave the body nearly at rest.
        Assert.True(vel.magnitude < 1);
    }

    [Fact]
    public void Dodge_needs_alt_and_one_cooldown_serves_both_sides()
    {
        Run("3 LeftAlt A");
        Assert.True(vel.x < -5);
        // LeftAlt alone for 10 frames keeps inside the shared cooldown.
        Run("10 LeftAlt");
        Run("3 LeftAlt D");
        Assert.True(vel.x < 3, "the other side waits out the same cooldown");
        Run("60");
        // Without LeftAlt, three frames of D are only a walk.
        Run("3 D");
        Assert.InRange(vel.x, 0, 4); // D alone only walks
        // An empty frame releases every key, so LeftAlt and D come next as new presses.
        Run("1");
        Run("3 LeftAlt D");
        Assert.True(vel.x > 5);
    }

    [Fact]
    public void Climb_pushes_up_at_the_wall_and_rearms_only_on_landing()
    {
        // 150 frames of W bring the player to the wall before the jump.
        Run("150 W");
        Run("1 Space");
        Run("10");
        Assert.True(scene.PMMS.get_isClimbing());
        Assert.True(vel.y > 5, "faster than the jump alone");
        Run("90");
        Assert.InRange(pos.y, 2.5f, 3.5f); // falling back past the wall
        Assert.False(scene.PMMS.get_isClimbing());
        // After landing, the climb is armed again at the same wall.
        Run("120");
        Run("1 Space");
        Run("10");
        Assert.True(scene.PMMS.get_isClimbing());
    }

    [Fact]
    public void WallRun_sticks_with_boost_lower_gravity_and_tilt_and_landing_restores()
    {
        // 40 frames of W and a jump put a wall on the player's right.
        Run("40 W");
        Run("1 W Space");
        Run("10 W");
        Assert.True(scene.PMMS.get_is_wallRunningRight());
        Assert.True(vel.z > 11, "the boost");
        Assert.Equal(-9.81f * 0.5f, Physics.gravity.y, 2);
        Run("30 W");
        // After 30 more frames the tilt has reached 15 degrees and the camera sits 0.4 to the left
        // and 0.2 up.
        Assert.Equal(15, scene.tilt.transform.localEulerAngles.z, 1);
        Assert.Equal(new Vector3(-0.4f, 0.2f, 0.25f), scene.cam.transform.localPosition);
        // With nothing held the run ends, and the tilt is checked on every frame as it returns.
        for (int i = 0; i < 120; i++)
        {
            Run("1");
            Assert.InRange(scene.tilt.transform.localEulerAngles.z, 0, 15.01f); // eases back, never past rest
        }
        Assert.True(grounded && !scene.PMMS.get_is_wallRunningRight());
        Assert.Equal(-9.81f, Physics.gravity.y, 2);
        Assert.Equal(0, scene.tilt.transform.localEulerAngles.z, 1);
        Assert.Equal(new Vector3(0, 0, 0.25f), scene.cam.transform.localPosition);
    }

    [Fact]
    public void WallRun_kick_goes_along_the_view_and_off_the_wall_and_locks_that_side()
    {
        Run("120 W");
        // Thirty frames of 6 make a half turn, so the walk back puts the wall on the left before
        // the jump.
        Run("30 mouse=6,0");
        Run("15 W");
        Run("1 W Space");
        Run("20 W");
        Assert.True(scene.PMMS.get_is_wallRunningLeft());
        float vz = vel.z;
        Run("1 Space");
        Run("5");
        // Facing -z, the kick must cut vel.z by more than 5 and drive x below -5, away from the
        // wall.
        Assert.True(vel.z < vz - 5 && vel.x < -5, "towards -z and away from the wall");
        Assert.False(CanWallRun("left"));
        Run("120");
        // Landing re-arms both sides.
        Assert.True(grounded && CanWallRun("left") && CanWallRun("right"));
    }

    [Fact]
    public void WallRun_gravity_timer_of_an_earlier_contact_leaves_the_next_run_alone()
    {
        Run("40 W");
        Run("1 W Space");
        Run("10");
        Run("1 mouse=-50,0"); // the wall drops out of reach: the first run ends
        Run("3");
        Run("1 mouse=50,0");
        // Fifty frames after turning back, the second run must still have half gravity, so nothing
        // left from the first contact restores full gravity during it.
        Run("50");
        Assert.True(scene.PMMS.get_is_wallRunningRight());
        Assert.Equal(-9.81f * 0.5f, Physics.gravity.y, 2);
    }

    [Fact]
    public void WallRun_contact_stops_climbing_until_landing()
    {
        Run("40 W");
        Run("1 W Space");
        // Climbing is checked on each of the 110 frames from the wall jump to landing.
        for (int i = 0; i < 110; i++)
        {
            Run("1 W");
            Assert.False(scene.PMMS.get_isClimbing());
        }
        Assert.True(grounded);
        // Once grounded, a jump at the wall starts a climb.
        Run("1 W Space");
        Run("10 W");
        Assert.True(scene.PMMS.get_isClimbing());
    }

    [Fact]
    public void Fov_follows_the_recent_speeds()
    {
        Run("120 W");
        // The lower bound lets the average of recent speeds lag up to one degree behind eight
        // times the current speed.
        Assert.InRange(Camera.main.fieldOfView, 8 * vel.magnitude - 1, 8 * vel.magnitude); // fov_Coeff 8 times the average speed
        Run("120");
        // After 120 idle frames the player has stopped and the field of view is back at 60.
        Assert.Equal(60, Camera.main.fieldOfView);
    }

    [Fact]
    public void Hud_shows_speed_and_frame_rate()
    {
        string status = Run("60 W");
        string text = scene.hud.GetComponent<TextMeshProUGUI>().text;
        // The speed is cut, not rounded, to two decimals: 9.876 becomes 987 and then 9.87.
        Assert.Equal("speed:\n" + ((int)(vel.magnitude * 100) / 100f) + " MPS\nFPS: 59", text);
        // The status that Run returns reports the same frame rate.
        Assert.Contains(" fps=59 ", status);
    }

    [Fact]
    public void Arrow_sits_one_unit_along_the_velocity_and_faces_it()
    {
        Run("30 D");
        Assert.Equal(vel.normalized, scene.arrow.transform.position - pos);
        Assert.Equal(vel.normalized, scene.arrow.transform.forward);
    }

    [Fact]
    public void Terrain_is_rebuilt_around_the_player()
    {
        Run("1");
        Mesh mesh = scene.terrain.GetComponent<MeshFilter>().mesh;
        float h = mesh.vertices[0].y;
        // With rows of 22 vertices, index 21 ends the first row and has z 0; with rows of 21 it
        // would start the second row.
        Assert.Equal(0, mesh.vertices[21].z); // the odd width 21 still gives rows of 22 vertices
        Run("60 W");
        // After the walk the terrain is centred on the player's x, 3 below the floor and 10 behind
        // in z.
        Assert.Equal(new Vector3(pos.x, -3, pos.z - 10), scene.terrain.transform.position);
        Assert.Same(mesh, scene.terrain.GetComponent<MeshFilter>().mesh); // rebuilt in place
        Assert.NotEqual(h, mesh.vertices[0].y);
    }

    [Fact]
    public void Moving_terrain_moves_over_time_within_its_markers()
    {
        Run("1");
        // The moving mesh has its 11 by 11 size after the first frame.
        Assert.Equal(11, scene.staticMesh.width.x);
        Assert.Equal(11, scene.staticMesh.width.y);
        Mesh mesh = scene.staticTerrain.GetComponent<MeshFilter>().mesh;
        float h = mesh.vertices[0].y;
        Run("30");
        Assert.NotEqual(h, mesh.vertices[0].y);
    }

    [Fact]
    public void Moving_terrain_builds_no_mesh_for_a_zero_size()
    {
        Run("1");
        Mesh mesh = scene.staticTerrain.GetComponent<MeshFilter>().mesh;
        float h = mesh.vertices[0].y;
        // A zero width on one axis stops the rebuild, so the sampled vertex keeps its height.
        scene.staticMesh.width = new Vector2Int(0, 11); // as the inspector sets it during play
        Run("30");
        Assert.Equal(h, mesh.vertices[0].y);
    }

    [Fact]
    public void Noclip_flies_by_hand_gives_every_script_back_and_R_resets()
    {
        GameObject p = scene.player;
        // These are the eight movement scripts that noclip switches off and must give back.
        MonoBehaviour[] scripts = { p.GetComponent<rigidbodyMoveScript>(), p.GetComponent<rigidbodyJumpScript>(),
            p.GetComponent<advancedMovementScript_dash>(), p.GetComponent<advancedMovementScript_wallRun_mkII>(),
            p.GetComponent<advancedMovementScript_dodge>(), p.GetComponent<advancedMovementScript_climb>(),
            p.GetComponent<advancedMovementScript_crouch>(), p.GetComponent<advancedMovementScript_slide>() };
        // N enters noclip, and 60 frames of W and 30 of E must put the body exactly at (0, 5, 10).
        Run("1 N");
        Run("60 W");
        Run("30 E");
        Assert.Equal(new Vector3(0, 5, 10), pos);
        Assert.All(scripts, s => Assert.False(s.enabled));
        Run("1 N");
        Assert.All(scripts, s => Assert.True(s.enabled));
        // Leaving noclip restores the rotation freeze on the rigidbody.
        Assert.Equal(RigidbodyConstraints.FreezeRotation, scene.rb.constraints);
        // R puts the player back at the origin and at rest.
        Run("1 R");
        Assert.Equal(Vector3.zero, pos);
        Assert.Equal(Vector3.zero, vel);
    }
}

// Level props and pedestrians.
using System;
using UnityEngine;
using Xunit;

public class PropsTests : Host
{
    /// <summary>
    /// The Animator lets Engine.AnimatorState report the prop's current state in the asserts.
    /// </summary>
    static Animator Animated(string name, Transform parent = null) { return Scenes.Make(name, parent).AddComponent<Animator>(); }

    static void LoadProps(Action build)
    {
        // Registers `build` as the "Props" scene and loads it, then runs one frame so an update
        // has passed before the test reads any prop's state.
        Engine.RegisterScene("Props", build);
        Engine.LoadScene("Props");
        Engine.Frame();
    }

    // A body tagged "Car" that the host moves, for props that only need the car to pass.
    static GameObject Mover(string tag, Vector3 position)
    {
        GameObject go = Scenes.Make(tag);
        go.tag = tag;
        go.transform.position = position;
        // A kinematic body plus a box collider lets position changes made by the test register
        // with any trigger colliders it overlaps. The object's name and tag are both `tag`.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<BoxCollider>();
        return go;
    }

    [Fact]
    public void CarDrivingThroughTheRoadPropsSetsThemOff()
    {
        Animator gate = null, stopper = null;
        MeshRenderer cone = null;
        SWS.minimalMove aiCar = null;
        GameObject aiTrigger = null;
        // The props go along the car's path: the gate trigger at z 5, the stopper trigger at 9,
        // the cone at 13 and the AI trigger at 16. The AI car waits off to the side at x 8, with
        // its one waypoint at z 40.
        GameManager game = EnterLevelOne(null, level =>
        {
            gate = Animated("Gate");
            gate.gameObject.AddComponent<Gateentry>().isRight = true;
            Scenes.TriggerBox("Gate Trigger", new Vector3(0, 0, 5), new Vector3(6, 3, 1)).AddComponent<ToggleGates>().gates = new[] { gate.GetComponent<Gateentry>() };
            stopper = Animated("Stopper");
            Scenes.TriggerBox("Stopper Trigger", new Vector3(0, 0, 9), new Vector3(6, 3, 1)).AddComponent<GatePassScript>().exitpass = stopper.gameObject;
            GameObject coneObject = Scenes.TriggerBox("Cone", new Vector3(0, 0, 13), Vector3.one);
            cone = coneObject.AddComponent<MeshRenderer>();
            coneObject.AddComponent<DisableOnTOuch>();
            aiCar = Scenes.Make("AI Car").AddComponent<SWS.minimalMove>();
            aiCar.transform.position = new Vector3(8, 0, 0);
            aiCar.waypoints = new[] { Scenes.Make("AI Waypoint").transform };
            aiCar.waypoints[0].position = new Vector3(8, 0, 40);
            aiTrigger = Scenes.TriggerBox("AI Trigger", new Vector3(0, 0, 16), new Vector3(6, 3, 1));
            aiTrigger.AddComponent<SWS.TriggerVehicle>().aicar = aiCar;
        });
        Assert.Equal("close", Engine.AnimatorState(gate));
        Assert.Equal("idel", Engine.AnimatorState(stopper));

        // Reaching the first spot takes the car through all four triggers. Expected: the gate
        // opens right, the stopper plays its exit animation and its GatePassScript is gone, the
        // cone is hidden, the AI trigger is switched off, and the AI car has moved past z 5.
        DriveIntoFirstSpot(game);
        Assert.Equal("openright", Engine.AnimatorState(gate));
        Assert.Equal("Exit_Stoper_Animation", Engine.AnimatorState(stopper));
        Assert.Null(UnityEngine.Object.FindObjectOfType<GatePassScript>());
        Assert.False(cone.enabled);
        Assert.False(aiTrigger.activeSelf);
        Assert.True(aiCar.transform.position.z > 5f);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The rows cover both start states on both sides. An open gate starts in openright or openleft
    /// and toggles to close or closeleft; a closed one goes the other way. The right side's closed
    /// state is "close", not "closeright".
    /// </summary>
    [Theory]
    [InlineData(true, true, "openright", "close")]
    [InlineData(true, false, "openleft", "closeleft")]
    [InlineData(false, true, "close", "openright")]
    [InlineData(false, false, "closeleft", "openleft")]
    public void GateStartsInItsStateAndTogglesToTheOther(bool open, bool right, string atStart, string toggled)
    {
        Gateentry gate = null;
        LoadProps(() =>
        {
            gate = Animated("Gate").gameObject.AddComponent<Gateentry>();
            gate.atStartOpen = open;
            gate.isRight = right;
        });
        Assert.Equal(atStart, Engine.AnimatorState(gate.GetComponent<Animator>()));
        // One direct toggle must switch the gate to the other state on the same side.
        gate.toggleGate();
        Assert.Equal(toggled, Engine.AnimatorState(gate.GetComponent<Animator>()));
    }

    /// <summary>
    /// With autoOpen set, the stopper idles in idel, or idel2 for an entry stopper. It should play
    /// its exit or entry animation while the car overlaps the trigger, then return to idle once the
    /// car has moved 10 away.
    /// </summary>
    [Theory]
    [InlineData(false, "idel", "Exit_Stoper_Animation")]
    [InlineData(true, "idel2", "Entry_Stoper_Animation")]
    public void AutoOpeningStopperOpensWhileTheCarPassesAndStays(bool entry, string idle, string open)
    {
        GatePassScript pass = null;
        LoadProps(() =>
        {
            pass = Scenes.TriggerBox("Stopper Trigger", Vector3.zero, Vector3.one).AddComponent<GatePassScript>();
            pass.exitpass = Animated("Stopper").gameObject;
            pass.autoOpen = true;
            pass.isEntryStopper = entry;
        });
        Animator stopper = pass.exitpass.GetComponent<Animator>();
        Assert.Equal(idle, Engine.AnimatorState(stopper));
        // The car is created on top of the trigger, so the very next frame counts as the car
        // entering.
        GameObject car = Mover("Car", Vector3.zero);
        Engine.Frame();
        Assert.Equal(open, Engine.AnimatorState(stopper));
        car.transform.position = new Vector3(0, 0, 10);
        Engine.Frame();
        Assert.Equal(idle, Engine.AnimatorState(stopper));
    }

    [Fact]
    public void PlayAnimAndTickMarkShowTheirState()
    {
        TickmarkScript tick = null;
        Animator checkpoint = null, ticket = null;
        LoadProps(() =>
        {
            checkpoint = Animated("Checkpoint");
            checkpoint.gameObject.AddComponent<PlayAnim>().isCheckpoint = true;
            ticket = Animated("Ticket");
            ticket.gameObject.AddComponent<PlayAnim>().isParkticket = true;
            tick = Scenes.Make("Tick").AddComponent<TickmarkScript>();
        });
        // Each PlayAnim starts its own rotation on load, chosen by its flag: CheckPoint_Rotation
        // for a checkpoint, GatePass_Rotation for a park ticket.
        Assert.Equal("CheckPoint_Rotation", Engine.AnimatorState(checkpoint));
        Assert.Equal("GatePass_Rotation", Engine.AnimatorState(ticket));
        // The tick mark stays shown for about two seconds: still on at 1.9 s, off by 2.1 s.
        tick.showTickMark();
        Engine.Run(1.9f);
        Assert.True(tick.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(tick.gameObject.activeSelf);
        tick.showTickMark();   // shown again once hidden
        Engine.Run(1.9f);
        Assert.True(tick.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BlinkersLightOneSideAtATimeAndStopByThemselves()
    {
        GameManager game = EnterLevelOne();
        // Two on-screen blinkers. Each switches a child Light image and names the other as its
        // partner.
        Blinkers left = Scenes.MakeUI("Left Blinker").AddComponent<Blinkers>(), right = Scenes.MakeUI("Right Blinker").AddComponent<Blinkers>();
        foreach (Blinkers b in new[] { left, right }) b.myChild = Scenes.Add<UnityEngine.UI.Image>("Light", b.transform, false).gameObject;
        left.myType = Blinkers.BlinkerType.Left; right.myType = Blinkers.BlinkerType.Right;
        left.otherBlinker = right; right.otherBlinker = left;
        Engine.Frame();
        VehicleControl car = game.myCar;
        GameObject carLeft = car.leftBlinkerLights[0], carRight = car.rightBlinkerLights[0];

        // Starting the right blinker lights its own child, the car's first right blinker light and
        // the car's first indicator light.
        right.StartBlinker();
        Engine.Frame();
        Assert.True(right.myChild.activeSelf && carRight.activeSelf && car.GetComponent<Cars>().indicatorLights[0].activeSelf);
        // Starting the left blinker switches the right one off within the same call, with no frame
        // in between.
        left.StartBlinker();
        Assert.True(left.myChild.activeSelf && carLeft.activeSelf);
        Assert.False(right.myChild.activeSelf || carRight.activeSelf);
        // After 5.1 s the left button and the car's left light are both off, so a blinker stops on
        // its own after about five seconds.
        Engine.Run(5.1f);
        Assert.False(left.myChild.activeSelf || carLeft.activeSelf);

        // Started twice in a row, the second call switches it off again.
        right.StartBlinker();
        right.StartBlinker();
        Assert.False(right.myChild.activeSelf || carRight.activeSelf);

        // on again within five seconds: the stop of the first showing does not cut it short
        Engine.Run(3f);
        // Restarted 3 s later. At 2.5 s after that, which is 5.5 s after the first start, it must
        // still be lit.
        right.StartBlinker();
        Engine.Run(2.5f);
        Assert.True(right.myChild.activeSelf && carRight.activeSelf);
        // then the left one: the right one's stop does not stop the car's blinking
        left.StartBlinker();
        // The left blinker runs for 3 s, during which the right one's stop, due five seconds after
        // its restart, comes due. The left side must stay lit, and the car's indicator must be
        // seen lit again within a second.
        Engine.Run(3f);
        Assert.True(left.myChild.activeSelf && carLeft.activeSelf);
        Assert.True(Engine.RunUntil(() => car.GetComponent<Cars>().indicatorLights[0].activeSelf, 1f));
    }

    [Fact]
    public void PointerCompassAndCameraWallFollowTheLevel()
    {
        // The spot sits at (0, 0, 25) and the compass holder at (10, 0, 0). The direction between
        // them, (-10, 0, 25), is a yaw of about 338 degrees, inside the range asserted below.
        GameManager game = EnterLevelOne(null, level => level.allParkings[0].transform.position = new Vector3(0, 0, 25));
        GameObject cam = Camera.main.gameObject;
        Compass compass = Scenes.Make("Compass", Scenes.Make("Compass Holder").transform).AddComponent<Compass>();
        compass.transform.parent.position = new Vector3(10, 0, 0);
        compass.distance = Scenes.Label("Distance");
        GameObject chaser = Scenes.Make("Chaser", cam.transform);
        chaser.AddComponent<BoxCollider>().isTrigger = true;
        chaser.AddComponent<Rigidbody>().isKinematic = true;
        chaser.AddComponent<Chaser>();
        Engine.Frame();
        Engine.Frame();
        float yaw = compass.transform.eulerAngles.y;
        Assert.InRange(yaw, 334f, 339f);

        // A "wall"-tagged collider placed on the camera, where the Chaser trigger sits, is
        // expected to set CarCameras.stopCameraUpdate. Moved 500 away, the flag must clear on the
        // next frame.
        GameObject wall = Scenes.Make("Wall");
        wall.tag = "wall";
        wall.AddComponent<BoxCollider>();
        wall.transform.position = cam.transform.position;
        Engine.Frame();
        Assert.True(cam.GetComponent<CarCameras>().stopCameraUpdate);
        wall.transform.position = new Vector3(500, 0, 0);
        Engine.Frame();
        Assert.False(cam.GetComponent<CarCameras>().stopCameraUpdate);
    }

    [Fact]
    public void PedestriansWalkTheirPathsNearTheCarAndRestWhenItIsFar()
    {
        GameObject walker = Scenes.WalkerPrefab();
        // Two paths: one beside the road at x 3 running from z 5 to 15, and one 3000 away. Only
        // the near one is expected to exist as "Path 1" with a walker on it, starting in its Walk
        // state.
        GameManager game = EnterLevelOne(null, level => Scenes.Pedestrians(walker,
            new[] { new Vector3(3, 0, 5), new Vector3(3, 0, 15) },
            new[] { new Vector3(3000, 0, 0), new Vector3(3000, 0, 5) }));
        GameObject near = GameObject.Find("Path 1");
        Assert.NotNull(near);
        Assert.Null(GameObject.Find("Path 2"));
        SmartPedestrian person = near.GetComponentInChildren<SmartPedestrian>();
        Assert.Equal("Walk", Engine.AnimatorState(person.GetComponent<Animator>()));

        float farthest = 0;
        bool cameBack = false;
        // Over 300 frames the walker must pass z 13.5, near the path's far end at 15, and later
        // come back below 12, which shows it turns round instead of stopping at the end.
        for (int i = 0; i < 300; i++)
        {
            Engine.Frame();
            float z = person.transform.position.z;
            if (z > farthest) farthest = z;
            if (farthest > 13.5f && z < 12f) cameBack = true;
        }
        Assert.True(farthest > 13.5f && cameBack);

        // With the car 500 away, the walker's MoveForward and first child must be off within a
        // frame. Once the car is back at the origin, 1.1 s is allowed for them and the Animator to
        // come back on.
        game.myCar.transform.position = new Vector3(0, 0, 500);
        Engine.Frame();
        Assert.False(person.GetComponent<MoveForward>().enabled);
        Assert.False(person.transform.GetChild(0).gameObject.activeSelf);
        game.myCar.transform.position = Vector3.zero;
        Engine.Run(1.1f);
        Assert.True(person.GetComponent<MoveForward>().enabled && person.GetComponent<Animator>().enabled);
        Assert.True(person.transform.GetChild(0).gameObject.activeSelf);
    }
}

// The level the scene holds, generated: the player's path and its waves, the soldiers and the vehicle,
// the cutscene flights, the boss helicopter, the pickups, barrels and the level props.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Point = LevelManager.PointTypes;

public static class LevelBuilder
{
    /// Waves of the level; wave i walks the path from Spot(i) to Spot(i + 1).
    const int Waves = 145;

    /// Checkpoint waves: each ends one of the six sections (the last ends at the end point).
    static readonly int[] Checkpoints = { 17, 31, 81, 85, 120 };

    static Transform Root;

    static Vector3 V(float X, float Y, float Z)
    {
        return new Vector3(X, Y, Z);
    }

    static T Get<T>() where T : Component
    {
        return UnityPlayer.FindAny(typeof(T).Name).GetComponent<T>();
    }

    static GameObject Make(string Name, Vector3 Position, Transform Parent = null, bool Active = true)
    {
        GameObject Go = Scene.Make(Name, Parent ?? Root, Active);
        Go.transform.position = Position;
        return Go;
    }

    static T Add<T>(string Name, Vector3 Position, Transform Parent = null) where T : Component
    {
        return Make(Name, Position, Parent).AddComponent<T>();
    }

    /// An object with a box collider of that size and tag (what the shots' raycasts read).
    static GameObject Box(string Name, Vector3 Position, Vector3 Size, string Tag = "Untagged", Transform Parent = null)
    {
        GameObject Go = Make(Name, Position, Parent);
        Go.AddComponent<BoxCollider>().size = Size;
        Go.tag = Tag;
        return Go;
    }

    /// A kinematic body (moved by its script), or with Scene a loose prop in the level's rigidbodies
    /// (asleep until pushed, put back on a level reset).
    static Rigidbody Body(GameObject Go, float Mass, List<Rigidbody> Scene = null)
    {
        Rigidbody Rb = Go.AddComponent<Rigidbody>();
        Rb.mass = Mass;
        Rb.isKinematic = Scene == null;
        if(Scene != null)
            Scene.Add(Rb);
        return Rb;
    }

    static ParticleSystem Particles(string Name, Vector3 Position, Transform Parent, bool Emitting = true)
    {
        ParticleSystem System = Add<ParticleSystem>(Name, Position, Parent);
        ParticleSystem.EmissionModule Emission = System.emission;
        Emission.enabled = Emitting;
        return System;
    }

    /// A path of straight segments through the stops (three points per segment plus the last).
    static BezierCurve Line(string Name, Transform Parent, params Vector3[] Stops)
    {
        BezierCurve Curve = Add<BezierCurve>(Name, Stops.Length > 0 ? Stops[0] : Vector3.zero, Parent);
        for(int i = 0; i < Stops.Length; i++)
        {
            if(i > 0)
            {
                Curve.Points.Add(Vector3.Lerp(Stops[i - 1], Stops[i], 1f / 3f));
                Curve.Points.Add(Vector3.Lerp(Stops[i - 1], Stops[i], 2f / 3f));
            }
            Curve.Points.Add(Stops[i]);
        }
        return Curve;
    }

    /// The player's eye where wave i's walk starts: along +z, on the ground floor, up in the elevator
    /// over waves 53-55 to the upper floor (22), and up again over 133-135 to the roof (44).
    static Vector3 Spot(int i)
    {
        return V(0f, 1.6f + 22f * (Mathf.Clamp(i - 53, 0, 3) + Mathf.Clamp(i - 133, 0, 3)) / 3f, i * 4f - 290f);
    }

    /// One stage of a cutscene's camera flight: its path, what it looks at and its speed in
    /// segments a second (a stage lasts as long as its dialogue).
    static void Stage(CameraManager Cameras, int Id, float Speed, Transform Look, params Vector3[] Stops)
    {
        while(Cameras.CutsceneBeziers.Count <= Id)
            Cameras.CutsceneBeziers.Add(new CutsceneBezierData());
        CutsceneBezierData Data = Cameras.CutsceneBeziers[Id];
        Data.Bezier.Add(Line("Cutscene" + Id + "Stage" + Data.Bezier.Count, null, Stops));
        Data.LookTowards.Add(Look);
        Data.CameraSpeed.Add(Speed);
    }

    public static void Build()
    {
        Root = new GameObject("Level").transform;
        LevelManager Levels = Get<LevelManager>();
        LevelEventManager Events = Get<LevelEventManager>();
        SoldierManager Soldiers = Get<SoldierManager>();
        CameraManager Cameras = Get<CameraManager>();
        CutsceneEventManager Cutscenes = Get<CutsceneEventManager>();
        Transform MainCamera = Cameras.MainCamera.transform;

        // Walks of 4 units at 2 a second; soldiers walk in at AISpeed * SpeedMultiplier a second.
        Events.PlayerSpeed = 2f;
        Events.AISpeed = 1f;

        // Prefabs: under an inactive holder, so only their clones wake.
        Transform Prefabs = Make("Prefabs", Vector3.zero, null, false).transform;
        Events.BulletHoleDecal = Make("BulletHoleDecal", Vector3.zero, Prefabs);
        Events.SmokeParticles = Particles("PipeSmoke", Vector3.zero, Prefabs).gameObject;
        Events.SmokeParticles.AddComponent<AutoDeleteAfterTime>().TimeUntilDeletion = 10f;
        Events.ExplosionTemplate = Particles("Explosion", Vector3.zero, Prefabs).gameObject;
        Events.OilLeakTemplate = Particles("OilLeak", Vector3.zero, Prefabs).gameObject;
        Soldiers.TracerPrefab = Add<SelfDestruct>("Tracer", Vector3.zero, Prefabs).gameObject;

        // The soldier: a body hitbox, a part of each kind per tier (heads are hitboxes too, for
        // headshots), the muzzle flash and the debug label.
        GameObject Soldier = Box("Soldier", Vector3.zero, V(0.7f, 1.6f, 0.5f), "Soldier", Prefabs);
        Soldier.GetComponent<BoxCollider>().center = V(0f, 0.8f, 0f);
        SoldierHandler Handler = Soldier.AddComponent<SoldierHandler>();
        Soldier.AddComponent<Animator>();
        Body(Soldier, 80f);
        Handler.DebugTierText = Add<TextMesh>("DebugTier", V(0f, 2.3f, 0f), Soldier.transform);
        MuzzleFlash Muzzle = Add<MuzzleFlash>("Muzzle", V(0.25f, 1.3f, 0.6f), Soldier.transform);
        Muzzle.Flash = Make("Flash", Muzzle.transform.position, Muzzle.transform, false);
        Soldiers.SoldierModelTemplate = Soldier;

        List<Material> Mats = new List<Material> { new Material { name = "Camo" }, new Material { name = "Desert" }, new Material { name = "Urban" } };
        for(int Tier = 0; Tier < 3; Tier++)
            Soldiers.PartList.Tier.Add(new SoldierParts());
        string[] Kinds = { "Weapon", "Ammo", "Body", "Hand", "Head", "Pants", "Shoes" };
        for(int k = 0; k < Kinds.Length; k++)
        {
            for(int t = 0; t < 3; t++)
            {
                GameObject Part = Make(Kinds[k] + (t + 1), V(0f, k == 4 ? 1.8f : 0.8f, 0f), Soldier.transform);
                Part.AddComponent<MeshRenderer>();
                if(k == 4)
                {
                    Part.AddComponent<SphereCollider>().radius = 0.3f;
                    Part.tag = "Soldier";
                }
                ((IList)typeof(SoldierHandlerParts).GetField(Kinds[k]).GetValue(Handler.Parts)).Add(Part);
                ((IList)typeof(SoldierParts).GetField(Kinds[k]).GetValue(Soldiers.PartList.Tier[t])).Add(new SoldierPart { Part = Part, Mats = Mats });
            }
        }

        GameObject Vehicle = Box("Vehicle", Vector3.zero, V(2.2f, 2f, 4.5f), "Soldier", Prefabs);
        Vehicle.GetComponent<BoxCollider>().center = V(0f, 1f, 0f);
        Vehicle.AddComponent<SoldierHandler>();
        Body(Vehicle, 1500f);
        Soldiers.VehicleModelTemplate = Vehicle;

        // The boss helicopter, made at wave 82 above the upper floor; its hitbox is tagged Boss.
        GameObject Boss = Box("BossHelicopter", V(0f, 38f, 110f), V(3f, 3f, 10f), "Boss", Prefabs);
        BossHeliController Heli = Boss.AddComponent<BossHeliController>();
        Transform B = Boss.transform;
        Body(Boss, 200f).isKinematic = false;
        AudioClip Sound = new AudioClip { name = "HelicopterSound", length = 1f };
        Heli.HelicopterSound = Boss.AddComponent<AudioSource>();
        Heli.HelicopterSound.clip = Sound;
        Heli.HelicopterSound.loop = true;
        Heli.MaxHeight = 45f;
        Heli.MinHeight = 30f;
        Heli.WeaponHitLayermask = -1;
        Heli.MainRotor = Make("MainRotor", B.position + V(0f, 1.8f, 0f), B).transform;
        Heli.TailRotor = Make("TailRotor", B.position + V(0f, 1f, -5.5f), B).transform;
        Heli.PilotWindow = Make("PilotWindow", B.position + V(-0.8f, 0.5f, 3f), B).transform;
        Heli.GunnerWindow = Make("GunnerWindow", B.position + V(0.8f, 0.5f, 3f), B).transform;
        Heli.GunPod = Make("GunPod", B.position + V(0f, -1.4f, 3.5f), B).transform;
        Heli.GunBarrel = Make("GunBarrel", Heli.GunPod.position, Heli.GunPod).transform;
        Heli.Pivot = Make("Pivot", B.position, B).transform;
        Heli.ExhaustParticles = Particles("Exhaust", B.position + V(0f, 1f, -3f), B);
        Heli.SmokeParticles = Particles("Smoke", B.position, B, false);
        Heli.FireParticles = Particles("Fire", B.position, B, false);
        // The gun, then the two rocket pods (sound and flash each), facing the nose.
        string[] Guns = { "Gun", "RocketLeft", "RocketRight" };
        Heli.WeaponPivot = new Transform[3];
        for(int i = 0; i < 3; i++)
        {
            Heli.WeaponPivot[i] = Particles(Guns[i], B.position + V(i == 0 ? 0f : i == 1 ? -1.2f : 1.2f, -1f, 4.5f), B).transform;
            Heli.WeaponPivot[i].gameObject.AddComponent<AudioSource>().clip = Sound;
        }
        Events.BossObject = Boss;

        // The ground, the upper floor (waves 56-135) and the roof.
        Box("Ground", V(0f, -0.5f, 0f), V(700f, 1f, 700f));
        Box("UpperFloor", V(0f, 21.5f, 112f), V(40f, 1f, 348f));
        Box("Roof", V(0f, 43.5f, 266f), V(40f, 1f, 50f));

        // The waves: the camera out of cover at the walk's end looking ahead, in cover a unit lower.
        LevelEventData Level = new LevelEventData();
        Vector3[] Stops = new Vector3[Waves + 1];
        for(int i = 0; i <= Waves; i++)
            Stops[i] = Spot(i);
        Level.PlayerMovementBezier = Line("PlayerPath", null, Stops);
        List<LevelWaveData> W = Level.PlayerCameraData;
        for(int i = 0; i < Waves; i++)
        {
            Transform Out = Make("Wave" + i, Spot(i + 1)).transform;
            W.Add(new LevelWaveData { OutCover = Out, InCover = Make("Wave" + i + "Cover", Spot(i + 1) + Vector3.down, Out).transform });
        }
        foreach(int i in Checkpoints)
            W[i].IsCheckpoint = true;
        // Cutscenes: the intro (section 0), the boss's arrival (3) and the way on after it (4).
        foreach(int i in new[] { 0, 82, 86 })
            W[i].PointType = Point.Cutscene;
        W[Waves - 1].PointType = Point.EndPoint;
        // The path prompts: the wave, then where paths A, B and C lead.
        int[] Prompts = { 2, 3, 8, 0, 18, 19, 25, 0, 32, 33, 40, 49, 69, 75, 70, 0, 94, 95, 100, 0, 123, 124, 128, 0 };
        for(int i = 0; i < Prompts.Length; i += 4)
        {
            W[Prompts[i]].PointType = Point.PlayerPathSelection;
            W[Prompts[i]].PathJumpA = Prompts[i + 1];
            W[Prompts[i]].PathJumpB = Prompts[i + 2];
            W[Prompts[i]].PathJumpC = Prompts[i + 3];
        }
        // The last wave of a side path jumps on to where the paths meet again.
        int[] Jumps = { 7, 12, 10, 16, 24, 28, 39, 59, 48, 59, 74, 75, 99, 104, 127, 132 };
        for(int i = 0; i < Jumps.Length; i += 2)
        {
            W[Jumps[i]].PointType = Point.AutoJumpToNextPath;
            W[Jumps[i]].PathJumpValue = Jumps[i + 1];
        }
        W[1].PointType = Point.PlayerTalkStart;
        W[1].PlayerTalkString = "This must be the warehouse they took Britney to.. Time to get her back!";
        W[5].PointType = W[9].PointType = W[29].PointType = Point.PlayerTalk;
        W[5].PlayerTalkString = "I can hear voices up ahead, better stay sharp.";
        W[9].PlayerTalkString = "The yard is clear, on to the offices.";
        W[29].PlayerTalkString = "Up the stairs, she has to be close.";
        W[8].PointType = Point.PlayerWait;
        W[8].PlayerWaitTime = 2f;

        // The soldiers: a wave's first comes in from the left, its second from the right once its
        // delay is out; each hides beside where it stands. Tougher by section; the last fight's
        // leader is a boss.
        Transform Paths = Make("EnemyPaths", Vector3.zero).transform;
        string Fights = "1 1 3 3 4 12 12 15 15 16 19 19 21 21 25 25 28 28 30 30 33 33 36 36 41 41 44 44 59 59 62 62 65 65 " +
            "70 70 72 76 76 79 79 88 88 91 91 95 95 100 100 105 105 110 110 115 115 118 118 122 122 125 125 129 129 138 138 142 142";
        int LastWave = -1, Index = 0;
        foreach(string Word in Fights.Split(' '))
        {
            int Wave = int.Parse(Word);
            Index = Wave == LastWave ? Index + 1 : 0;
            LastWave = Wave;
            float Side = Index == 0 ? -1f : 1f;
            int Tier = 1 + System.Array.FindAll(Checkpoints, C => C < Wave).Length / 2;
            Vector3 Stand = Spot(Wave + 1) + V(3f * Side, -1.6f, 10f);
            string Name = "Soldier" + Wave + (Index == 0 ? "a" : "b");
            Level.EnemySpawnData.Add(new LevelEnemySpawnData
            {
                WaveID = Wave, Bezier = Line(Name, Paths, Stand + V(6f * Side, 0f, 3f), Stand),
                HidePos = Make(Name + "Hide", Stand + V(2f * Side, 0f, 1f), Paths).transform,
                IsBoss = Wave == 142 && Index == 0, EnemyTier = Tier, EnemyHealth = 2 + Tier, TotalAmmoPerClip = 6, ReloadSpeed = 0.5f, FireSpeed = 0.5f,
                WeaponSwitchSpeed = 1f, StartDelay = 2f * Index, WaitForSpawn = Index == 1, HideTime = 3f, ShowTime = 4f,
                SpeedMultiplier = 2f
            });
            // Outside at wave 12 a truck crosses the yard.
            if(Wave == 12 && Index == 1)
                Level.EnemySpawnData.Add(new LevelEnemySpawnData
                {
                    WaveID = 12, IsVehicle = true, SpeedMultiplier = 4f,
                    Bezier = Line("Vehicle12", Paths, Spot(13) + V(-30f, -1.6f, 16f), Spot(13) + V(30f, -1.6f, 16f))
                });
        }

        // Scene objects the events switch on; 37 is the boss helicopter's wreck.
        for(int i = 0; i < 37; i++)
            Level.MapZoneObjectList.Add(Make("MapZone" + i, Vector3.zero));
        Level.MapZoneObjectList.Add(Make("HelicopterWreck", V(140f, 0f, -125f), null, false));
        Levels.LevelData.Add(Level);
        Levels.AlwaysHiddenLowQualityObjects.Add(Make("Clutter", Spot(3)));
        Events.DummyHelicopter = Make("DummyHelicopter", Vector3.zero);

        // In the warehouse, by wave 1's fight: barrels behind the soldiers, the pickups, a pipe
        // overhead and loose crates; the door (on at wave 2) closes the warehouse off.
        List<Rigidbody> Loose = Events.SceneRigidbodies;
        Body(Box("ExplosiveBarrel", V(-0.8f, 0.5f, -271f), V(0.8f, 1f, 0.8f), "Barrel"), 20f, Loose).gameObject.AddComponent<BarrelHandler>();
        Body(Box("OilBarrel", V(0.8f, 0.5f, -271f), V(0.8f, 1f, 0.8f), "Barrel"), 20f, Loose).gameObject.AddComponent<BarrelHandler>().BarrelType = BarrelHandler.Type.Oil;
        Body(Box("MedKit", V(-1.2f, 0.15f, -277f), V(0.5f, 0.3f, 0.4f), "MedKit"), 1f, Loose);
        Body(Box("ExtraTime", V(1.2f, 0.15f, -277f), V(0.4f, 0.3f, 0.4f), "ExtraTime"), 1f, Loose);
        for(int i = 1; i <= 2; i++)
            Body(Box("Crate" + i, V(i == 1 ? 4.5f : -4.5f, 0.5f, -276f), Vector3.one, "Untagged"), 20f, Loose);
        Box("Pipe", V(0f, 3.2f, -276f), V(8f, 0.3f, 0.3f), "Pipe");
        Events.WarehouseDoor = Box("WarehouseDoor", V(0f, 2.5f, -266f), V(10f, 5f, 0.3f)).AddComponent<WarehouseDoorHandler>();
        JitterLamp Lamp = Add<JitterLamp>("Lamp", V(0f, 4f, -284f));
        Lamp.SelfLight = Lamp.gameObject.AddComponent<Light>();
        Add<ConstantSpin>("CeilingFan", V(0f, 4.5f, -286f)).RotationSpeed = V(0f, 180f, 0f);
        Add<CopyMainCamera>("Billboard", V(6f, 3f, -262f)).TargetCamera = Cameras.MainCamera;
        CopyTransform Fog = Add<CopyTransform>("GroundFog", V(0f, 0.1f, -290f));
        Fog.TargetTransform = MainCamera;
        Fog.CopyX = Fog.CopyZ = true;
        Add<HideAtRuntime>("PathGenerator", Vector3.zero);

        // The roof door on the stairs path (waves 46-47).
        RoofDoorHandler Roof = Add<RoofDoorHandler>("RoofDoorHandler", Spot(47) + V(0f, -1.6f, 3f));
        Roof.Door = Make("RoofDoor", Roof.transform.position + V(0f, 1.2f, 0f), Roof.transform);
        Roof.Door.transform.localEulerAngles = V(-90f, 0f, 0f);

        // The elevator where waves 53-55 ride up: doors, roof hatch and three lights, lit or not.
        ElevatorHandler Lift = Add<ElevatorHandler>("ElevatorHandler", V(0f, 0f, Spot(54).z));
        Transform L = Lift.transform;
        // The doors slide along their local y, turned to run sideways.
        Transform Doors = Make("ElevatorDoors", L.position + V(0f, 1.25f, -2f), L).transform;
        Doors.localEulerAngles = V(0f, 0f, 90f);
        Lift.LeftElevatorDoor = Make("LeftElevatorDoor", Doors.position + V(-0.6f, 0f, 0f), Doors);
        Lift.RightElevatorDoor = Make("RightElevatorDoor", Doors.position + V(0.6f, 0f, 0f), Doors);
        Lift.Hatch = Make("Hatch", L.position + V(0f, 3f, 0f), L);
        GameObject[] Lights = new GameObject[6];
        string[] LightNames = { "WarningLight", "UpLight", "DownLight" };
        for(int i = 0; i < 6; i++)
            Lights[i] = Make(LightNames[i / 2] + (i % 2 == 0 ? "Unlit" : "Lit"), L.position + V(0.3f * (i / 2) - 0.3f, 2.8f, -1.9f), L, i % 2 == 0);
        Lift.WarningLightUnlit = Lights[0];
        Lift.WarningLightLit = Lights[1];
        Lift.UpLightUnlit = Lights[2];
        Lift.UpLightLit = Lights[3];
        Lift.DownLightUnlit = Lights[4];
        Lift.DownLightLit = Lights[5];

        // The cutscenes' cast: Britney, the thug, the van, the truck and the jeep.
        Transform Cast = UnityPlayer.FindAny("CutsceneContainer").transform;
        Cutscenes.WifeAnimator = Add<Animator>("Britney", V(10f, 0f, -300f), Cast);
        Cutscenes.Thug1Animator = Add<Animator>("Thug", V(14f, 0f, -298f), Cast);
        Body(Cutscenes.Thug1Animator.gameObject, 80f);
        Cutscenes.Van = Body(Make("Van", V(40f, 0f, -300f), Cast), 2000f).gameObject;
        Cutscenes.Truck = Body(Make("Truck", V(-60f, 0f, -330f), Cast), 4000f).gameObject;
        Cutscenes.Jeep = Body(Make("Jeep", V(145f, 0f, -175f), Cast), 1500f).gameObject;
        Cutscenes.VanBeziers.Add(Line("VanArrives", Cast, V(40f, 0f, -300f), V(14f, 0f, -300f)));
        Cutscenes.VanBeziers.Add(Line("VanLeaves", Cast, V(14f, 0f, -300f), V(60f, 0f, -360f)));
        Cutscenes.TruckBeziers.Add(Line("TruckArrives", Cast, V(-60f, 0f, -330f), V(-30f, 0f, -320f), V(-10f, 0f, -305f), V(-3f, 0f, -296f)));
        Cutscenes.TruckBeziers.Add(Line("TruckLeaves", Cast, V(150f, 0f, -110f), V(180f, 0f, -60f)));
        for(int i = 0; i < 2; i++)
        {
            Cutscenes.Thug1SpawnTransform.Add(Make("ThugSpawn" + i, V(14f, 0f, -298f), Cast).transform);
            Cutscenes.Thug1TargetTransform.Add(Make("ThugTarget" + i, V(10.5f, 0f, -300f), Cast).transform);
        }

        // The flights by CutsceneId: 0 the intro's three stages, 1 the boss arriving and 2 its crash
        // (both look at the boss once it is made; the crash has no path and follows the wreck), 3 the
        // way on after the boss, 4 the ending by the wreck.
        Stage(Cameras, 0, 1f / 20f, Cutscenes.WifeAnimator.transform, V(-4f, 3f, -312f), V(4f, 2.5f, -306f));
        Stage(Cameras, 0, 1f / 10f, Cutscenes.Van.transform, V(20f, 6f, -318f), V(34f, 8f, -334f));
        Stage(Cameras, 0, 1f / 18f, Cutscenes.Truck.transform, V(-24f, 5f, -300f), V(-10f, 3f, -292f));
        Stage(Cameras, 1, 1f / 28f, Make("BossLook", V(0f, 38f, 110f)).transform, V(12f, 30f, 30f), V(-12f, 30f, 60f));
        Stage(Cameras, 2, 1f / 8f, Make("CrashLook", V(65.7f, 40f, 8.2f)).transform);
        Stage(Cameras, 3, 1f / 6f, Make("CorridorLook", V(0f, 23f, 80f)).transform, V(0f, 26f, 40f), V(0f, 24f, 60f));
        Stage(Cameras, 4, 1f / 8f, Cutscenes.Jeep.transform, V(120f, 8f, -150f), V(128f, 6f, -162f));
        Stage(Cameras, 4, 1f / 32f, Cutscenes.WifeAnimator.transform, V(152f, 3f, -116f), V(147f, 2.5f, -121f));
    }
}

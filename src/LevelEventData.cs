using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: the player's path, the waves along it and the enemies of every wave.
/// </summary>
[Serializable]
public class LevelEventData
{
    /// <summary>
    /// The player's path; wave i walks segment i.
    /// </summary>
    public BezierCurve PlayerMovementBezier;

    /// <summary>
    /// One entry per wave, in wave order.
    /// </summary>
    public List<LevelWaveData> PlayerCameraData = new List<LevelWaveData>();

    /// <summary>
    /// Every soldier and vehicle of the level, in wave order.
    /// </summary>
    public List<LevelEnemySpawnData> EnemySpawnData = new List<LevelEnemySpawnData>();

    /// <summary>
    /// Scene objects the level's events switch on (37: the boss helicopter's wreck).
    /// </summary>
    public List<GameObject> MapZoneObjectList = new List<GameObject>();
}

/// <summary>
/// One wave: where the player stands at the end of its walk and what happens there.
/// </summary>
[Serializable]
public class LevelWaveData
{
    /// <summary>
    /// The camera out of cover (shooting) and in cover.
    /// </summary>
    public Transform OutCover;
    public Transform InCover;

    public LevelManager.PointTypes PointType;

    /// <summary>
    /// Ends a checkpoint section: the slot resumes at the next wave.
    /// </summary>
    public bool IsCheckpoint;

    /// <summary>
    /// What the player says at a PlayerTalk or PlayerTalkStart point.
    /// </summary>
    public string PlayerTalkString;

    /// <summary>
    /// The wave an AutoJumpToNextPath point goes on to.
    /// </summary>
    public int PathJumpValue;

    /// <summary>
    /// The waves the three paths of a PlayerPathSelection point go on to.
    /// </summary>
    public int PathJumpA;
    public int PathJumpB;
    public int PathJumpC;

    /// <summary>
    /// Seconds a PlayerWait point waits before the next wave.
    /// </summary>
    public float PlayerWaitTime;
}

/// <summary>
/// One soldier or vehicle: its wave, its path in (from segment 0's start to its end) and how it
/// fights; SoldierManager adds difficulty by the slot's completions.
/// </summary>
[Serializable]
public class LevelEnemySpawnData
{
    public int WaveID;
    public BezierCurve Bezier;

    /// <summary>
    /// Where the soldier hides; none: it stays in the open.
    /// </summary>
    public Transform HidePos;

    /// <summary>
    /// Built by SoldierManager.CreateVehicle (only SpeedMultiplier and Bezier are read).
    /// </summary>
    public bool IsVehicle;

    /// <summary>
    /// 1 based: the parts come from SoldierManager.PartList.Tier[EnemyTier - 1].
    /// </summary>
    public int EnemyTier = 1;
    public int EnemyHealth;
    public bool IsBoss;
    public int TotalAmmoPerClip;
    public int TotalGrenades;
    public float ReloadSpeed;
    public float FireSpeed;
    public float WeaponSwitchSpeed;

    /// <summary>
    /// Seconds after its wave starts before it walks in.
    /// </summary>
    public float StartDelay;
    public float HideTime;
    public float ShowTime;

    /// <summary>
    /// Stays unseen until StartDelay runs out, even when it could see the player.
    /// </summary>
    public bool WaitForSpawn;
    public float SpeedMultiplier = 1f;
}

/// <summary>
/// One cutscene: per stage a camera path, what the camera looks at and the path's speed in
/// segments per second.
/// </summary>
[Serializable]
public class CutsceneBezierData
{
    public List<BezierCurve> Bezier = new List<BezierCurve>();
    public List<Transform> LookTowards = new List<Transform>();
    public List<float> CameraSpeed = new List<float>();
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps the settings, global data, six save slots, their thumbnails and the cached store items.
/// Every store is read in Awake from an XML file under Application.persistentDataPath (defaults
/// when a file is missing) and written back by SaveSingle.
/// </summary>
public class SaveDataManager : MonoBehaviour
{
    public enum SaveDataTypes
    {
        SavedData_Settings,
        SavedData_GlobalData,
        SavedData_SlotData,
        SavedData_SlotThumbnailData
    }

    public static SaveDataManager Instance;

    public SaveSettingsStore SettingsData;

    public SaveGlobalStore GlobalData;

    public SaveSlotStore[] SlotData;

    public SaveSlotThumbnailStore[] SlotThumbnailData;

    /// <summary>
    /// Store items from the last item data, so prices still show when item data fails. Written
    /// when the app pauses or quits.
    /// </summary>
    public List<CachedIABInventory> IABInventory;

    void Awake()
    {
        Instance = this;

        SettingsData = Load("Settings", new SaveSettingsStore());
        GlobalData = Load("GlobalData", new SaveGlobalStore());
        SlotData = Load("SlotData", new SaveSlotStore[6]);
        SlotThumbnailData = new SaveSlotThumbnailStore[6];
        IABInventory = Load("IABInventory", new List<CachedIABInventory>());

        for(int i = 0; i < 6; i++)
        {
            SlotData[i] = SlotData[i] ?? new SaveSlotStore();
            SlotThumbnailData[i] = Load("SlotThumbnail" + i, new SaveSlotThumbnailStore());
        }
    }

    public void SaveSingle(SaveDataTypes Type)
    {
        switch(Type)
        {
            case SaveDataTypes.SavedData_Settings:
                Write("Settings", SettingsData);
                break;
            case SaveDataTypes.SavedData_GlobalData:
                Write("GlobalData", GlobalData);
                break;
            case SaveDataTypes.SavedData_SlotData:
                Write("SlotData", SlotData);
                break;
            case SaveDataTypes.SavedData_SlotThumbnailData:
                // Each thumbnail has its own file; only those marked pending are written.
                for(int i = 0; i < 6; i++)
                {
                    if(SlotThumbnailData[i].IsPendingSave)
                    {
                        Write("SlotThumbnail" + i, SlotThumbnailData[i]);
                        SlotThumbnailData[i].IsPendingSave = false;
                    }
                }
                break;
        }
    }

    // A paused mobile app may be closed without notice, so what has no save of its own is written
    // here: pending thumbnails and the cached store items.
    void OnApplicationPause(bool IsPaused)
    {
        if(IsPaused)
            OnApplicationQuit();
    }

    void OnApplicationQuit()
    {
        SaveSingle(SaveDataTypes.SavedData_SlotThumbnailData);
        Write("IABInventory", IABInventory);
    }

    private static T Load<T>(string Name, T Default)
    {
        string FilePath = Path.Combine(Application.persistentDataPath, Name + ".xml");

        if(!File.Exists(FilePath))
            return Default;

        using(FileStream Stream = File.OpenRead(FilePath))
            return (T)new XmlSerializer(typeof(T)).Deserialize(Stream);
    }

    private static void Write<T>(string Name, T Data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);

        using(FileStream Stream = File.Create(Path.Combine(Application.persistentDataPath, Name + ".xml")))
            new XmlSerializer(typeof(T)).Serialize(Stream, Data);
    }
}

public class SaveSettingsStore
{
    public GameManager.QualityModes QualityLevel = GameManager.QualityModes.High;
    public GameManager.ControlMethod ControlMode;
    public bool AimAboveFinger;
    public bool SendOtherNotifications = true;
    public bool SendRechargeNotifications = true;
    public bool NotificationSoundEnabled = true;
    public bool NotificationVibrationEnabled = true;
    public float SoundMusicVolume = 1f;
    public float SoundEffectsVolume = 1f;
}

public class SaveGlobalStore
{
    public bool HasPlayedBefore;
    public bool HasAskedRate;
    public bool WillAskRateAtFinish;
    public bool HasMadeInAppPurchase;
    public int TotalMoney;
    public int TotalMoneyPurchased;
    public int TotalCreditsPurchased;
    public int EquippedWeaponID;
    /// <summary>Owned flag per weapon, indexed as WeaponManager.WeaponData.</summary>
    public bool[] DoesOwnWeapon = new bool[9];
}

public class SaveSlotStore
{
    /// <summary>True until a game starts in this slot.</summary>
    public bool IsEmptySave = true;
    public int TotalCompletions;
    /// <summary>Stored as the checkpoint wave + 1, so a reload resumes at the next wave.</summary>
    public int HighestWaveReached;
    public int LastHealthRemaining;
    /// <summary>The last wave whose cutscene was seen; -1 for none, so wave 0's is not skippable.</summary>
    public int LastCutscene = -1;
    public int RemainingCredits = 3;
    public double LastCreditRewardTimestamp;
    public bool HasBeenNotifiedAboutArmory;
    public bool HasViewedArmory;
    public float DummyHelicopterPositionX;
    public float DummyHelicopterPositionY;
    public float DummyHelicopterPositionZ;
    /// <summary>Best level time per checkpoint section; float.MaxValue until one is set.</summary>
    public float[] BestTime = { float.MaxValue, float.MaxValue, float.MaxValue, float.MaxValue, float.MaxValue, float.MaxValue };
}

public class SaveSlotThumbnailStore
{
    /// <summary>The slot's screenshot as PNG bytes.</summary>
    public byte[] SaveFileScreenshot;

    /// <summary>Set when a new screenshot waits to be written by SaveSingle.</summary>
    [XmlIgnore]
    public bool IsPendingSave;
}

public class CachedIABInventory
{
    public string ProductID;
    public string Description;
    public string FormattedPrice;

    public CachedIABInventory()
    {
    }

    public CachedIABInventory(string ProductID, string Description, string FormattedPrice)
    {
        this.ProductID = ProductID;
        this.Description = Description;
        this.FormattedPrice = FormattedPrice;
    }

    public bool IsProductID(string ID)
    {
        return string.Equals(ProductID, ID, StringComparison.OrdinalIgnoreCase);
    }
}

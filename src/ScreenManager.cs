using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the game's screens, one container each, and walks back through the screens opened
/// before for the device back key and the MenuBack button.
/// </summary>
public class ScreenManager : MonoBehaviour
{
    public static ScreenManager Instance;

    /// <summary>
    /// Indexes Containers, so the scene's list must keep this order.
    /// </summary>
    public enum ScreenType
    {
        Menu,
        NewContinue,
        SelectSaveFile,
        ModeSelection,
        Options,
        Credits,
        Loading,
        Armory,
        Ingame,
        Cutscene,
        Fail,
        Backscreen,
        GameComplete
    }

    /// <summary>
    /// The root object of each screen, indexed by (int)ScreenType. In a level the Options screen
    /// is the pause screen: the back key opens it and its Resume button ends the pause.
    /// </summary>
    public List<GameObject> Containers = new List<GameObject>();

    public ScreenType CurrentScreen { get; private set; }

    /// <summary>
    /// Screens to go back to, the last one first. The menu and the level's own screens start a new
    /// trail.
    /// </summary>
    private List<ScreenType> ScreensBefore = new List<ScreenType>();

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // Escape is the Android back key.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            DoBackAction();
        }
    }

    public void SetScreen(ScreenType Type, bool HideOthers = true)
    {
        if(Type == ScreenType.Menu || Type == ScreenType.Ingame || Type == ScreenType.Cutscene || Type == ScreenType.Fail || Type == ScreenType.GameComplete)
        {
            ScreensBefore.Clear();
        }
        else if(Type != CurrentScreen)
        {
            ScreensBefore.Add(CurrentScreen);
        }
        // Opening the armory marks it seen for the slot being played (the death sequence asks).
        if(Type == ScreenType.Armory)
        {
            SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].HasViewedArmory = true;
        }
        ShowScreen(Type, HideOthers);
    }

    private void ShowScreen(ScreenType Type, bool HideOthers)
    {
        CurrentScreen = Type;
        for(int i = 0; i < Containers.Count; i++)
        {
            if(i == (int)Type)
            {
                Containers[i].SetActive(true);
            }
            else if(HideOthers)
            {
                Containers[i].SetActive(false);
            }
        }
        GoogleAnalytics.Instance.LogScreen(Type.ToString());
    }

    /// <summary>
    /// Hides the screen. If it is the current one, the screen before becomes current again, and is
    /// shown alone when ShowScreenBefore is set (a screen opened over another is still visible).
    /// </summary>
    public void HideScreen(ScreenType Type, bool ShowScreenBefore)
    {
        Containers[(int)Type].SetActive(false);
        if(Type == CurrentScreen && ScreensBefore.Count > 0)
        {
            ScreenType Before = ScreensBefore[ScreensBefore.Count - 1];
            ScreensBefore.RemoveAt(ScreensBefore.Count - 1);
            if(ShowScreenBefore)
            {
                ShowScreen(Before, true);
            }
            else
            {
                CurrentScreen = Before;
            }
        }
    }

    public bool IsScreenActive(ScreenType Type)
    {
        return Containers[(int)Type].activeSelf;
    }

    /// <summary>
    /// Back to the screen before; from the menu, the Backscreen; in a level, the pause.
    /// </summary>
    public void DoBackAction()
    {
        if(ScreensBefore.Count > 0)
        {
            // Going back into the level ends the pause that going back out of it began.
            if(ScreensBefore[ScreensBefore.Count - 1] == ScreenType.Ingame)
            {
                GameManager.Instance.SetPauseState(false);
            }
            HideScreen(CurrentScreen, true);
        }
        else if(CurrentScreen == ScreenType.Menu)
        {
            SetScreen(ScreenType.Backscreen, true);
        }
        // In a level the pause opens only while no message and no checkpoint screen holds the level.
        else if(CurrentScreen == ScreenType.Ingame && !MessagePopupManager.Instance.Container.activeSelf && !CheckpointScreenManager.Instance.Container.activeSelf)
        {
            GameManager.Instance.SetPauseState(true, false);
            SetScreen(ScreenType.Options, true);
        }
    }
}

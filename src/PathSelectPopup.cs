using UnityEngine;

/// <summary>
/// The prompt of a path selection wave: two or three paths, each a button with a text and an
/// icon. The game stays paused while it is open.
/// </summary>
public class PathSelectPopup : MonoBehaviour
{
    public static PathSelectPopup Instance;

    /// The prompt's root object, shown while it is open.
    public GameObject Container;
    /// The question.
    public UILabel TitleLabel;
    /// Path A's text (on the SelectPathA button).
    public UILabel PathALabel;
    /// Path B's text (on the SelectPathB button).
    public UILabel PathBLabel;
    /// Path C's text (on the SelectPathC button).
    public UILabel PathCLabel;
    /// Path A's icon.
    public UISprite PathAIcon;
    /// Path B's icon.
    public UISprite PathBIcon;
    /// Path C's icon.
    public UISprite PathCIcon;
    /// The SelectPathC button, hidden when there are two paths.
    public GameObject PathCButton;

    /// The wave of the last path chosen, -1 for none (for the death analytics).
    public int LastPathSelectWaveID { get; private set; }
    /// The last path chosen: "A", "B", "C", or empty for none.
    public string LastPathSelectPath { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void ShowPathPrompt(string Title, string PathA, string PathB, string IconA, string IconB)
    {
        ShowPathPrompt(Title, PathA, PathB, null, IconA, IconB, null);
    }

    public void ShowPathPrompt(string Title, string PathA, string PathB, string PathC, string IconA, string IconB, string IconC)
    {
        TitleLabel.text = Title;
        PathALabel.text = PathA;
        PathBLabel.text = PathB;
        PathCLabel.text = PathC;
        PathAIcon.spriteName = IconA;
        PathBIcon.spriteName = IconB;
        PathCIcon.spriteName = IconC;
        PathCButton.SetActive(PathC != null);

        GameManager.Instance.SetPauseState(true, false);
        Container.SetActive(true);
    }

    public void OnPathAClicked()
    {
        OnPathClicked("A");
        LevelEventManager.Instance.OnPathASelected();
    }

    public void OnPathBClicked()
    {
        OnPathClicked("B");
        LevelEventManager.Instance.OnPathBSelected();
    }

    public void OnPathCClicked()
    {
        OnPathClicked("C");
        LevelEventManager.Instance.OnPathCSelected();
    }

    /// <summary>
    /// Records the choice, closes the prompt and ends its pause.
    /// </summary>
    private void OnPathClicked(string Path)
    {
        LastPathSelectWaveID = LevelEventManager.Instance.CurrentWave;
        LastPathSelectPath = Path;

        Container.SetActive(false);
        GameManager.Instance.SetPauseState(false);
    }

    public void ResetPathSelectionLast()
    {
        LastPathSelectWaveID = -1;
        LastPathSelectPath = string.Empty;
    }
}

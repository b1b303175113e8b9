/*
 * Fills one save-slot button from the save data for SlotID each time it is enabled or UpdateSlot
 * is called. An empty slot shows greyed "Empty" styling; a filled one shows its screenshot or a
 * placeholder, its progress and credits, and a difficulty bonus once it has completions. The
 * diskette or trash action icon appears only in new game mode.
 */
#pragma warning disable 0649
using UnityEngine;

public class SavedSlotHandler : MonoBehaviour
{
    public int SlotID;
    public UISprite ActionIcon;
    public UITexture Thumbnail;
    public UISprite Background;
    public UILabel FileName;
    public UILabel DifficultyBonus;
    /// <summary>
    /// Texture decoded for this slot, kept so it can be destroyed before the next one is loaded.
    /// </summary>
    private Texture2D Screenshot;

    void OnEnable()
    {
        UpdateSlot();
    }

    public void UpdateSlot()
    {
        bool IsNewGame = GameManager.Instance.IsInNewGameMode;

        // Get save data for given slot
        SaveSlotStore SlotStore = SaveDataManager.Instance.SlotData[SlotID];
        SaveSlotThumbnailStore ThumbnailStore = SaveDataManager.Instance.SlotThumbnailData[SlotID];

        // Does this slot contain a save?
        bool IsEmpty = SlotStore.IsEmptySave;

        // Get remaining credits
        int RemainingCredits = GameManager.Instance.GetRemainingCredits(SlotID, true);

        // Show action icon only in new game mode
        ActionIcon.cachedGameObject.SetActive(IsNewGame);

        // Set button icon
        ActionIcon.spriteName = IsEmpty ? "Diskette" : "Trash";
        // Dark grey for the save icon on an empty slot, light grey for the trash icon on a filled
        // one.
        ActionIcon.color = IsEmpty ? new Color(66.0f/255.0f, 66.0f/255.0f, 66.0f/255.0f) : new Color(203.0f/255.0f, 203.0f/255.0f, 203.0f/255.0f);

        if(IsEmpty)
        {
            Background.color = Color.white;
            FileName.color = new Color(86.0f / 255.0f, 86.0f / 255.0f, 86.0f / 255.0f);

            Thumbnail.mainTexture = GameManager.Instance.WhiteSquare;
            Thumbnail.color = new Color(54.0f / 255.0f, 54.0f / 255.0f, 54.0f / 255.0f);

            FileName.text = "Empty";
            DifficultyBonus.cachedGameObject.SetActive(false);
        }
        else
        {
            Background.color = new Color(86.0f / 255.0f, 86.0f / 255.0f, 86.0f / 255.0f);
            FileName.color = Color.white;

            // Have screenshot? if not set placeholder
            if(ThumbnailStore.SaveFileScreenshot == null || ThumbnailStore.SaveFileScreenshot.Length <= 0)
            {
                Thumbnail.mainTexture = GameManager.Instance.PlaceholderSaveThumbnail;
                Thumbnail.color = Color.white;
            }
            else
            {
                // LoadImage resizes the texture to the decoded image, so the 0x0 start size is
                // replaced. The screenshot shown before is freed first.
                Destroy(Screenshot);
                Screenshot = new Texture2D(0,0);
                Screenshot.LoadImage(ThumbnailStore.SaveFileScreenshot);
                Thumbnail.mainTexture = Screenshot;
                Thumbnail.color = Color.white;
            }
            
            // Progress is the highest wave reached over the current level's camera-data count, so
            // wave 3 of 12 shows 25%; "Credit" is singular only for exactly 1.
            FileName.text = "Progress: " + Mathf.RoundToInt(((float)SlotStore.HighestWaveReached / (float)LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData.Count) * 100.0f).ToString() + "%" + "\n" +
                RemainingCredits + " " + (RemainingCredits == 1 ? "Credit" : "Credits");

            if(SlotStore.TotalCompletions <= 0)
            {
                DifficultyBonus.cachedGameObject.SetActive(false);
            }
            else
            {
                DifficultyBonus.cachedGameObject.SetActive(true);
                // Each completion adds 100%, so 2 completions show "Difficulty Bonus +200%".
                DifficultyBonus.text = "Difficulty Bonus +" + SlotStore.TotalCompletions * 100 + "%";
            }
        }
    }
}

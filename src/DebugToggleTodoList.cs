/*
 * Each click toggles this label between a full task list and a collapsed two-line prompt.
 */
using UnityEngine;

public class DebugToggleTodoList : MonoBehaviour
{
    public UILabel SelfLabel;
    /// <summary>
    /// Starts false, so the first click expands the list.
    /// </summary>
    bool IsShowingTodo;

    void OnClick()
    {
        IsShowingTodo = !IsShowingTodo;
        if (IsShowingTodo)
        {
            // Bracketed hex codes set the text colour in the label's markup and [-] ends it, so
            // the heading shows red and the hide hint yellow.
            SelfLabel.text = "[FF0000]Unfinished WIP - todo:[-]\n" +
                "- AI firing, movement, covering\n" +
                "- Menus, levels, saving\n" +
                "- Hit feedback, bullet particles, bullet holes, sounds, tracers\n" +
                "- Fix AI hitboxes\n" +
                "- Add bosses with more than 1 hp\n" +
                "- Boss AI, health bar system etc\n" +
                "- Improve player movement (change speeds, add view bobbing, sounds)\n\n" +
                "[FFFF00]TAP RED TEXT TO HIDE[-]";
        }
        else
        {
            SelfLabel.text = "[FF0000]Unfinished WIP - todo:[-]\n[FFFF00]TAP TO SHOW[-]";
        }
    }
}

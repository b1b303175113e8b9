/*
 * On click, opens the on-screen keyboard seeded with the label's text, and copies the typed text
 * back into the label once the keyboard reports done.
 */
using UnityEngine;

public class TextboxInputHandler : MonoBehaviour
{
	public UILabel TextboxLabel;

	private TouchScreenKeyboard Keyboard;
	private bool AcceptingInput;

	void OnClick()
	{
		AcceptingInput = true;
		Keyboard = TouchScreenKeyboard.Open(TextboxLabel.text, TouchScreenKeyboardType.ASCIICapable, false, false, false, false, "");
	}

	void Update()
	{
		// Keyboard is never cleared, so the copy repeats every frame after completion.
		if (Keyboard != null && Keyboard.done)
		{
			TextboxLabel.text = Keyboard.text;
		}
	}
}

/*
 * Starts a widget or panel fully transparent, rewinds its tween whenever it is disabled, and
 * replays it on enable.
 */
using UnityEngine;

public class TweenReset : MonoBehaviour
{
	private UITweener SelfTween;
	private UIWidget SelfWidget;
	private UIPanel SelfPanel;

	void Awake()
	{
		SelfTween = GetComponent<UITweener>();
		SelfWidget = GetComponent<UIWidget>();
		SelfPanel = GetComponent<UIPanel>();

		// assume default off state immediately
		if (SelfWidget != null)
		{
			SelfWidget.alpha = 0;
		}
		else if (SelfPanel != null)
		{
			SelfPanel.alpha = 0;
		}
	}

	void OnDisable()
	{
		// Rewinding here makes the next OnEnable play the tween from its start.
		SelfTween.ResetToBeginning();
	}

	void OnEnable()
	{
		if (LevelManager.Instance.IsInLevel)
		{
			SelfTween.PlayForward();
		}
		else if(SelfWidget != null)
		{
			SelfWidget.alpha = 1;
		}
		else if (SelfPanel != null)
		{
			SelfTween.PlayForward();
		}
	}
}

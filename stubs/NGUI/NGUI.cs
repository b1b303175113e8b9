// Stand-in for the NGUI UI framework: widgets, panels, tweens and the UI camera keep their state and draw nothing; buttons run their onClick.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// Base of widgets and panels: alpha and the cached transform and object.
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;

    public override float alpha { get { return color.a; } set { color.a = value; } }

    /// The stand-in has no draw calls to rebuild.
    public void ParentHasChanged() { }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;

    /// The stand-in has no layout, so this is the first [url=...] link in the text (null if none).
    public string GetUrlAtPosition(Vector3 WorldPos)
    {
        Match Url = Regex.Match(text ?? string.Empty, @"\[url=([^\]]*)\]");
        return Url.Success ? Url.Groups[1].Value : null;
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIPanel : UIRect
{
    float Alpha = 1f;
    public Vector2 clipOffset;
    /// Clip region: centre x, y and size z, w.
    public Vector4 baseClipRegion;

    public override float alpha { get { return Alpha; } set { Alpha = Mathf.Clamp01(value); } }

    /// Anchors need layout, which the stand-in does not have.
    public void ResetAnchors() { }
    public void ResetAndUpdateAnchors() { }
}

public class UIRoot : MonoBehaviour
{
    /// Height of the UI in virtual pixels.
    public int activeHeight = 720;

    static readonly Regex Markup = new Regex(@"\[(?:[0-9A-Fa-f]{6}|-|/?[bisuc]|/?su[bp]|/?url(?:=[^\]]*)?)\]");

    /// What the UI shows: one line per visible label (its text, markup removed) and sprite (its
    /// sprite name) under active objects, in hierarchy order. Alpha multiplies down the hierarchy, a
    /// widget at alpha 0 or disabled is not shown.
    public static string Describe()
    {
        StringBuilder Text = new StringBuilder();
        foreach(GameObject Go in UnityPlayer.Objects.ToArray())
            if(Go.transform.parent == null)
                Describe(Go.transform, 1f, Go.GetComponent<UIRoot>() != null, Text);
        return Text.ToString();
    }

    static void Describe(Transform T, float Alpha, bool IsUnderRoot, StringBuilder Text)
    {
        if(!T.gameObject.activeSelf)
            return;
        IsUnderRoot |= T.GetComponent<UIRoot>() != null;
        UIRect Rect = T.GetComponent<UIRect>();
        if(Rect != null && Rect.enabled)
            Alpha *= Rect.alpha;
        if(IsUnderRoot && Alpha > 0f && Rect != null && Rect.enabled)
        {
            UILabel Label = Rect as UILabel;
            UISprite Sprite = Rect as UISprite;
            if(Label != null && !string.IsNullOrEmpty(Label.text))
                Text.Append(T.name).Append(": ").AppendLine(Markup.Replace(Label.text, string.Empty).Replace("\n", " / "));
            else if(Sprite != null)
                Text.Append(T.name).Append(" [").Append(Sprite.spriteName).AppendLine("]");
        }
        for(int i = 0; i < T.childCount; i++)
            Describe(T.GetChild(i), Alpha, IsUnderRoot, Text);
    }
}

public static class NGUITools
{
    public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }
}

/// Runs tweenFactor between 0 and 1 over duration seconds (unscaled time, so UI tweens run while
/// the game is paused), forward or in reverse, and stops at the end.
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor;
    bool IsForward = true;

    public void PlayForward() { IsForward = true; enabled = true; }
    public void PlayReverse() { IsForward = false; enabled = true; }

    /// Puts the factor at the start of the current direction and applies it.
    public void ResetToBeginning()
    {
        tweenFactor = IsForward ? 0f : 1f;
        OnUpdate(tweenFactor);
    }

    protected void Update()
    {
        float Step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        tweenFactor = Mathf.Clamp01(tweenFactor + (IsForward ? Step : -Step));
        OnUpdate(tweenFactor);
        if(tweenFactor == (IsForward ? 1f : 0f))
            enabled = false;
    }

    protected abstract void OnUpdate(float Factor);
}

/// Sets the alpha of the widget or panel on its object from `from` to `to`.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float Factor)
    {
        UIRect Rect = GetComponent<UIRect>();
        if(Rect != null)
            Rect.alpha = Mathf.Lerp(from, to, Factor);
    }
}

/// A button: a click runs its onClick delegates.
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        foreach(EventDelegate Delegate in onClick)
            Delegate.Execute();
    }
}

/// A method of a script, called by name (as the editor's drop-downs wire it).
public class EventDelegate
{
    readonly MonoBehaviour Target;
    readonly string MethodName;

    public EventDelegate(MonoBehaviour Target, string MethodName)
    {
        this.Target = Target;
        this.MethodName = MethodName;
    }

    public void Execute() { Target.Call(MethodName); }
}

/// The UI camera: put it on the UI's Camera object. The static entries are how the host delivers a
/// touch to an object.
public class UICamera : MonoBehaviour
{
    public static Action<GameObject> onClick;
    public static Camera currentCamera;
    public static Vector2 lastEventPosition;
    public static Vector3 lastWorldPosition;

    void Awake()
    {
        currentCamera = GetComponent<Camera>();
    }

    /// Sends OnPress(IsDown) to the target (a press or a release).
    public static void Press(GameObject Target, bool IsDown, Vector2? ScreenPos = null)
    {
        if(Aim(Target, ScreenPos))
            Target.SendMessage("OnPress", IsDown, SendMessageOptions.DontRequireReceiver);
    }

    /// Sends OnClick to the target and raises onClick.
    public static void Click(GameObject Target, Vector2? ScreenPos = null)
    {
        if(!Aim(Target, ScreenPos))
            return;
        Target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        if(onClick == null)
            return;
        // Listeners on objects destroyed since (an earlier scene) no longer hear.
        foreach(Action<GameObject> Listener in onClick.GetInvocationList())
            if(!(Listener.Target is UnityEngine.Object Owner) || Owner != null)
                Listener(Target);
    }

    /// Sends OnDrag(Delta), Delta in screen pixels.
    public static void Drag(GameObject Target, Vector2 Delta, Vector2? ScreenPos = null)
    {
        if(Aim(Target, ScreenPos))
            Target.SendMessage("OnDrag", Delta, SendMessageOptions.DontRequireReceiver);
    }

    /// Sets the event positions; an object that is not active can't be touched.
    static bool Aim(GameObject Target, Vector2? ScreenPos)
    {
        if(Target == null || !Target.activeInHierarchy)
            return false;
        lastWorldPosition = Target.transform.position;
        if(ScreenPos.HasValue)
            lastEventPosition = ScreenPos.Value;
        else if(currentCamera != null)
            lastEventPosition = currentCamera.WorldToScreenPoint(lastWorldPosition);
        return true;
    }
}

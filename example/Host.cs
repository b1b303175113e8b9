// The Unity player's part: builds and wakes the scene, delivers the player's input as typed commands
// and prints what the screen shows.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public class Host
{
    /// The app has closed (the quit command or the game's own quit).
    public bool HasQuit { get { return Application.HasQuit; } }

    /// Builds the scene, wakes it as a loaded scene and runs its first frame. SaveFolder, when
    /// given, is where the save data goes.
    public static Host Build(string SaveFolder = null)
    {
        UnityPlayer.Reset();
        if(SaveFolder != null)
            Application.persistentDataPath = SaveFolder;
        Scene.Build();
        UnityPlayer.LoadScene();
        UnityPlayer.Frame();
        return new Host();
    }

    /// Runs one command and returns the screen after it (or the command's own answer).
    public string Command(string Line)
    {
        string[] Words = Line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if(Words.Length == 0)
            return string.Empty;
        string Name = Words[0].ToLowerInvariant();
        string Arg = Words.Length > 1 ? Words[1].Trim() : string.Empty;
        float[] N = Array.ConvertAll(Arg.Split(' ', StringSplitOptions.RemoveEmptyEntries), W => float.TryParse(W, NumberStyles.Float, CultureInfo.InvariantCulture, out float V) ? V : 0f);
        float At(int i) => i < N.Length ? N[i] : 0f;
        GameObject Target;
        int Frames = 2;

        switch(Name)
        {
            case "tap":
                Target = GameObject.Find(Arg);
                if(Target == null)
                    return "Nothing named '" + Arg + "' is on screen.";
                UICamera.Press(Target, true);
                UICamera.Press(Target, false);
                UICamera.Click(Target);
                // A button acts after its 0.33 s flash.
                UnityPlayer.Run(0.4f);
                break;
            case "touch":
                Touch(new Vector2(At(0), At(1)));
                break;
            case "shoot":
                // The first active one of that name that is alive and in front of the camera.
                Camera Eye = CameraManager.Instance.MainCamera;
                Target = UnityPlayer.FindAny(Arg, Go => Go.activeInHierarchy && (Go.GetComponent<SoldierHandler>() == null || Go.GetComponent<SoldierHandler>().Data.IsAlive) && Eye.WorldToScreenPoint(Go.transform.position).z > 0f);
                if(Target == null)
                    return "Nothing named '" + Arg + "' is in the scene.";
                Touch(Eye.WorldToScreenPoint(Target.transform.position));
                break;
            case "hold":
            case "release":
                UICamera.Press(Fire(), Name == "hold", N.Length >= 2 ? new Vector2(At(0), At(1)) : (Vector2?)null);
                break;
            case "drag":
                UICamera.Drag(ControlManager.Instance.gameObject, new Vector2(At(0), At(1)));
                break;
            case "wait":
                UnityPlayer.Run(At(0));
                break;
            case "show":
                Frames = 0;
                break;
            case "inspect":
                Target = UnityPlayer.FindAny(Arg);
                return Target == null ? "No object named '" + Arg + "'." : Inspect(Target);
            case "type":
                if(!TouchScreenKeyboard.Type(Arg))
                    return "No keyboard is open.";
                break;
            case "tilt":
                Input.SetAcceleration(new Vector3(At(0), At(1), At(2)));
                break;
            case "stick":
                Input.SetAxis("Horizontal", At(0));
                Input.SetAxis("Vertical", At(1));
                break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                break;
            case "pause":
            case "resume":
                UnityPlayer.SendToAll("OnApplicationPause", Name == "pause");
                break;
            case "quit":
                Application.Quit();
                return "Quit.";
            default:
                return "Commands: tap <button or object>, touch <x> <y>, hold [x y], release, drag <dx> <dy>, shoot <object>, wait <seconds>, show, " +
                    "inspect <object>, type <text>, tilt <x> <y> <z>, stick <x> <y>, back, pause, resume, quit";
        }

        for(int i = 0; i < Frames; i++)
            UnityPlayer.Frame();
        return Show();
    }

    /// What a touch on the screen reaches: the fire button while it is shown, else the screen.
    static GameObject Fire()
    {
        return GameManager.Instance.IngameFireButton.activeInHierarchy ? GameManager.Instance.IngameFireButton : ControlManager.Instance.gameObject;
    }

    /// A tap to shoot: held until the weapon's wind-up has passed, then let go.
    static void Touch(Vector2 Position)
    {
        UICamera.Press(Fire(), true, Position);
        UnityPlayer.Run(WeaponManager.Instance.GetWeaponWaitBeforeFire(WeaponManager.Instance.GetCurrentEquippedWeapon()) + 0.1f);
        UICamera.Press(Fire(), false, Position);
    }

    /// The active screens, the open message's title and the visible labels and sprites.
    public static string Show()
    {
        StringBuilder Text = new StringBuilder("Screens:");
        foreach(ScreenManager.ScreenType Type in Enum.GetValues(typeof(ScreenManager.ScreenType)))
            if(ScreenManager.Instance.IsScreenActive(Type))
                Text.Append(' ').Append(Type);
        MessagePopupManager Popup = MessagePopupManager.Instance;
        if(Popup.Container.activeSelf)
            Text.Append("\nPopup: ").Append(Popup.TitleLabel.text);
        return Text.Append('\n').Append(UIRoot.Describe()).ToString();
    }

    /// Each component of the object with its public fields and properties.
    static string Inspect(GameObject Target)
    {
        StringBuilder Text = new StringBuilder(Target.name + (Target.activeInHierarchy ? string.Empty : " (inactive)") + "\n");
        foreach(Component C in Target.GetComponents<Component>())
        {
            Type T = C.GetType();
            Text.Append(T.Name).Append('\n');
            foreach(FieldInfo F in T.GetFields(BindingFlags.Public | BindingFlags.Instance))
                Text.Append("  ").Append(F.Name).Append(" = ").Append(Value(F.GetValue(C))).Append('\n');
            foreach(PropertyInfo P in T.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if(P.CanRead && P.GetIndexParameters().Length == 0 && !P.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour)))
                    Text.Append("  ").Append(P.Name).Append(" = ").Append(Value(P.GetValue(C))).Append('\n');
        }
        return Text.ToString();
    }

    static string Value(object V)
    {
        if(V is UnityEngine.Object O)
            return O == null ? "null" : O.name;
        if(V is IList List && !(V is string))
        {
            StringBuilder Text = new StringBuilder("[");
            for(int i = 0; i < List.Count; i++)
                Text.Append(i > 0 ? ", " : string.Empty).Append(Value(List[i]));
            return Text.Append(']').ToString();
        }
        return V == null ? "null" : Convert.ToString(V, CultureInfo.InvariantCulture);
    }
}

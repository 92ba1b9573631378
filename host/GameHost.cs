// The start of the game outside Unity: it does the engine's part and no more. It opens the engine
// stand-in, creates the Control MonoBehaviour as Unity would, runs frames and passes a person's input.
using System;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public class GameHost
{
    public Control control;

    public GameHost(string saveDir)
    {
        EngineLoop.Start(Path.GetFullPath(saveDir), FindAssets());
        ResetGameStatics();
        control = new GameObject("Control").AddComponent<Control>();
    }

    // Each run of the game starts in a fresh domain, as Unity starts it: the game's static fields go back to the
    // values their initializers gave them (arrays and empty collections as new copies), so a second GameHost in
    // one process is a second run of the program.
    static List<(FieldInfo field, object value)> initialStatics;

    static void ResetGameStatics()
    {
        if (initialStatics == null)
        {
            initialStatics = new List<(FieldInfo, object)>();
            foreach (Type type in typeof(Control).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly)
                        initialStatics.Add((field, Copy(field.GetValue(null))));
            }
            return;
        }
        foreach ((FieldInfo field, object value) in initialStatics) field.SetValue(null, Copy(value));
    }

    static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        if (value is IEnumerable items && !(value is string) && !items.GetEnumerator().MoveNext()) return Activator.CreateInstance(value.GetType());
        return value;
    }

    // The game's Assets folder (src/Assets), found from the working folder, the program's folder or this file's folder.
    public static string FindAssets([CallerFilePath] string source = "")
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(source) })
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
                    return Path.Combine(dir.FullName, "src", "Assets");
        throw new DirectoryNotFoundException("src/Assets not found");
    }

    // A value of the game's config (Resources/config.txt: key<TAB>value lines).
    public static string ConfigValue(string key)
    {
        return File.ReadLines(Path.Combine(FindAssets(), "Resources", "config.txt")).Select(l => l.TrimEnd('\r').Split('\t')).First(f => f[0] == key)[1];
    }

    // The server stand-ins' data (stubs/Servers).
    public static string ServersFolder
    {
        get { return Path.GetFullPath(Path.Combine(FindAssets(), "..", "..", "stubs", "Servers")); }
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n && !EngineLoop.QuitRequested; i++) EngineLoop.Frame();
    }

    public void Click(float x, float y)
    {
        EngineLoop.MouseMove(x, y);
        EngineLoop.MouseDown(0, x, y);
        Frames(1);
        EngineLoop.MouseUp(0, x, y);
        Frames(1);
    }

    // Presses the mouse at (x1, y1), moves it to (x2, y2) over ten frames and releases it there.
    public void Drag(float x1, float y1, float x2, float y2)
    {
        EngineLoop.MouseMove(x1, y1);
        EngineLoop.MouseDown(0, x1, y1);
        Frames(1);
        for (int i = 1; i <= 10; i++)
        {
            EngineLoop.MouseMove(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
            Frames(1);
        }
        EngineLoop.MouseUp(0, x2, y2);
        Frames(1);
    }

    public void Touch(float x, float y)
    {
        EngineLoop.TouchBegin(0, x, y);
        Frames(1);
        EngineLoop.TouchEnd(0);
        Frames(1);
    }

    // Clicks the centre of the button drawn with this text in the last frame; false if none.
    public bool Press(string text)
    {
        GUIRecord button = GUIRecorder.Records.LastOrDefault(r => r.Kind.EndsWith("Button") && r.Enabled && r.Text == text);
        if (button == null) return false;
        Click(button.Rect.x + button.Rect.width / 2, button.Rect.y + button.Rect.height / 2);
        return true;
    }

    public string Screen()
    {
        return string.Join("\n", GUIRecorder.Records.Select(r => r.ToString()));
    }

    // The AudioSources that are playing, one a line: clip name, volume, loop or once.
    public string Audio()
    {
        return string.Join("\n", UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying)
            .Select(s => string.Format(CultureInfo.InvariantCulture, "\"{0}\" volume {1} {2}", s.clip.name, s.volume, s.loop ? "loop" : "once")));
    }

    // One command a line; returns false to stop.
    public bool Execute(string line, TextWriter output)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        Func<int, float> f = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "frames": Frames(w.Length > 1 ? (int)f(1) : 1); break;
            case "wait": Frames((int)(f(1) * 30)); break;
            case "click": Click(f(1), f(2)); break;
            case "press": if (!Press(line.Trim().Substring(6))) output.WriteLine("no button: " + line.Trim().Substring(6)); break;
            case "drag": Drag(f(1), f(2), f(3), f(4)); break;
            case "touch": Touch(f(1), f(2)); break;
            case "touchdown": EngineLoop.TouchBegin((int)f(1), f(2), f(3)); Frames(1); break;
            case "touchmove": EngineLoop.TouchMove((int)f(1), f(2), f(3)); Frames(1); break;
            case "touchup": EngineLoop.TouchEnd((int)f(1)); Frames(1); break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                EngineLoop.KeyDown(key); Frames(1); EngineLoop.KeyUp(key); Frames(1); break;
            case "type": EngineLoop.TypeText(line.Trim().Substring(5)); Frames(1); break;
            case "pause": EngineLoop.Pause(true); Frames(1); break;
            case "resume": EngineLoop.Pause(false); Frames(1); break;
            case "screen": output.WriteLine(Screen()); break;
            case "audio": output.WriteLine(Audio()); break;
            case "channel": AndroidJavaObject.ChannelName = w[1]; break;
            case "status": output.WriteLine("status " + Control.iGameStatus); break;
            case "quit": EngineLoop.Quit(); return false;
            default: output.WriteLine("unknown command: " + w[0]); break;
        }
        return !EngineLoop.QuitRequested;
    }
}

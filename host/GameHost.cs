// The start of the game outside Unity: it does the engine's part and no more. It opens the engine
// stand-in, creates the Control MonoBehaviour as Unity would, runs frames and passes a person's input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameHost
{
    public Control control;

    public GameHost(string saveDir)
    {
        EngineLoop.Start(Path.GetFullPath(saveDir), FindAssets());
        control = new GameObject("Control").AddComponent<Control>();
    }

    // The game's Assets folder (src/Assets), found from the working folder or the program's folder.
    public static string FindAssets()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
                    return Path.Combine(dir.FullName, "src", "Assets");
        throw new DirectoryNotFoundException("src/Assets not found");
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
            case "status": output.WriteLine("status " + Control.iGameStatus); break;
            case "quit": EngineLoop.Quit(); return false;
            default: output.WriteLine("unknown command: " + w[0]); break;
        }
        return !EngineLoop.QuitRequested;
    }
}

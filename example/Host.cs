using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Does the engine's part around the scenes: starts the game on the title scene, then carries out typed
/// commands (wait, tap, swipe, key, screen) and prints what the screen shows.
/// </summary>
public class Host
{
    const float FrameTime = 1f / 60f;

    /// <summary>
    /// Forgets earlier engine state, keeps saved data in saveDir (default: GAME_SAVE_DIR, else ./save),
    /// seeds the random numbers from GAME_SEED if set, registers the two scenes and loads the title.
    /// </summary>
    public void Start(string saveDir = null)
    {
        Engine.Reset();
        Application.persistentDataPath = saveDir ?? Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out int seed)) Random.InitState(seed);
        Engine.RegisterScene("1_Title", Scenes.BuildTitle);
        Engine.RegisterScene("2_Level", Scenes.BuildLevel);
        Engine.LoadScene("1_Title");
    }

    /// <summary>Runs commands, one a line, until the input ends or the game quits.</summary>
    public void RunAll(TextReader input)
    {
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// One command: wait SECONDS | tap Component.Method [ARG] | swipe left|right|up|down | key escape | screen.
    /// Blank lines and # comments do nothing; a failing command prints "error: ..." and the game goes on.
    /// </summary>
    public void Run(string commandLine)
    {
        string[] w = commandLine.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try
        {
            switch (w[0])
            {
                case "wait": Frames((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / FrameTime)); break;
                case "tap": Tap(w[1], w.Length > 2 ? w[2] : null); break;
                case "swipe": Swipe(w[1]); break;
                case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1], true)); Frames(1); break;
                case "screen": Screen().ForEach(Console.WriteLine); break;
                default: throw new ArgumentException("unknown command " + w[0]);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>Calls the public handler of the scene's live component, ARG converted to its parameter.</summary>
    static void Tap(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        Type type = typeof(GameManager).Assembly.GetType(target.Substring(0, dot)) ?? throw new ArgumentException("no component " + target.Substring(0, dot));
        object component = typeof(Object).GetMethods().First(m => m.Name == "FindObjectOfType" && m.IsGenericMethod && m.GetParameters().Length == 0)
            .MakeGenericMethod(type).Invoke(null, null) ?? throw new ArgumentException("no live " + type.Name);
        int argc = arg == null ? 0 : 1;
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length >= argc && m.GetParameters().Count(p => !p.IsOptional) <= argc)
            ?? throw new ArgumentException("no handler " + target);
        object[] args = method.GetParameters().Select((p, i) => i < argc ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
        method.Invoke(component, args);
    }

    static object Convert(string arg, Type type)
    {
        if (type == typeof(string)) return arg;
        if (type.IsEnum) return Enum.Parse(type, arg, true);
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>A touch begins at (540, 400), moves 200 px the given way on the next frame, ends on the next.</summary>
    static void Swipe(string direction)
    {
        var start = new Vector2(540f, 400f);
        Vector2 end = start + direction switch
        {
            "left" => new Vector2(-200f, 0f),
            "right" => new Vector2(200f, 0f),
            "up" => new Vector2(0f, 200f),
            "down" => new Vector2(0f, -200f),
            _ => throw new ArgumentException("no direction " + direction),
        };
        Touch(start, TouchPhase.Began);
        Touch(end, TouchPhase.Moved);
        Touch(end, TouchPhase.Ended);
        Input.SetTouches();
    }

    static void Touch(Vector2 position, TouchPhase phase)
    {
        Input.SetTouches(new Touch { position = position, phase = phase });
        Frames(1);
    }

    /// <summary>
    /// The renderer's stand-in: the state, then every shown text and input field that is not blank, slider, image fill (below 1,
    /// or a bar) and panel (a canvas controller's main canvas object that is active).
    /// </summary>
    public List<string> Screen()
    {
        var lines = new List<string> { "state: " + GameManager.GameState };
        foreach (Component c in Scenes.Roots.Where(r => r != null).SelectMany(r => r.GetComponentsInChildren<Component>()))
        {
            if (!c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
            string shown = c switch
            {
                TMP_Text t when !string.IsNullOrWhiteSpace(t.text) => "text " + t.name + ": " + t.text,
                TMP_InputField f when !string.IsNullOrWhiteSpace(f.text) => "text " + f.name + ": " + f.text,
                Slider s => "slider " + s.name + ": " + s.value.ToString("0.##", CultureInfo.InvariantCulture),
                Image i when i.fillAmount < 1f || i.name.EndsWith("Bar") => "fill " + i.name + ": " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture),
                _ => null,
            };
            if (shown != null) lines.Add(shown);
        }

        lines.AddRange(Scenes.Panels.Where(p => p != null && p.activeInHierarchy).Select(p => "panel " + p.name));
        return lines;
    }

}

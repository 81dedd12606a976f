// Stand-in for the Unity scene and the Android app (with Scene.cs and ReceiveManager.cs): the console
// program that builds the scene, runs the engine's frames and takes typed lines from a script file or
// standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The piece's prefab component, which plays its clips.
    /// </summary>
    private static readonly FieldInfo m_Mono = typeof(Blocker).GetField("m_Mono", BindingFlags.Instance | BindingFlags.NonPublic);

    public static void Main(string[] args)
    {
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--prefs":
                    PlayerPrefs.FilePath = args[++i];
                    break;
                case "--seed":
                    UnityEngine.Random.InitState(int.Parse(args[++i]));
                    break;
                case "--screen":
                    string[] size = args[++i].Split('x');
                    Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), true);
                    break;
                default:
                    script = args[i];
                    break;
            }
        }
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
            {
                Console.WriteLine("log: " + condition);
            }
        };
        AudioSource.Played += (source, clip) => Console.WriteLine("sound: " + clip.name);

        Scene.Build();
        EngineLoop.RunFrame();

        TextReader input = script == null ? Console.In : new StreamReader(script);
        string line;
        while ((line = input.ReadLine()) != null && Run(line.Trim()))
        {
        }
    }

    /// <summary>
    /// One typed line; false on quit.
    /// </summary>
    private static bool Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return true;
        }
        string[] words = line.Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "send":
                    GameObject manager = GameObject.Find("ReceiveEventManager");
                    if (words.Length > 2)
                    {
                        manager.SendMessage(words[1], words[2]);
                    }
                    else
                    {
                        manager.SendMessage(words[1]);
                    }
                    return true;
                case "tap":
                    Vector3 origin = HasBoard() ? LevelManager.Instance.Map.Position : Scene.BoardOrigin;
                    Vector3 world = origin + new Vector3(int.Parse(words[2]) * Tiled.WIDTH, -int.Parse(words[1]) * Tiled.HEIGHT, 0);
                    Input.SetTouch(Camera.main.WorldToScreenPoint(world));
                    EngineLoop.RunFrame();
                    return true;
                case "click":
                    Click(words[1]);
                    return true;
                case "key":
                    if (words[1] != "escape")
                    {
                        break;
                    }
                    Input.SetKeyDown(KeyCode.Escape);
                    EngineLoop.RunFrame();
                    return true;
                case "wait":
                    EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return true;
                case "set":
                    com.unity.plugin.ReceiveManager.Set(words[1], words.Length > 2 ? words[2] : "");
                    return true;
                case "show":
                    Show();
                    return true;
                case "quit":
                    return false;
            }
        }
        catch (FormatException)
        {
        }
        catch (IndexOutOfRangeException)
        {
        }
        Console.WriteLine("unknown: " + line);
        return true;
    }

    /// <summary>
    /// Presses the Button on the active object of that name; an exception from a listener is
    /// logged, as the event system does.
    /// </summary>
    private static void Click(string name)
    {
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.gameObject.name == name)
            {
                try
                {
                    // onClick is invoked directly, even on a Button that is not interactable,
                    // unlike Unity's event system, which presses a Button only when it is active
                    // and interactable.
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                return;
            }
        }
        Console.WriteLine("no button " + name);
    }

    private static bool HasBoard()
    {
        return Array.Exists(LevelManager.Instance.Map.TiledArray, tiled => tiled != null);
    }

    /// <summary>
    /// The board (each tile's blocker id or "." and the prizes and hint clips on it), every active
    /// Text, the bars that are not full, the watched objects that are on, the clips that the screen's
    /// animations play, the downloaded pictures and the 2D camera's size.
    /// </summary>
    private static void Show()
    {
        if (HasBoard())
        {
            for (int row = 0; row < TiledMap.ROW; row++)
            {
                string[] ids = new string[TiledMap.COL];
                for (int col = 0; col < TiledMap.COL; col++)
                {
                    Tiled tiled = LevelManager.Instance.Map.GetTiled(row, col);
                    ids[col] = tiled == null || tiled.Blocker == null ? "." : tiled.Blocker.ID.ToString();
                }
                Console.WriteLine(string.Join(" ", ids));
            }
            StringBuilder tips = new StringBuilder("tips:");
            foreach (Tiled tiled in LevelManager.Instance.Map.TiledArray)
            {
                if (tiled.Blocker != null && tiled.Blocker.AttachmentType != ENCollectType.enNone)
                {
                    Console.WriteLine("prize: " + tiled.Row + " " + tiled.Col + " " + tiled.Blocker.AttachmentType);
                }
                if (tiled.Blocker != null && ((BlocerMono)m_Mono.GetValue(tiled.Blocker)).Animation.IsPlaying("Anim_Select"))
                {
                    tips.Append(' ').Append(tiled.Row).Append(',').Append(tiled.Col);
                }
            }
            Console.WriteLine(tips);
        }
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine(text.gameObject.name + ": " + text.text);
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            if (image.fillAmount < 1)
            {
                Console.WriteLine("fill: " + image.gameObject.name + " " + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture));
            }
        }
        StringBuilder shown = new StringBuilder("shown:");
        foreach (KeyValuePair<string, GameObject> watched in Scene.Watched)
        {
            if (watched.Value.activeInHierarchy)
            {
                shown.Append(' ').Append(watched.Key);
            }
        }
        Console.WriteLine(shown);
        foreach (Animation animation in UnityEngine.Object.FindObjectsOfType<Animation>())
        {
            string clip = Scene.ClipNames.Find(animation.IsPlaying);
            if (clip != null && animation.transform.root.name == "UI")
            {
                Console.WriteLine("playing: " + animation.gameObject.name + " " + clip);
            }
        }
        foreach (RawImage image in UnityEngine.Object.FindObjectsOfType<RawImage>())
        {
            if (image.texture is Texture2D texture)
            {
                Console.WriteLine("image: " + image.gameObject.name + " " + texture.GetRawTextureData().Length + " bytes");
            }
        }
        Console.WriteLine("camera: " + Camera.main.orthographicSize.ToString("0.###", CultureInfo.InvariantCulture));
    }
}

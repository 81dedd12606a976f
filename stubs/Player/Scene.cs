// Stand-in for the Unity scene and its prefabs (with Program.cs and ReceiveManager.cs, which stand in
// for the Android app): the scene objects and the assets under GlobalResPath's paths, built in code.
// Missing art is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Where the TiledMap prefab's root sits: the 10 x 10 board of 1.04 tiles is centred on a camera
    /// at the origin.
    /// </summary>
    public static readonly Vector3 BoardOrigin = new Vector3(-4.5f * Tiled.WIDTH, 4.5f * Tiled.HEIGHT, 0);

    /// <summary>
    /// The objects that `show` lists when they are on: the hidden-at-start ones and the screens' roots.
    /// </summary>
    public static readonly List<KeyValuePair<string, GameObject>> Watched = new List<KeyValuePair<string, GameObject>>();

    private static readonly Assembly m_Game = typeof(Launch).Assembly;

    /// <summary>
    /// How many entries the code indexes in an array or list field (one where not listed).
    /// </summary>
    private static readonly Dictionary<string, int> m_Counts = new Dictionary<string, int>
    {
        { "NewStarGoList", 3 },
        { "Hints", Enum.GetValues(typeof(ENDestroyHints)).Length },
        { "CoinObjs", 4 },
        { "Bubbles", 3 },
        { "BubbleValues", 3 }
    };

    /// <summary>
    /// Objects the scene holds hidden until the code shows them (a host message, a level event).
    /// Fields whose names start with the X of an "X_obj" or "X_Root_obj" object sit inside it.
    /// </summary>
    private static readonly string[] m_Hidden =
    {
        "UICtrlReconnection.Root", "UICtrlGame.TreasureBox", "UICtrlGame.AreaGuide", "UICtrlGame.TargetSuccess",
        "UICtrlGame.NewuserWelfareRoot", "UICtrlGame.NewuserWelfareGuideRoot_obj", "UICtrlGame.NewuserWelfareBG_obj",
        "UICtrlGame.NewuerWelfareCanReceiveRoot_obj", "UICtrlGame.NewuerWelfareTaskRoot_obj",
        "UICtrlGame.RedPackageRain_Root_obj", "UICtrlGame.Lottery_Root_obj", "UICtrlGame.ReceiveCoin_Root_obj",
        "UICtrlGame.LuckyBox_obj", "UICtrlGame.BonusDogsEntrance_obj", "UICtrlGame.BonusDogsCollectAni_obj",
        "UICtrlGame.GameEndTips_ani", "UICtrlGame.DailyMissionCorner_obj", "UICtrlGame.WeakGuideRoot_obj",
        "UICtrlGame.LuckyBag_obj", "UICtrlPopupHints.GameSuccess", "GuideRoot.Root"
    };

    /// <summary>
    /// Objects that the scene holds inside another one that the code shows and hides, where the
    /// names do not tell it: each listed field's object is moved under the other field's object.
    /// </summary>
    private static readonly Dictionary<string, string> m_Parents = new Dictionary<string, string>
    {
        { "CurLevel_Text", "OldLevelGroup_obj" }, { "CurLevelTargetScore_txt", "OldLevelGroup_obj" },
        { "AllLevel_txt", "OldLevelGroup_obj" }, { "Progress_txt", "OldLevelGroup_obj" },
        { "SliderProgress", "OldLevelGroup_obj" }, { "TargetSuccess", "OldLevelGroup_obj" },
        { "NewCurrentLevel_txt", "NewLevelGroup_obj" }, { "NewCurrentScore_txt", "NewLevelGroup_obj" },
        { "NewScoreSlider_progress", "NewLevelGroup_obj" }, { "NewStarGoList", "NewLevelGroup_obj" },
        { "GameEndScoreText", "GameEndTips_ani" }, { "GameEndNumText", "GameEndTips_ani" },
        { "RedPacket", "RedPacketRoot" }, { "RedPacket_Text", "RedPacketRoot" },
        { "NewuserWelfare", "NewuserWelfareRoot" }, { "NewuserWelfareNum_txt", "NewuserWelfareRoot" },
        { "NewuserWelfareTargetTips_txt", "NewuerWelfareTaskRoot_obj" },
        { "NewuerWelfareCanReceiveRoot_obj", "NewuserWelfareRoot" }, { "NewuerWelfareTaskRoot_obj", "NewuserWelfareRoot" }
    };

    private static readonly Dictionary<string, string> m_RootNames = new Dictionary<string, string>
    {
        { "GuideRoot", "GuideRoot" }, { "UICtrlBlackBG", "BlackBG" }, { "UICtrlGame", "Game" },
        { "UICtrlLoading", "Loading" }, { "UICtrlReconnection", "Reconnection" }
    };

    private static readonly MethodInfo m_AddComponent = Array.Find(typeof(GameObject).GetMethods(),
        method => method.Name == "AddComponent" && method.IsGenericMethodDefinition);

    private static List<string> m_ClipNames;

    public static void Build()
    {
        AddAssets();

        GameObject cameraObj = Child("2DCamera", null);
        cameraObj.SetActive(false);
        cameraObj.tag = "MainCamera";
        Camera camera = cameraObj.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 9.6f;
        cameraObj.AddComponent<CameraAdapter>().MapCamera = camera;
        cameraObj.SetActive(true);

        Behaviour<ReceiveEventManager>(null);
        Transform ui = Child("UI", null).transform;
        Behaviour<UICtrlLoading>(ui);
        Behaviour<UICtrlGame>(ui);
        Behaviour<UICtrlPopupHints>(ui);
        Behaviour<UICtrlReconnection>(ui);
        Behaviour<UICtrlBlackBG>(ui);

        GameObject launch = Child("Launch", null);
        launch.SetActive(false);
        GameObject sound = Child("Sound", Child("AudioRoot", launch.transform).transform);
        sound.AddComponent<AudioSource>();
        sound.AddComponent<AudioSource>();
        launch.AddComponent<Launch>();
        launch.SetActive(true);
    }

    private static void AddAssets()
    {
        GameObject map = new GameObject("TiledMap");
        map.transform.localPosition = BoardOrigin;
        Child("BlockersRoot", map.transform);
        Resources.Add(GlobalResPath.TiledMapPath, map);
        Resources.Add(GlobalResPath.TiledPath, Prefab<TiledMono>("NormalTiled").gameObject);
        Resources.Add(GlobalResPath.BaseBlockPath, Block<BlocerMono>("BaseBlock"));
        Resources.Add(GlobalResPath.AreaBlockPath, Block<AreaBlocerMono>("AreaBlock"));
        Resources.Add(GlobalResPath.BlockDestroyPath, new GameObject("BaseBlockDestroy"));
        Resources.Add(GlobalResPath.AreaBlockDestroyPath, new GameObject("AreaBlockDestroy"));
        Resources.Add(GlobalResPath.RedPacketPath, Prefab<BlockerAttachment>("RedPacket").gameObject);
        Resources.Add(GlobalResPath.FlyCorePath, Fly(Prefab<FlyAnimation>("FlyCore")).gameObject);
        FlyCoins coins = Prefab<FlyCoins>("FlyCoin");
        foreach (FlyCoins.FlyCoinsData coin in coins.CoinObjs)
        {
            FlyAnimation fly = coin.obj.AddComponent<FlyAnimation>();
            Fill(fly, coin.obj.transform);
            Fly(fly);
        }
        Resources.Add(GlobalResPath.FlyCoinPath, coins.gameObject);

        IconScriptable icons = ScriptableObject.CreateInstance<IconScriptable>();
        foreach (int id in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 101 })
        {
            icons.data.Add(new IconScriptableData { id = id, icon = new Sprite() });
        }
        Resources.Add(GlobalResPath.IconsPath, icons);

        AudioScriptable audios = ScriptableObject.CreateInstance<AudioScriptable>();
        foreach (ENSound sound in Enum.GetValues(typeof(ENSound)))
        {
            audios.AllAudioDatas.Add(new AudioScriptableData { id = (int)sound, Volume = 1, Clip = new AudioClip { name = sound.ToString() } });
        }
        Resources.Add(GlobalResPath.AudiosPath, audios);
    }

    private static T Prefab<T>(string name) where T : MonoBehaviour
    {
        GameObject go = new GameObject(name);
        T behaviour = go.AddComponent<T>();
        Fill(behaviour, go.transform);
        return behaviour;
    }

    private static GameObject Block<T>(string name) where T : BlocerMono
    {
        GameObject go = Prefab<T>(name).gameObject;
        go.AddComponent<BoxCollider2D>().size = new Vector2(Tiled.WIDTH, Tiled.HEIGHT);
        go.layer = LayerMask.NameToLayer("Block");
        return go;
    }

    private static FlyAnimation Fly(FlyAnimation fly)
    {
        fly.FlyTime = 0.5f;
        fly.PlayArriveTime = 0.2f;
        return fly;
    }

    /// <summary>
    /// A scene behaviour on an object of its class name: built inactive, filled, then activated, so
    /// that Awake sees its fields set.
    /// </summary>
    private static void Behaviour<T>(Transform parent) where T : MonoBehaviour
    {
        GameObject go = Child(typeof(T).Name, parent);
        go.SetActive(false);
        Fill(go.AddComponent<T>(), go.transform);
        go.SetActive(true);
    }

    private static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>
    /// Fills the empty serialised reference fields of a behaviour or a [Serializable] object with
    /// child objects named after the fields, under its Root object where it has one.
    /// </summary>
    private static void Fill(object target, Transform under)
    {
        Type type = target.GetType();
        List<FieldInfo> fields = new List<FieldInfo>();
        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && field.GetValue(target) == null)
            {
                fields.Add(field);
            }
        }
        FieldInfo root = fields.Find(field => field.Name == "Root" && field.FieldType == typeof(GameObject));
        Dictionary<string, Transform> holders = new Dictionary<string, Transform>();
        if (root != null)
        {
            fields.Remove(root);
            fields.Insert(0, root);
        }
        foreach (FieldInfo field in fields)
        {
            Transform parent = root == null || field == root ? under : ((GameObject)root.GetValue(target)).transform;
            string held = "";
            foreach (KeyValuePair<string, Transform> holder in holders)
            {
                if (field.Name.StartsWith(holder.Key) && holder.Key.Length > held.Length)
                {
                    held = holder.Key;
                    parent = holder.Value;
                }
            }
            object value = Make(field.FieldType, field.Name, parent);
            if (value == null)
            {
                continue;
            }
            field.SetValue(target, value);
            GameObject go = value as GameObject ?? (value as Component)?.gameObject;
            bool hidden = Array.IndexOf(m_Hidden, type.Name + "." + field.Name) >= 0;
            if (hidden)
            {
                go.SetActive(false);
            }
            if (hidden || (field == root && m_RootNames.ContainsKey(type.Name)))
            {
                Watched.Add(new KeyValuePair<string, GameObject>(field == root ? m_RootNames[type.Name] : field.Name, go));
            }
            if (field.Name.EndsWith("_obj") && value is GameObject)
            {
                holders[field.Name.Replace("_Root_obj", "").Replace("_obj", "")] = go.transform;
            }
        }
        foreach (KeyValuePair<string, string> parent in m_Parents)
        {
            FieldInfo child = type.GetField(parent.Key);
            FieldInfo holder = type.GetField(parent.Value);
            if (child != null && holder != null)
            {
                Transform into = holder.GetValue(target) is GameObject go ? go.transform : ((Component)holder.GetValue(target)).transform;
                object value = child.GetValue(target);
                foreach (object entry in value as IList ?? new[] { value })
                {
                    Owner(entry).SetParent(into, false);
                }
            }
        }
    }

    /// <summary>
    /// The object that holds a field's value: its own, or the parent of a [Serializable] entry's.
    /// </summary>
    private static Transform Owner(object value)
    {
        if (value is GameObject go)
        {
            return go.transform;
        }
        if (value is Component component)
        {
            return component.transform;
        }
        FieldInfo first = Array.Find(value.GetType().GetFields(), field => field.GetValue(value) is GameObject || field.GetValue(value) is Component);
        return Owner(first.GetValue(value)).parent;
    }

    /// <summary>
    /// The value for a field: a blank sprite, a child object (with the component, filled if it is a
    /// game behaviour), a filled [Serializable] game object, or an array or list of those.
    /// </summary>
    private static object Make(Type type, string name, Transform parent)
    {
        if (type == typeof(Sprite))
        {
            return new Sprite();
        }
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            int count = m_Counts.TryGetValue(name, out int n) ? n : 1;
            IList list = type.IsArray ? Array.CreateInstance(item, count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < count; i++)
            {
                object entry = Make(item, name + i, parent);
                if (type.IsArray)
                {
                    list[i] = entry;
                }
                else
                {
                    list.Add(entry);
                }
            }
            return list;
        }
        if (type == typeof(GameObject))
        {
            return Child(name, parent);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = Child(name, parent);
            if (type == typeof(GUIProgress))
            {
                go.AddComponent<Image>();
            }
            Component component = type == typeof(Transform) ? go.transform : (Component)m_AddComponent.MakeGenericMethod(type).Invoke(go, null);
            if (component is Animation animation)
            {
                AddClips(animation);
            }
            if (type.Assembly == m_Game)
            {
                Fill(component, go.transform);
            }
            return component;
        }
        if (type.Assembly == m_Game && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false))
        {
            object data = Activator.CreateInstance(type);
            Fill(data, Child(name, parent).transform);
            return data;
        }
        return null;
    }

    /// <summary>
    /// Every clip name the code plays: the "Anim_" constants of the game, and the one it plays as a
    /// literal.
    /// </summary>
    public static List<string> ClipNames
    {
        get
        {
            if (m_ClipNames == null)
            {
                m_ClipNames = new List<string> { "Anim_UI_HandGuide_Hand" };
                foreach (Type type in m_Game.GetTypes())
                {
                    foreach (FieldInfo constant in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (constant.IsLiteral && constant.GetRawConstantValue() is string clip && clip.StartsWith("Anim_") && !m_ClipNames.Contains(clip))
                        {
                            m_ClipNames.Add(clip);
                        }
                    }
                }
            }
            return m_ClipNames;
        }
    }

    /// <summary>
    /// A blank clip of 0.5 s for every clip name the code plays.
    /// </summary>
    private static void AddClips(Animation animation)
    {
        foreach (string clip in ClipNames)
        {
            animation.AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
        }
    }
}

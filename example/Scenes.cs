// The host example's scenes: the objects each scene file would hold, with the game's scripts,
// their references, named children and tags. Art is blank; references a scene leaves empty stay null.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Build(string scene)
    {
        // each scene's builder is the method of that name (Title, Main, Room, Shop, Farm...);
        // a scene without one is empty
        MethodInfo builder = typeof(Scenes).GetMethod(scene, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        EngineLoop.BuildScene(() => { if (builder != null) builder.Invoke(null, null); });
    }

    // the project's layer settings
    static Scenes()
    {
        LayerMask.names[8] = "Floor";
        LayerMask.names[9] = "Pockle";
        LayerMask.names[10] = "Coin";
        LayerMask.names[13] = "Hunter";
    }

    // ----- building blocks -----

    // Every empty public reference of a script gets a blank placeholder named as its field: UI
    // objects (with the UI component asked for) under `parent`, materials, sprites, textures;
    // arrays get ten of them. The fields the game fills at run time stay empty.
    public static void Wire(Component target, Transform parent, params string[] filledByGame)
    {
        const int count = 10;
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (Array.IndexOf(filledByGame, f.Name) >= 0) continue;
            object v = f.GetValue(target);
            if (f.FieldType.IsArray)
            {
                if (v != null && ((Array)v).Length > 0) continue;
                Type t = f.FieldType.GetElementType();
                Array items = Array.CreateInstance(t, count);
                for (int i = 0; i < count; i++) items.SetValue(Placeholder(t, f.Name + i, parent), i);
                if (items.Length > 0 && items.GetValue(0) != null) f.SetValue(target, items);
            }
            else if (v == null || (v is UnityEngine.Object && !(UnityEngine.Object)v))
            {
                object p = Placeholder(f.FieldType, f.Name, parent);
                if (p != null) f.SetValue(target, p);
            }
        }
    }

    static object Placeholder(Type t, string name, Transform parent)
    {
        if (t == typeof(GameObject)) return UI(name, parent);
        if (t == typeof(Transform) || t == typeof(RectTransform)) return UI(name, parent).transform;
        if (t.Namespace == "UnityEngine.UI" || t == typeof(CanvasGroup)) return UI(name, parent, t).GetComponent(t);
        if (t == typeof(Material)) return new Material(name);
        if (t == typeof(Sprite)) return Blank(name);
        if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
        return null;
    }

    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    public static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Sprite Blank(string name)
    {
        var tex = new Texture2D(4, 4) { name = name };
        var s = Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    // Every AudioClip field gets a blank clip named as the field; arrays get `count` clips
    static void Clips(object target, int count)
    {
        foreach (FieldInfo f in target.GetType().GetFields())
        {
            if (f.FieldType == typeof(AudioClip)) f.SetValue(target, new AudioClip { name = f.Name });
            if (f.FieldType == typeof(AudioClip[]))
            {
                var clips = new AudioClip[count];
                for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = f.Name + i };
                f.SetValue(target, clips);
            }
        }
    }

    // ----- what every scene holds -----

    public static Transform Canvas;

    public static void Common()
    {
        GameObject cam = Obj("Main Camera", null, typeof(Camera), typeof(AudioListener));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 1, -10);
        Obj("EventSystem", null, typeof(EventSystem));
        Canvas = UI("Canvas", null, typeof(Canvas)).transform;

        GameObject transition = UI("Transition", Canvas, typeof(CanvasGroup), typeof(Image), typeof(TransitionControll));
        var tc = transition.GetComponent<TransitionControll>();
        tc.white = Blank("white"); tc.red = Blank("red"); tc.blue = Blank("blue"); tc.green = Blank("green");
        Obj("SystemManager").AddComponent<SystemManager>().Transition = transition;

        var sound = Obj("SoundManager").AddComponent<SoundManager>();
        sound.audioBGM = Obj("BGM", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sound.audioSE = Obj("SE", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        Clips(sound, 5);

        var data = Obj("DataManager").AddComponent<DataManager>();
        data.novelSheet = Resources.Load<Entity_Novel>("Sheets/Entity_Novel");
        data.foodSheet = Resources.Load<Entity_Food>("Sheets/Entity_Food");
        data.characterSheet = Resources.Load<Entity_Character>("Sheets/Entity_Character");
        data.achieveSheet = Resources.Load<Entity_Achieve>("Sheets/Entity_Achieve");

        Obj("CSVManager").AddComponent<CSVManager>();
        // a public array the scene file serializes empty
        Obj("AssetBundleManager").AddComponent<AssetBundleManager>().gameObjectArray = new GameObject[0];

        var web = Obj("WebViewManager").AddComponent<WebViewManager>();
        web.webPanel = Hidden(UI("WebPanel", Canvas));
        UI("TopBar", web.webPanel.transform);
        web.webViewTitle = UI("WebViewTitle", web.webPanel.transform, typeof(Text)).GetComponent<Text>();

        Obj("AdManager").AddComponent<AdManager>();
        Obj("AdfurikunUtility", null, typeof(AdfurikunUtility));
        GameObject analytics = Obj("AnalyticsManager", null, typeof(CGoogleAnalytics));
        analytics.AddComponent<AnalyticsManager>().GA = analytics.GetComponent<CGoogleAnalytics>();
    }

    // The novel box: TextManager on its scene's sheet of the Novel sheet, with TextMethod beside it
    // (the sheet's Method cells); a tap on the panel shows the next line
    static TextManager Novel(int sheetNo)
    {
        GameObject go = Obj("TextManager");
        var text = go.AddComponent<TextManager>();
        go.AddComponent<TextMethod>();
        text.sheetNo = sheetNo;
        text.NovelPanel = Hidden(UI("NovelPanel", Canvas, typeof(Image), typeof(Button)));
        text.NovelPanel.GetComponent<Button>().onClick.AddListener(text.NextText);
        Transform box = UI("NovelBox", text.NovelPanel.transform).transform;
        text.NovelBackground = UI("Background", box, typeof(Image)).GetComponent<Image>();
        text.NovelText = UI("Text", box, typeof(Text)).GetComponent<Text>();
        text.NovelName_satoko = Hidden(UI("Name_satoko", box, typeof(Image)));
        text.NovelName_god = Hidden(UI("Name_god", box, typeof(Image)));
        text.NovelArrow = Hidden(UI("Arrow", box, typeof(Image)));
        text.God_BG = Blank("God_BG");
        text.Satoko_BG = Blank("Satoko_BG");
        text.Other_BG = Blank("Other_BG");
        return text;
    }

    // ----- Title -----

    static void Title()
    {
        Common();
        var title = Obj("Title").AddComponent<TitleScript>();
        title.logo = UI("Logo", Canvas, typeof(Image));
        title.ColorCover = UI("ColorCover", Canvas, typeof(Image));
        // the ad switch reads the server's ad file
        Obj("AdSwitch").AddComponent<AdSwitch>().url_android_ad = AssetBundleManager.MivanixServerPath + "CSV/Ad_Android.csv";
    }
}

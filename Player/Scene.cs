// The host's part: builds in code what the Unity scene and prefabs held. A prefab is made from its
// class: a child per public control or GameObject field, named after the field and laid one under
// another (blank placeholder art), a label under the button of its name, and each p_ field pointing
// at the prefab of its type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;

public static class Scene
{
    static Dictionary<Type, Component> prefabs;
    static GameObject prefabRoot;

    /// <summary>A new start of the app: the scene built anew, the settings read from prefsFile;
    /// tv makes the device an Android TV.</summary>
    public static void Build(string prefsFile, bool tv)
    {
        EngineLoop.Reset();
        PlayGames.Reset();
        PlayerPrefs.Open(prefsFile);
        SystemInfo.deviceType = tv ? DeviceType.Console : DeviceType.Handheld;
        MainMenuGUI.shouldPopEscape = true;
        Tutorial.isInputEnabled = true;
        Tutorial.goBackToMenu = false;
        GUIPopup.opened.Clear();

        prefabs = new Dictionary<Type, Component>();
        prefabRoot = new GameObject("Prefabs");
        prefabRoot.SetActive(false);

        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 5f, -10f);

        var game = new GameObject("CGame");
        game.SetActive(false);
        Storage storage = game.AddComponent<Storage>();
        game.AddComponent<SoundManager>();
        game.AddComponent<ControlManager>();
        CGame cgame = game.AddComponent<CGame>();

        cgame.sceneMenuLayer = (MenuLayer)Make(typeof(MenuLayer), null);
        cgame.scenePopupLayer = (PopupLayer)Make(typeof(PopupLayer), null);
        TutorialGUI tutorialGUI = (TutorialGUI)Make(typeof(TutorialGUI), cgame.scenePopupLayer.transform);
        tutorialGUI.gameObject.SetActive(false);
        cgame.scenePopupLayer.tutorialGUI = tutorialGUI;
        cgame.p_GameManager = (GameManager)Prefab(typeof(GameManager));

        storage.go_controller_arrow = Child(prefabRoot.transform, "ControllerGUI", typeof(PackedSprite), 0).gameObject;
        storage.p_helicopters = Enum.GetValues(typeof(HelicopterInfo.eType)).Cast<HelicopterInfo.eType>().Select(type =>
        {
            var go = new GameObject("Helicopter_" + type);
            go.transform.parent = prefabRoot.transform;
            go.AddComponent<Rigidbody>();
            Helicopter h = go.AddComponent<Helicopter>();
            h.Type = type;
            return h;
        }).ToList();
        storage.p_weapons = Enum.GetValues(typeof(WeaponInfo.eType)).Cast<WeaponInfo.eType>().Select(type =>
        {
            HeliWeapon w = (HeliWeapon)Child(prefabRoot.transform, "Weapon_" + type, typeof(HeliWeapon), 0);
            w.Type = type;
            return w;
        }).ToList();
        storage.p_dogtag = (Dogtag)Prefab(typeof(Dogtag));

        game.SetActive(true);
    }

    static Component Prefab(Type type)
    {
        if (!prefabs.TryGetValue(type, out Component prefab))
            prefabs[type] = prefab = Make(type, prefabRoot.transform);
        return prefab;
    }

    static Component Make(Type type, Transform parent)
    {
        var go = new GameObject(type.Name);
        go.transform.parent = parent;
        Component c = go.AddComponent(type);
        int row = 0;
        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            if (f.Name.StartsWith("p_") && typeof(Component).IsAssignableFrom(t))
                f.SetValue(c, Prefab(t));
            else if (t == typeof(GameObject))
                f.SetValue(c, Child(go.transform, f.Name, null, row++).gameObject);
            else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Component).Assembly)
                f.SetValue(c, Child(go.transform, f.Name, t, row++));
        }
        // A label goes with its button (lbl_start under btn_start), hidden when the button is.
        foreach (Transform label in go.transform.Cast<Transform>().Where(l => l.name.StartsWith("lbl_")))
        {
            Transform button = go.transform.Cast<Transform>().FirstOrDefault(b => b.name == "btn_" + label.name.Substring(4));
            if (button != null)
            {
                label.parent = button;
                label.localPosition = Vector3.zero;
            }
        }
        if (c is DogTagGUI dogTagGUI)
        {
            dogTagGUI.tags = Enumerable.Range(1, 3).Select(i =>
                Child(go.transform, "tag_" + i, typeof(Animation), row++).gameObject).ToList();
        }
        return c;
    }

    static Component Child(Transform parent, string name, Type type, int row)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(0f, -40f * row, 0f);
        return type == null ? go.transform : go.AddComponent(type);
    }
}

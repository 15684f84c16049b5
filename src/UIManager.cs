/*
 * At Awake, scans the assembly for every concrete UIObject subclass except the three base classes.
 * For each one it makes an inactive GameObject under this object, keyed by the exact type. Get
 * looks objects up by that exact type, so a subclass is not found through its base type. Show
 * activates an object and returns it, while Hide only acts on an active object, so a second Hide
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds one inactive instance of every UI object type; Show and Hide complete at once.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    public Fader Fader;

    readonly Dictionary<Type, UIObject> objects = new Dictionary<Type, UIObject>();

    void Awake()
    {
        Instance = this;
        IEnumerable<Type> types = typeof(UIObject).Assembly.GetTypes()
            .Where(t => typeof(UIObject).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(UIObject) && t != typeof(UIPopup) && t != typeof(UIPage));
        foreach (Type type in types)
        {
            GameObject go = new GameObject(type.Name);
            go.transform.SetParent(transform, false);
            go.SetActive(false);
            objects[type] = (UIObject)go.AddComponent(type);
        }
    }

    public T Get<T>() where T : UIObject
    {
        UIObject ui;
        // A type that was not registered gives null, and Show or Hide on it then throws.
        return objects.TryGetValue(typeof(T), out ui) ? (T)ui : null;
    }

    public T Show<T>() where T : UIObject
    {
        T ui = Get<T>();
        ui.Show();
        return ui;
    }

    public void Hide<T>() where T : UIObject
    {
        Hide(Get<T>());
    }

    public void Hide(UIObject ui)
    {
        if (ui.gameObject.activeSelf)
        {
            ui.Hide();
        }
    }

    public void HideAll<T>() where T : UIObject
    {
        foreach (UIObject ui in objects.Values.Where(o => o is T).ToList())
        {
            Hide(ui);
        }
    }

    public bool IsActiveInScene<T>() where T : UIObject
    {
        return Get<T>().gameObject.activeInHierarchy;
    }
}

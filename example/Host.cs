using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part of the engine: puts GameEntry on a new GameObject, runs frames, and plays the
/// game from commands, one a line.
/// </summary>
public class Host
{
    public const float FrameTime = 1.0f / 60;

    private readonly TextWriter _output;
    private GameObject _pressed;

    public Host(TextWriter output)
    {
        _output = output;
    }

    public void Boot()
    {
        new GameObject("GameEntry").AddComponent<GameEntry>();
        Wait(2.0f);
    }

    /// <summary>
    /// Runs one command; returns false on quit.
    /// </summary>
    public bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        switch (words[0])
        {
            case "tap":
                Tap(words[1], Nth(words, 2));
                break;
            case "press":
                _pressed = Find(words[1], Nth(words, 4));
                Touch(TouchPhase.Began, words[2], words[3]);
                break;
            case "move":
                Touch(TouchPhase.Moved, words[1], words[2]);
                break;
            case "release":
                Touch(TouchPhase.Ended, words[1], words[2]);
                _pressed = null;
                break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                EngineLoop.RunFrame(FrameTime);
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                _output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// Runs frames until the given seconds of game (scaled) time have passed, or as many frames as
    /// that many real seconds take while the game is paused.
    /// </summary>
    public void Wait(float seconds)
    {
        float end = Time.time + seconds;
        for (int i = 0; i <= seconds / FrameTime && Time.time < end; i++)
        {
            EngineLoop.RunFrame(FrameTime);
        }
    }

    /// <summary>
    /// The optional number at words[at]: which of several same-named objects (from 1); 0 for the last.
    /// </summary>
    private static int Nth(string[] words, int at)
    {
        return words.Length > at ? int.Parse(words[at], CultureInfo.InvariantCulture) : 0;
    }

    private void Tap(string name, int nth)
    {
        GameObject go = Find(name, nth);
        if (go == null)
        {
            return;
        }
        Button button = go.GetComponent<Button>();
        if (button == null || !button.interactable)
        {
            _output.WriteLine("no button: " + name);
            return;
        }
        button.onClick.Invoke();
        EngineLoop.RunFrame(FrameTime);
    }

    private void Touch(TouchPhase phase, string x, string y)
    {
        Vector2 position = new Vector2(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture));
        Input.SetTouch(phase, position);
        if (_pressed == null)
        {
            _output.WriteLine("nothing pressed");
        }
        else
        {
            PointerEventData data = new PointerEventData { position = position };
            if (phase == TouchPhase.Began)
            {
                foreach (var handler in _pressed.GetComponents<IPointerDownHandler>())
                {
                    handler.OnPointerDown(data);
                }
            }
            else if (phase == TouchPhase.Moved)
            {
                foreach (var handler in _pressed.GetComponents<IDragHandler>())
                {
                    handler.OnDrag(data);
                }
            }
            else
            {
                foreach (var handler in _pressed.GetComponents<IPointerUpHandler>())
                {
                    handler.OnPointerUp(data);
                }
            }
        }
        // Frames until at least one physics step has run, where the game reads the touch.
        float start = Time.time;
        do
        {
            EngineLoop.RunFrame(FrameTime);
        }
        while (Time.timeScale > 0 && Time.time - start < Time.fixedDeltaTime);
        if (phase == TouchPhase.Ended)
        {
            Input.ClearTouch();
        }
    }

    /// <summary>
    /// The nth active object of that name in hierarchy order (from 1), or the last one for 0; null,
    /// with a line saying why, when there is none or a panel opened after its own covers it.
    /// </summary>
    private GameObject Find(string name, int nth)
    {
        List<GameObject> found = new List<GameObject>();
        foreach (var transform in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (transform.parent == null)
            {
                Collect(transform, name, found);
            }
        }
        GameObject go = nth == 0 && found.Count > 0 ? found[found.Count - 1] : nth > 0 && nth <= found.Count ? found[nth - 1] : null;
        if (go == null)
        {
            _output.WriteLine("not found: " + name);
        }
        else if (IsCovered(go.transform))
        {
            _output.WriteLine("covered: " + name);
            go = null;
        }
        return go;
    }

    private static void Collect(Transform transform, string name, List<GameObject> found)
    {
        if (!transform.gameObject.activeInHierarchy)
        {
            return;
        }
        if (transform.name == name)
        {
            found.Add(transform.gameObject);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            Collect(transform.GetChild(i), name, found);
        }
    }

    /// <summary>
    /// Whether an active panel (a child of the canvas) opened after the object's own lies over it.
    /// </summary>
    private static bool IsCovered(Transform transform)
    {
        Transform panel = transform;
        while (panel.parent != null && panel.parent.GetComponent<Canvas>() == null)
        {
            panel = panel.parent;
        }
        if (panel.parent == null)
        {
            return false;
        }
        bool after = false;
        for (int i = 0; i < panel.parent.childCount; i++)
        {
            Transform child = panel.parent.GetChild(i);
            if (after && child.gameObject.activeSelf)
            {
                return true;
            }
            after |= child == panel;
        }
        return false;
    }

    private void Show()
    {
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (!string.IsNullOrEmpty(text.text))
            {
                _output.WriteLine(PathOf(text.transform) + ": " + text.text);
            }
        }
    }

    private static string PathOf(Transform transform)
    {
        List<string> names = new List<string>();
        for (Transform t = transform; t != null; t = t.parent)
        {
            names.Insert(0, t.name);
        }
        return string.Join("/", names);
    }
}

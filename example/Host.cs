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
                Tap(words[1]);
                break;
            case "press":
                _pressed = Find(words[1]);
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

    private void Tap(string name)
    {
        GameObject go = Find(name);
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
        EngineLoop.RunFrame(FrameTime);
        if (phase == TouchPhase.Ended)
        {
            Input.ClearTouch();
        }
    }

    /// <summary>
    /// The active object of that name, the last one in the hierarchy winning (the top panel).
    /// </summary>
    private GameObject Find(string name)
    {
        GameObject found = null;
        foreach (var transform in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (transform.name == name && transform.gameObject.activeInHierarchy)
            {
                found = transform.gameObject;
            }
        }
        if (found == null)
        {
            _output.WriteLine("not found: " + name);
        }
        return found;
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

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using XFramework;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the host does, in a save folder of its own, and plays it from host commands.
/// The engine's state is static, so the tests run one at a time.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string saveFolder;
    public readonly List<string> errors = new List<string>();
    private StringWriter _output = new StringWriter();
    private Host _host;

    public GameRun(string saveFolder = null)
    {
        this.saveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(this.saveFolder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", this.saveFolder);
        Application.logMessageReceived += OnLog;
        Boot();
    }

    /// <summary>
    /// Quits and starts again on the same saves, as a restart of the program would.
    /// </summary>
    public void Restart()
    {
        Boot();
    }

    private void Boot()
    {
        EngineLoop.Reset();
        ClearSingleton<DataSingleton>();
        ClearSingleton<AdjustSdk>();
        _host = new Host(_output);
        _host.Boot();
    }

    private static void ClearSingleton<T>() where T : XSingleton<T>
    {
        typeof(XSingleton<T>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            errors.Add(condition);
        }
    }

    /// <summary>
    /// Runs host commands, one a line; returns what they printed.
    /// </summary>
    public string Do(params string[] commands)
    {
        _output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            _host.Execute(command);
        }
        return _output.ToString();
    }

    /// <summary>
    /// Every active text with its path, one a line.
    /// </summary>
    public string Screen()
    {
        return Do("show");
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        EngineLoop.Reset();
        Directory.Delete(saveFolder, true);
    }
}

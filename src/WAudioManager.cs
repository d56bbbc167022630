using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds by AudioSheetData key, each key on its own AudioSource. Rows with loop 1 are music
/// (looping, at music_volume), the others effects (once, at effect_volume). Both volumes are kept
/// in PlayerPrefs.
/// </summary>
public class WAudioManager : WManager
{
    private GameObject _root;
    private readonly Dictionary<int, AudioSource> _key2Source = new Dictionary<int, AudioSource>();
    private readonly Dictionary<int, bool> _key2IsMusic = new Dictionary<int, bool>();
    private float _musicVolume = 1;
    private float _effectVolume = 1;

    public override void Initialize()
    {
        base.Initialize();
        _root = new GameObject("WAudioManager");
        if (WEntry.instance != null)
        {
            _root.transform.SetParent(WEntry.instance.transform, false);
        }
        _musicVolume = PlayerPrefs.GetFloat(WPlayerPrefsKey.Music_volume.ToString(), 1);
        _effectVolume = PlayerPrefs.GetFloat(WPlayerPrefsKey.Effect_volume.ToString(), 1);
    }

    /// <summary>
    /// 0 to 1; applies to the music playing now as well.
    /// </summary>
    public float music_volume
    {
        get { return _musicVolume; }
        set
        {
            _musicVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(WPlayerPrefsKey.Music_volume.ToString(), _musicVolume);
            ApplyVolume();
        }
    }

    /// <summary>
    /// 0 to 1; applies to the effects playing now as well.
    /// </summary>
    public float effect_volume
    {
        get { return _effectVolume; }
        set
        {
            _effectVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(WPlayerPrefsKey.Effect_volume.ToString(), _effectVolume);
            ApplyVolume();
        }
    }

    /// <summary>
    /// Plays the row's clip from WAudioPool; music already playing goes on, an effect restarts.
    /// </summary>
    public void Play(int audioKey)
    {
        AudioRowData rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(audioKey);
        if (rowData == null)
        {
            return;
        }
        AudioClip clip = WEntry.instance.GetLogic<WAudioPool>().GetObjectNoSync(rowData.path) as AudioClip;
        if (clip == null)
        {
            return;
        }
        bool isMusic = rowData.loop == 1;
        AudioSource source;
        if (!_key2Source.TryGetValue(audioKey, out source) || source == null)
        {
            source = _root.AddComponent<AudioSource>();
            _key2Source[audioKey] = source;
        }
        _key2IsMusic[audioKey] = isMusic;
        if (isMusic && source.isPlaying && source.clip == clip)
        {
            return;
        }
        source.clip = clip;
        source.loop = isMusic;
        source.volume = isMusic ? _musicVolume : _effectVolume;
        source.Play();
    }

    public void Stop(int audioKey)
    {
        AudioSource source;
        if (_key2Source.TryGetValue(audioKey, out source) && source != null)
        {
            source.Stop();
        }
    }

    private void ApplyVolume()
    {
        foreach (KeyValuePair<int, AudioSource> pair in _key2Source)
        {
            if (pair.Value != null)
            {
                pair.Value.volume = _key2IsMusic[pair.Key] ? _musicVolume : _effectVolume;
            }
        }
    }
}

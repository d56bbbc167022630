/*
 * Reads switches and limits from online parameters through MagicSDKUtil, caches them in fields,
 * and combines them with counters persisted by DataRecord to decide whether an in-game event icon,
 * a main-menu icon and that icon's coin reward should appear. Each cache uses a sentinel, -1 or an
 * empty string, meaning "not loaded yet". Fetching therefore happens lazily on the first call and
 * is repeated on later calls while a value is still missing. The single instance is reached
 * through the XSingleton Instance property.
 */
using XFramework;
using UnityEngine;

public class DataSingleton : XSingleton<DataSingleton>
{

    /// <summary>
    /// Any field still holding -1 or string.Empty has not been loaded; the methods below test for
    /// exactly these values before fetching.
    /// </summary>
    private string _openEvent_URL = string.Empty;
    private int _showEventType = -1;
    
    private int _iconShowRate = -1;
    private int _maxClickTime = -1;
    private int _maxShowTime = -1;
    private string _IconVerson = string.Empty;
    private string _iconReward = string.Empty;

    protected DataSingleton() { }
    public override void Create()
    {
        base.Create();
    }

    #region game_Event
    public string GetOpenEventURL()
    {
        // Only an empty cache triggers a fetch, so an empty parsed URL leaves the cache empty and
        // the next call fetches and parses again.
        if(_openEvent_URL == string.Empty)
        {
            string json = MagicSDKUtil.MagicGetOnlineParam("in_game_url");
            Debug.Log("in_game_url = " + json);
            _openEvent_URL = MagicSDKUtil.ParseUMengOnlineConfig(json, "FB_event_icon_url");
        }
        return _openEvent_URL;
    }

    public bool IsShowEvent()
    {
        if(_showEventType == -1)
        {
            string jsonConfig = MagicSDKUtil.MagicGetOnlineParam("in_app_opts");
            Debug.Log("in_app_opts = " + jsonConfig);
            string eventSwitch = MagicSDKUtil.ParseUMengOnlineConfig(jsonConfig, "FB_event_icon_swt");
            // A missing switch becomes 0, which stops further fetches because only -1 reloads;
            // non-numeric text makes int.Parse throw. Any value above 0 turns the event on.
            _showEventType = string.IsNullOrEmpty(eventSwitch) ? 0 : int.Parse(eventSwitch);
        }
        return _showEventType > 0;
    }
#endregion

    #region mainMenu_icon
    public bool IsNeed2ShowIcon()
    {
        // Reloads while any of the four values is unset; a key absent from the config leaves its
        // field at -1 or empty, so such a config is fetched again on every call.
        if (string.IsNullOrEmpty(_IconVerson) || _iconShowRate == -1 || _maxClickTime == -1 || _maxShowTime == -1)
        {
            string jsonConfig = MagicSDKUtil.MagicGetOnlineParam("in_game_opts");
            if (string.IsNullOrEmpty(jsonConfig))
            {
                // With no config nothing is cached and no icon is shown.
                return false;
            }
            Debug.Log(" IsNeed2ShowIcon: " + jsonConfig);

            string configValue = MagicSDKUtil.ParseUMengOnlineConfig(jsonConfig, "icon_show_rate");
            if (!string.IsNullOrEmpty(configValue))
            {
                _iconShowRate = int.Parse(configValue);
            }

            configValue = MagicSDKUtil.ParseUMengOnlineConfig(jsonConfig, "icon_click_max");
            if (!string.IsNullOrEmpty(configValue))
            {
                _maxClickTime = int.Parse(configValue);
            }

            configValue = MagicSDKUtil.ParseUMengOnlineConfig(jsonConfig, "icon_show_max");
            if (!string.IsNullOrEmpty(configValue))
            {
                _maxShowTime = int.Parse(configValue);
            }

            configValue = MagicSDKUtil.ParseUMengOnlineConfig(jsonConfig, "icon_ver");
            if (!string.IsNullOrEmpty(configValue))
            {
                _IconVerson = configValue;
            }
        }
        
        // A new icon version resets both persisted counters, so the click and show limits count
        // anew for each version; an empty version equals DataRecord's empty default and resets
        // nothing.
        if(DataRecord.ClickIconVerson != _IconVerson)
        {
            DataRecord.ClickIconVerson = _IconVerson;
            DataRecord.ClickIconTrack = 0;
            DataRecord.ShowIconTrack = 0;
            Debug.Log("IconVerson Changed");
        }

        Debug.Log(string.Format("DataRecord.ClickIconTrack = {0} ; DataRecord.ShowIconTrack = {1}", DataRecord.ClickIconTrack, DataRecord.ShowIconTrack));
        // A limit still at -1 makes this test false, since the counters are never below 0 here
        // after a reset.
        if (DataRecord.ClickIconTrack < _maxClickTime && DataRecord.ShowIconTrack < _maxShowTime)
        {
            // Random.Range with int arguments returns 0 to 99, so a rate of 30 passes for rolls 0
            // through 30, which is 31 of 100 values; a rate of 100 or more always passes.
            bool isShow = _iconShowRate >= UnityEngine.Random.Range(0, 100);
            Debug.Log("isNeedShow : " + isShow);
            return isShow;
        }
        return false;
    }
    public bool IsNeed2GetIconReward()
    {
        if (_iconReward == string.Empty)
        {
            string jsonConfig = MagicSDKUtil.MagicGetOnlineParam("in_game_opts");
            if (!string.IsNullOrEmpty(jsonConfig))
            {
                _iconReward = MagicSDKUtil.ParseUMengOnlineConfig(jsonConfig, "free_coin_swt");
            }
            Debug.Log(jsonConfig);
            Debug.Log("_iconReward = " + _iconReward + "  ||  " + jsonConfig);
        }

        // The reward is offered only before any icon click has been counted and only when the
        // switch parses to a positive number; int.Parse throws on non-numeric text, and an empty
        // switch is fetched again on the next call.
        if (DataRecord.ClickIconTrack == 0 && !string.IsNullOrEmpty(_iconReward) && int.Parse(_iconReward)>0)
        {
            return true;
        }
        return false;
    }
    #endregion
}

using UnityEngine;
using System;

/// <summary>
/// 记录的数据
/// </summary>
public static class DataRecord  {

    #region const fields
    /// <summary>
    /// The score recodr count.
    /// </summary>
    public const int SCORE_RECORD_COUNT = 20;
    /// <summary>
    /// 每次玩广告获得的金币数
    /// </summary>
    public const int WATCH_AD_COIN = 20;
    /// <summary>
    /// Board cell keys are built from BLOCK_KEY and LINE_KEY. For example, mode 1, row 3, column 4
    /// gives "block_1_3_4".
    /// </summary>
    private const string BLOCK_KEY = "block";
    private const string LINE_KEY = "_";
    #endregion


    /// <summary>
    /// The number of coins the player owns.
    /// </summary>
    public static int Coins
    {
        get{
            // Reads 0 when no coins have been saved.
            return PlayerPrefs.GetInt(PlayerPrefsKey.CoinsNumber.ToString());
        }
        set
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.CoinsNumber.ToString(),value);
        }
    }
    /// <summary>
    /// 可以看广告的时间
    /// </summary>
    /// <value>The watch AD time UT.</value>
    public static System.DateTime WatchADTimeUTC{
        // When no time is saved, ads are available now. Otherwise 30 minutes are added to the
        // stored time, so a stored 12:00 reads back as 12:30.
        get{ 
            if(PlayerPrefs.GetString(PlayerPrefsKey.WatchADTimeUTC.ToString(),string.Empty)==string.Empty)
            {
                return DateTime.UtcNow;
            }
            return DateTime.Parse(PlayerPrefs.GetString(PlayerPrefsKey.WatchADTimeUTC.ToString())).AddMinutes(30);
        }
        set{ 
            // The value is written with DateTime.ToString and read back with DateTime.Parse, so
            // both use the current culture's date format.
            PlayerPrefs.SetString(PlayerPrefsKey.WatchADTimeUTC.ToString(),value.ToString());
        }
    }

    /// <summary>
    /// The play time track.(nuber)
    /// </summary>
    public static int PlayTimeTrack
    {
        get{ 
            return PlayerPrefs.GetInt(PlayerPrefsKey.PlayTimeTrack.ToString(),0);
        }
        set{ 
            PlayerPrefs.SetInt(PlayerPrefsKey.PlayTimeTrack.ToString(),value);
        }
    }
    /// <summary>
    /// The state of rating.
    /// </summary>
    /// <value><c>true</c> if this instance is rate; otherwise, <c>false</c>.</value>
    public static bool IsRate
    {
        get{ 
            // bool.ToString stores "True" or "False". Convert.ToBoolean accepts either case.
            return Convert.ToBoolean(PlayerPrefs.GetString(PlayerPrefsKey.IsRateFinish.ToString(),"false"));
        }
        set {
            PlayerPrefs.SetString(PlayerPrefsKey.IsRateFinish.ToString(),value.ToString()); 
        }
    }
    public static int IsShowRateBoard
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.IsShowRateBoard.ToString(),0); }
        // Any assignment stores 1, so through this property the flag only ever moves from 0 to 1.
        set { PlayerPrefs.SetInt(PlayerPrefsKey.IsShowRateBoard.ToString(), 1); }
    }

    public static int ClickIconTrack
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.ClickIconTrack.ToString(), 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsKey.ClickIconTrack.ToString(), value); }
    }

	public static int ShowIconTrack
	{
		get { return PlayerPrefs.GetInt(PlayerPrefsKey.ShowIconTrack.ToString(), 0); }
		set { PlayerPrefs.SetInt(PlayerPrefsKey.ShowIconTrack.ToString(), value); }
	}

    public static string ClickIconVerson
    {
        get { return PlayerPrefs.GetString(PlayerPrefsKey.ClickIconVerson.ToString(), string.Empty); }
        set { PlayerPrefs.SetString(PlayerPrefsKey.ClickIconVerson.ToString(), value); }
    }

    public static bool IsClickFacebook
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetString(PlayerPrefsKey.IsClickFacebook.ToString(), "false")); }
        set { PlayerPrefs.SetString(PlayerPrefsKey.IsClickFacebook.ToString(), value.ToString()); }
    }

    /// <summary>
    /// 已经解锁的球
    /// </summary>
    /// <value>The state of the un locked ball.</value>
    public static int[] UnLockedBalls
    {
        get{ 
            // Until a first unlock is saved, this reads as one default entry rather than an empty
            // array.
            return PlayerPrefsX.GetIntArray(PlayerPrefsKey.UnLockedBallsList.ToString(),10001,1);
        }
    }
    /// <summary>
    /// 解锁某个球
    /// </summary>
    /// <returns><c>true</c>, if ball was unlocked, <c>false</c> otherwise.</returns>
    /// <param name="key">球的key</param>
    public static bool UnLockedBall(int key)
    {
        // An already unlocked key returns false and writes nothing, so the list never holds
        // duplicates.
        int[] unlockedBalls = UnLockedBalls;
        for (int i = 0; i < unlockedBalls.Length; i++)
        {
            if (key == unlockedBalls[i])
            {
                return false;
            }
        }
        // The key is appended to the current list. On the first unlock, the default entry is saved
        // along with the new key.
        int[] temp = new int[unlockedBalls.Length + 1];
  
        Array.Copy(unlockedBalls, temp, unlockedBalls.Length);
        temp[temp.Length -1] = key;

        PlayerPrefsX.SetIntArray(PlayerPrefsKey.UnLockedBallsList.ToString(),temp);
        return true;
    }
    /// <summary>
    /// 是否解锁某个球
    /// </summary>
    /// <returns><c>true</c>, if un lock ball was ised, <c>false</c> otherwise.</returns>
    /// <param name="key">Key.</param>
    public static bool IsUnLockBall(int key)
    {
        int[] unlockedBalls = UnLockedBalls;
        for (int i = 0; i < unlockedBalls.Length; i++)
        {
            if (key == unlockedBalls[i])
            {
                return true;
            }
        }
        return false;
    }

    #region Score
    /// <summary>
    /// Gets the best score array.
    /// </summary>
    /// <returns>The best score array.</returns>
    /// <param name="gameModel">Game model.</param>
    public static int[] GetBestScoreArray(int gameModel)
    {
        // Each game mode keeps its own list, under the ScoreRecord key name plus "_" plus the
        // mode.
        if (PlayerPrefs.HasKey(PlayerPrefsKey.ScoreRecord.ToString() + LINE_KEY + gameModel))
        {
            return PlayerPrefsX.GetIntArray(PlayerPrefsKey.ScoreRecord.ToString() + LINE_KEY + gameModel);
        }
        else
        {
            // The first access saves 20 zeros, so later reads always get a full list.
            PlayerPrefsX.SetIntArray(PlayerPrefsKey.ScoreRecord.ToString() + LINE_KEY + gameModel, new int[SCORE_RECORD_COUNT]);
            return PlayerPrefsX.GetIntArray(PlayerPrefsKey.ScoreRecord.ToString() + LINE_KEY + gameModel);
        }
    }
    /// <summary>
    /// Adds the new score.
    /// </summary>
    /// <returns><c>true</c>, if new score was added, <c>false</c> otherwise.</returns>
    /// <param name="gameModel">Game model.</param>
    /// <param name="score">Score.</param>
    public static bool AddNewScore(int gameModel,int score)
    {
        // The list is kept highest first. The score takes the first slot it strictly beats, lower
        // entries shift down one, and the last one falls off. Adding 30 to [50, 30, 10, 0, ...]
        // gives [50, 30, 30, 10, ...], so a tie goes below the existing entry. A score that beats
        // nothing, such as 0 against an all-zero list, is not stored and returns false.
        int[] temp = new int[SCORE_RECORD_COUNT];
        int[] source = GetBestScoreArray(gameModel);
        for (int i = 0; i < source.Length; i++)
        {
            if (score > source[i])
            {
                temp[i] = score;
                for (int j = i + 1; j < temp.Length; j++)
                {
                    temp[j] = source[j - 1];
                }
                PlayerPrefsX.SetIntArray(PlayerPrefsKey.ScoreRecord.ToString() + LINE_KEY + gameModel, temp);
                return true;
            }
            else
            {
                temp[i] = source[i];
            }
        }
        return false;
    }
    #endregion
    #region PropEvent
    public static int PlayPropTrack
    {
        get{ 
            return PlayerPrefs.GetInt(PlayerPrefsKey.PlayPropTrack.ToString(),0);
        }
        set{ 
            PlayerPrefs.SetInt(PlayerPrefsKey.PlayPropTrack.ToString(),value);
        }
    }

    public static int IsUnlockProp
    {
        get{ 
            return PlayerPrefs.GetInt(PlayerPrefsKey.IsUnlockProp.ToString(),0);
        }
        set{ 
            PlayerPrefs.SetInt(PlayerPrefsKey.IsUnlockProp.ToString(),1);
        }
    }
    #endregion

    #region ChangeStage
    public static int PlayChallengeTrack
    {
        get{ 
            return PlayerPrefs.GetInt(PlayerPrefsKey.PlayChallengeTrack.ToString(),0);
        }
        set{ 
            PlayerPrefs.SetInt(PlayerPrefsKey.PlayChallengeTrack.ToString(),value);
        }
    }
    /// <summary>
    /// Gets a value indicating whether this instance is unlock stage.
    /// </summary>
    /// <value><c>true</c> if this instance is unlock stage; otherwise, <c>false</c>.</value>
    public static int IsUnlockStage
    {
        get{ 
            return PlayerPrefs.GetInt(PlayerPrefsKey.IsUnlockStage.ToString(), 0);
        }
        set{ 
            PlayerPrefs.SetInt(PlayerPrefsKey.IsUnlockStage.ToString(), 1);
        }
    }
    /// <summary>
    /// 已经完成的level（stage)
    /// </summary>
    /// <value>The finished level keys.</value>
    public static int[] FinishedLevelKeys{
        get{
            // Reads as an empty array until some level is finished.
            return PlayerPrefsX.GetIntArray(PlayerPrefsKey.FinishedLevelKeys.ToString(),0,0);
        }
    }
    /// <summary>
    /// Adds the finished level.
    /// </summary>
    /// <returns><c>true</c>, if finished level was added, <c>false</c> otherwise.</returns>
    /// <param name="level">Level.</param>
    public static bool AddFinishedLevel(int level)
    {
        // Duplicates are rejected, so each level appears once, in the order it was finished.
        if(IsFinishedLevel(level))
        {
            return false;
        }
        int[] temp= new int[FinishedLevelKeys.Length+1];
        FinishedLevelKeys.CopyTo(temp,0);
        temp[temp.Length-1]=level;
        for (int i =0; i<temp.Length; i++)
        {
            Debug.Log("已经解锁："+temp[i]);
        }
        PlayerPrefsX.SetIntArray(PlayerPrefsKey.FinishedLevelKeys.ToString(), temp);
        return true;
    }
    
	/// <summary>
	/// Determines whether this instance is finished level the specified level.
	/// </summary>
	/// <returns><c>true</c> if this instance is finished level the specified level; otherwise, <c>false</c>.</returns>
	/// <param name="level">Level.</param>
	public static bool IsFinishedLevel(int level)
    {
        int[] keys = FinishedLevelKeys;
        for (int i = 0; i < keys.Length; i++)
        {
            if (level == keys[i]) {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region 自动保存
    /// <summary>
    /// Saves the block.
    /// </summary>
    /// <returns><c>true</c>, if block was saved, <c>false</c> otherwise.</returns>
    /// <param name="gameModel">Game model.</param>
    /// <param name="row">Row.</param>
    /// <param name="column">Column.</param>
    /// <param name="type">Type.</param>
    /// <param name="number">Number.</param>
    public static bool AutoSaveBlock(int gameModel, int row, int column, int type, int number)
    {
        // Only rows 0 to 10 and columns 0 to 7 are saved. Anything else writes nothing and returns
        // false.
        if(row>10||row<0||column>7||column<0){
            return false;
        }
        return PlayerPrefsX.SetIntArray(BLOCK_KEY + LINE_KEY + gameModel + LINE_KEY + row + LINE_KEY + column,new int[]{ type,number});
    }
    /// <summary>
    /// Gets the block.
    /// </summary>
    /// <returns>The block.</returns>
    /// <param name="gameModel">Game model.</param>
    /// <param name="row">Row.</param>
    /// <param name="column">Column.</param>
    public static int[] AutoGetBlock(int gameModel, int row, int column)
    {
        if(row>10||row<0||column>7||column<0){
            // Out-of-range cells and never-saved cells both read as [0, 0].
            return new int[2];
        }
        return PlayerPrefsX.GetIntArray(BLOCK_KEY + LINE_KEY + gameModel + LINE_KEY + row + LINE_KEY + column, 0, 2);
    }
    /// <summary>
    /// Clears all saved block data.
    /// </summary>
    /// <param name="gameModel">Game model.</param>
    public static void ClearAllSavedBlockData(int gameModel)
    {
        // Each cell is overwritten with [0, 0] instead of being deleted. AutoGetBlock reads that
        // the same as an unsaved cell.
        for (int row = 0; row <= 10; row++)
        {
            for (int col = 0; col <= 7; col++)
            {
                PlayerPrefsX.SetIntArray(BLOCK_KEY + LINE_KEY + gameModel + LINE_KEY + row + LINE_KEY + col, new int[2]);
            }
        }
    }
    /// <summary>
    /// Auto save current score.
    /// </summary>
    /// <param name="gameModel">Game model.</param>
    /// <param name="currentScore">Current score.</param>
    public static void AutoSaveCurrentScore(int gameModel,int currentScore)
    {
        PlayerPrefs.SetInt("Score"+LINE_KEY + gameModel, currentScore);
    }
    /// <summary>
    /// Auto get cur score.
    /// </summary>
    /// <returns>The cur score.</returns>
    /// <param name="gameModel">Game model.</param>
    public static int AutoGetCurrenScore(int gameModel)
    {
        return PlayerPrefs.GetInt("Score"+LINE_KEY + gameModel, 0);
    }
    /// <summary>
    /// Gets a value indicating whether this instance is continue.
    /// </summary>
    /// <value><c>true</c> if this instance is continue; otherwise, <c>false</c>.</value>
    public static bool AutoGetIsContinue(int gameModel)
    {
        // A saved score of 0 counts as nothing to resume, so a game still at score 0 is not
        // offered for continuing.
        if(AutoGetCurrenScore(gameModel)>0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Auto save check point.
    /// </summary>
    public static void AutoSaveCheckPoint(int gameModel,int checkpoint)
    {
        if(checkpoint<0||checkpoint>1)
        {
            PlayerPrefs.SetInt("CheckPoint" + LINE_KEY + gameModel,checkpoint);
        }
    }
    /// <summary>
    /// Auto get check point.
    /// </summary>
    /// <returns>The get check point.</returns>
    /// <param name="gameModel">Game model.</param>
    public static int AutoGetCheckPoint(int gameModel)
    {
        // Returns -1 when no checkpoint has been saved.
        return PlayerPrefs.GetInt("CheckPoint" + LINE_KEY + gameModel,-1);
    }
    /// <summary>
    /// Auto save revive time.
    /// </summary>
    public static void AutoSaveReviveTime(int gameModel,int reviveTime)
    {
        PlayerPrefs.SetInt("ReviveTime"+LINE_KEY + gameModel,reviveTime);
    }
    /// <summary>
    /// Auto get revive time.
    /// </summary>
    /// <returns>The get revive time.</returns>
    public static int AutoGetReviveTime(int gameModel)
    {
        return PlayerPrefs.GetInt("ReviveTime"+LINE_KEY + gameModel,1);
    }
    /// <summary>
    /// Auto save ball count.
    /// </summary>
    public static void AutoSaveBallCount(int gameModel,int ballCount)
    {
        PlayerPrefs.SetInt("BallCount" + LINE_KEY + gameModel,ballCount);
    }
    /// <summary>
    /// Auto get ball count.
    /// </summary>
    /// <returns>The get ball count.</returns>
    public static int AutoGetBallCount(int gameModel)
    {
        return PlayerPrefs.GetInt("BallCount" + LINE_KEY + gameModel, 1);
    }
    /// <summary>
    /// Auto save ball position x.
    /// </summary>
    public static void AutoSaveBallPositionX(int gameModel,float posX)
    {
        PlayerPrefs.SetFloat("PositionX"+LINE_KEY + gameModel, posX);
    }
    /// <summary>
    /// Auto get ball position x.
    /// </summary>
    /// <returns>The get ball position x.</returns>
    public static float AutoGetBallPositionX(int gameModel)
    {
        return PlayerPrefs.GetFloat("PositionX"+LINE_KEY + gameModel,0f);
    }
    /// <summary>
    /// Clears the save data.
    /// </summary>
    public static void ClearSaveData(int gameModel)
    {
        ClearAllSavedBlockData(gameModel);
        AutoSaveCurrentScore(gameModel, 0);
        // Writes back the same values an unsaved read returns: score 0, one ball, position 0.
        AutoSaveBallCount(gameModel, 1);
        AutoSaveBallPositionX(gameModel,0);
    }
    /// <summary>
    /// Clears all save data.
    /// </summary>
    public static void ClearAllSaveData(int gameModel)
    {
        ClearAllSavedBlockData(gameModel);
        AutoSaveCurrentScore(gameModel, 0);
        AutoSaveBallCount(gameModel, 1);
        AutoSaveBallPositionX(gameModel, 0);
        // Unlike ClearSaveData, this also resets the checkpoint and the revive time.
        AutoSaveCheckPoint(gameModel,-1);
        AutoSaveReviveTime(gameModel, 1);
    }
    #endregion
}

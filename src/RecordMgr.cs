/*
 * Persists settings and auto-save state in PlayerPrefs. Every value written through WriteConfig is
 * paired with an MD5 hash of the value wrapped in a fixed salt, so ReadConfig can reject entries
 * whose hash no longer matches and return the default. Typed helpers convert to and from strings,
 * and properties map named slots onto them. Create compares a signed version entry: on a mismatch,
 * values under plain keys are rewritten as signed entries and the version is stored, after which
 * the best score is cached. Degree and StarNum are plain entries with no hash.
 */
using XFramework;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;

public class RecordMgr : XSingleton<RecordMgr>
{

	#region const field
	/// <summary>
	/// Prepended and appended to each value before hashing; changing it makes every stored hash
	/// mismatch, so all signed reads would return their defaults.
	/// </summary>
	private const string iemi = "CONFIG_SALT_PLACEHOLDER";
	
	
	#endregion
	
	#region const field
	private const string CurVersion = "1.0";
	
	public const string TypeVersion = "version";
	public const string TypeScore = "score";
	public const string TypeEffect = "effect";
	public const string TypeMusic = "music";
	public const string TypeASBall = "asBall";
	public const string TypeASScore = "asScore";
	public const string TypeASCheckPoint = "asCheckPoint";
	public const string TypeASReliveTimes = "asReliveTimes";
	public const string TypeASBallPox = "asBallPox";
	public const string TypeASBallStatus = "asBallStatus";
	public const string TypePlayTime = "playTime";
	public const string TypeIsRate = "IsRate";
	public const string TypeDegree = "asDegree";
	
	/// <summary>
	/// Size of the auto-save grid whose cells are stored under TypeASBallStatus keys, 7 columns by
	/// 9 rows.
	/// </summary>
	public const int ColumnCount = 7;
	public const int RowCount = 9;
	#endregion	

	public bool isContinue = true;

	#region singleton
	
	protected RecordMgr(){
	}
	
	public override void Create ()
	{
		// An absent or unsigned version reads back as "null", which differs from CurVersion, so
		// this branch runs.
		if(!ReadConfig(TypeVersion,"null").Equals(CurVersion))
		{
			MigrateCofig();
			WriteConfig(TypeVersion,CurVersion);
		}
		// The best score is cached here once; the BestScore getter never reads PlayerPrefs again.
		BestScore = ReadIntConfig(TypeScore,0);
	}
	
	#endregion
	
	/// <summary>
	/// Returns the 32 lowercase hex digits of the MD5 of the input's UTF-8 bytes.
	/// </summary>
	private string md5 (string input) {
		MD5 md5Hash = MD5.Create();
		// Convert the input string to a byte array and compute the hash.
		byte[] data = System.Text.Encoding.UTF8.GetBytes(input);
		byte[] hash = md5Hash.ComputeHash(data);
		
		// Create a new Stringbuilder to collect the bytes
		// and create a string.
		StringBuilder sBuilder = new StringBuilder();
		
		// Loop through each byte of the hashed data 
		// and format each one as a hexadecimal string.
		for (int i = 0; i < hash.Length; i++)
		{
			sBuilder.Append(hash[i].ToString("x2"));
		}
		// Return the hexadecimal string.
		return sBuilder.ToString();
	}
	
	public string ReadConfig(string type,string defaultValue)
	{
		Debug.Log("Enter ReadConfig!");
		string value = PlayerPrefs.GetString("key_"+type,defaultValue);
		// The hash lives in a second key, "key_" + type + "_s", beside the value's key.
		string codeMd5 = PlayerPrefs.GetString("key_"+type+"_s",string.Empty);
		// An absent value takes defaultValue and an absent hash is empty, which never equals a
		// 32-digit hex string, so missing and edited entries both fall back to the default.
		if(md5(iemi+value+iemi) == codeMd5)
		{
			Debug.Log("Enter ReadConfig! value = " + value);
			return value;
		}
		else
		{
			Debug.Log("Fail To Enter ReadConfig!");
			return defaultValue;
		}
	}
	public int ReadIntConfig(string type,int defaultValue)
	{
		Debug.Log("Enter ReadIntConfig!");
		// The default is passed as text so a failed check parses back to the same number; a signed
		// value that is not an integer makes int.Parse throw.
		return int.Parse(ReadConfig(type,string.Empty+defaultValue));
	}
	public float ReadFloatConfig(string type,float defaultValue)
	{
		return float.Parse(ReadConfig(type,string.Empty+defaultValue));
	}
	public bool ReadBoolConfig(string type,bool defaultValue)
	{
		// bool.Parse accepts the "True" or "False" text that WriteBoolConfig stores.
		return bool.Parse(ReadConfig(type,string.Empty+defaultValue));
	}
	
	
	
	public void WriteConfig(string type,string value)
	{
		PlayerPrefs.SetString("key_"+type,value);
		// Both keys must be written for ReadConfig to accept the value.
		PlayerPrefs.SetString("key_"+type+"_s",md5(iemi+value+iemi));
	}
	public void WriteFloatConfig(string type,float value)
	{
		WriteConfig(type,string.Empty+value);
	}
	public void WriteIntConfig(string type,int value)
	{
		WriteConfig(type,string.Empty+value);
	}
	public void WriteBoolConfig(string type,bool value)
	{
		WriteConfig(type,value+string.Empty);
	}
	
	public void RemoveConfig(string type)
	{
		// Removes the value and its hash together so no orphaned hash remains.
		PlayerPrefs.DeleteKey("key_"+type);
		PlayerPrefs.DeleteKey("key_"+type+"_s");
	}
	
	
	#region
	private void MigrateCofig()
	{
		// A zero best score skips everything below, including the wipe.
		int bestScore = PlayerPrefs.GetInt("BestScore",0);
		
		if(bestScore == 0)
		{
			return;
		}
		
		string effect = string.Empty + PlayerPrefs.GetInt("Sound",1);
		string asBall = string.Empty + PlayerPrefs.GetInt("AutoSaveBall",0);
		string asScore = string.Empty + PlayerPrefs.GetInt("AutoSaveScore",0);
		string asPosX = string.Empty + PlayerPrefs.GetFloat("AutoSaveBallPosX",0);
		
		
		// Copies the grid into memory first because DeleteAll below erases these keys too; for
		// example i=3, j=8 reads "AS38".
		int[][] status = new int[ColumnCount][];
		for(int i = 0;i < ColumnCount;i++)
		{
			status[i] = new int[RowCount];
			for(int j = 0;j < RowCount;j++)
			{
				string key = "AS" + i + j;
				status[i][j] = PlayerPrefs.GetInt(key,0);
			}
		}
		
		// Removes every PlayerPrefs entry, not only those read above.
		PlayerPrefs.DeleteAll();
		
		WriteConfig(TypeScore,string.Empty + bestScore);
		WriteConfig(TypeEffect,effect);
		WriteConfig(TypeASBall,asBall);
		WriteConfig(TypeASScore,asScore);
		WriteConfig(TypeASBallPox,asPosX);
		// Each cell is rewritten as a signed entry under the TypeASBallStatus key for the same
		// indexes.
		for(int i = 0;i < ColumnCount;i++)
		{
			for(int j = 0;j < RowCount;j++)
			{
				string key = TypeASBallStatus + i + j;
				WriteIntConfig(key,status[i][j]);
			}
		}
	}
	
	#endregion
	
	public bool IsGameContinue
	{
		get{
			// Any signed saved score above zero counts as a game that can be continued.
			return ReadIntConfig(TypeASScore,0) > 0;
		}
	}
	
	private int _bestScore;
	public int BestScore
	{
		get{
			return _bestScore;
		}
		set{
			// Updates the cache and writes through, so the signed entry always matches the cached
			// value.
			_bestScore = value;
			WriteIntConfig(TypeScore,_bestScore);
		}
	}
	
	
	public int AutoSaveBall
	{
		get{
			return ReadIntConfig(TypeASBall,0);
		}
		set{
			WriteIntConfig(TypeASBall,value);
		}
	}
	
	public int AutoSaveScore
	{
		get{
			return ReadIntConfig(TypeASScore,0);
		}
		set{
			WriteIntConfig(TypeASScore,value);
		}
	}
	
	public int AutoSaveCheckPoint
	{
		get{
			// Reads -1 when no valid checkpoint is stored.
			return ReadIntConfig(TypeASCheckPoint, -1);
		}
		set{
			WriteIntConfig(TypeASCheckPoint, value);
		}
	}
	
	public int AutoSaveReliveTimes
	{
		get{
			return ReadIntConfig(TypeASReliveTimes, 0);
		}
		set{
			WriteIntConfig(TypeASReliveTimes, value);
		}
	}
	
	public float AutoSaveBallPosX
	{
		get{
			return ReadFloatConfig(TypeASBallPox,0f);
		}
		set{
			WriteFloatConfig(TypeASBallPox,value);
		}
	}
	
	/// <summary>
	/// Resets ball, score, position and every grid cell; checkpoint and relive times keep their
	/// stored values.
	/// </summary>
	public void ClearAllData()
	{
		AutoSaveBall = 0;
		AutoSaveScore = 0;
		AutoSaveBallPosX = 0;
		
		for(int i = 0;i < ColumnCount;i++)
		{
			for(int j = 0;j <RowCount;j++)
			{
				string key = TypeASBallStatus + i + j;
				WriteIntConfig(key,0);
			}
		}
	}
	
	public int GetASNumber(int row,int hang)
	{
		// No separator between the indexes, so keys stay unique only while both are single digits,
		// as in the 7 by 9 loops; for example (2,5) gives "asBallStatus25".
		string property = TypeASBallStatus + row + hang;
		return ReadIntConfig(property,0);
	}
	public void SetASNumber(int row,int hang,int number)
	{
		string property = TypeASBallStatus + row + hang;
		WriteIntConfig(property,number);
	}

    public int PlayTimeTrack
    {
        get
        {
            return ReadIntConfig(TypePlayTime, 0);
        }
        set
        {
            WriteIntConfig(TypePlayTime, value);
        }
    }

    public bool IsRate
    {
        get
        {
            return ReadBoolConfig(TypeIsRate, false);
        }
        set
        {
            WriteBoolConfig(TypeIsRate, value);

        }
    }

	public string Degree
	{
		get {
			// Plain entry with no hash; returns an empty string when absent.
			return PlayerPrefs.GetString ("degree");
		}
		set {
			PlayerPrefs.SetString("degree", value);
		}
	}

	public int StarNum {
		get {
			// Plain entry with no hash; returns 0 when absent.
			return PlayerPrefs.GetInt("starNum");
		}
		set {
			PlayerPrefs.SetInt("starNum", value);
		}
	}
}

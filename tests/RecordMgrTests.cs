using System.Reflection;
using UnityEngine;
using Xunit;
using XFramework;

public class RecordMgrTests
{
    private static RecordMgr Start()
    {
        typeof(XSingleton<RecordMgr>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        RecordMgr record = RecordMgr.Instance;
        record.Create();
        return record;
    }

    [Fact]
    public void RecordMgrMigratesAnOldSaveOnceIntoCheckedSettings()
    {
        using (GameRun game = new GameRun())
        {
            PlayerPrefs.SetInt("BestScore", 42);
            PlayerPrefs.SetInt("Sound", 0);
            PlayerPrefs.SetInt("AutoSaveBall", 5);
            PlayerPrefs.SetInt("AutoSaveScore", 7);
            PlayerPrefs.SetFloat("AutoSaveBallPosX", 1.5f);
            PlayerPrefs.SetInt("AS34", 9);
            RecordMgr record = Start();
            Assert.Equal(42, record.BestScore);
            Assert.Equal(0, record.ReadIntConfig(RecordMgr.TypeEffect, 1));
            Assert.Equal(5, record.AutoSaveBall);
            Assert.True(record.IsGameContinue);
            Assert.Equal(1.5f, record.AutoSaveBallPosX);
            Assert.Equal(9, record.GetASNumber(3, 4));
            Assert.False(PlayerPrefs.HasKey("BestScore") || PlayerPrefs.HasKey("AS34"));

            // The version is saved: a later start does not migrate again.
            PlayerPrefs.SetInt("BestScore", 99);
            Assert.Equal(42, Start().BestScore);
            Assert.True(PlayerPrefs.HasKey("BestScore"));
        }
    }

    [Fact]
    public void RecordMgrReadsTheDefaultWhenTheCheckValueDoesNotMatch()
    {
        using (GameRun game = new GameRun())
        {
            // No old best score: nothing is migrated and other keys stay.
            PlayerPrefs.SetInt("Sound", 0);
            RecordMgr record = Start();
            Assert.True(PlayerPrefs.HasKey("Sound"));
            Assert.Equal(0, record.BestScore);

            record.IsRate = true;
            record.AutoSaveCheckPoint = 12;
            record.SetASNumber(6, 8, 3);
            Assert.True(record.IsRate);
            Assert.Equal(12, record.AutoSaveCheckPoint);
            Assert.Equal(3, record.GetASNumber(6, 8));

            PlayerPrefs.SetString("key_" + RecordMgr.TypeASCheckPoint, "50");
            Assert.Equal(-1, record.AutoSaveCheckPoint);
            PlayerPrefs.DeleteKey("key_" + RecordMgr.TypeIsRate + "_s");
            Assert.False(record.IsRate);
            record.RemoveConfig(RecordMgr.TypeASBallStatus + 6 + 8);
            Assert.Equal(0, record.GetASNumber(6, 8));
            record.ClearAllData();
            Assert.False(record.IsGameContinue);
        }
    }
}

/*
 * Tests RecordMgr. On first boot it moves old plain PlayerPrefs keys into "key_" settings and
 * removes the old keys. It then refuses to migrate again, and falls back to defaults when a value
 * no longer matches its check.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using XFramework;

public class RecordMgrTests
{
    [Fact]
    public void TheStartMigratesAnOldSaveOnceIntoCheckedSettings()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        // The path variable is set before the old keys are written, and the same folder is passed
        // to GameRun.
        Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, folder);
        PlayerPrefs.SetInt("BestScore", 42);
        PlayerPrefs.SetInt("Sound", 0);
        PlayerPrefs.SetInt("AutoSaveBall", 5);
        PlayerPrefs.SetInt("AutoSaveScore", 7);
        PlayerPrefs.SetFloat("AutoSaveBallPosX", 1.5f);
        // "AS34" is the old key that GetASNumber(3, 4) reads after migration.
        PlayerPrefs.SetInt("AS34", 9);
        using (GameRun game = new GameRun(folder))
        {
            RecordMgr record = XSingleton<RecordMgr>.Instance;
            // The migrated best score is stored as the string "42" under the new key.
            Assert.Equal("42", PlayerPrefs.GetString("key_" + RecordMgr.TypeScore));
            Assert.Equal(42, record.BestScore);
            // The old Sound value 0 becomes the TypeEffect setting, so the default 1 is not used.
            Assert.Equal(0, record.ReadIntConfig(RecordMgr.TypeEffect, 1));
            Assert.Equal(5, record.AutoSaveBall);
            Assert.True(record.IsGameContinue);
            Assert.Equal(1.5f, record.AutoSaveBallPosX);
            Assert.Equal(9, record.GetASNumber(3, 4));
            // Migration deletes the old keys.
            Assert.False(PlayerPrefs.HasKey("BestScore") || PlayerPrefs.HasKey("AS34"));

            // The version is saved: a later start does not migrate again.
            PlayerPrefs.SetInt("BestScore", 99);
            // The saved version stops a second migration: the old key stays and the best score is
            // still 42.
            game.Restart();
            Assert.Equal(42, record.BestScore);
            Assert.True(PlayerPrefs.HasKey("BestScore"));

            // A hand-edited score fails its check.
            PlayerPrefs.SetString("key_" + RecordMgr.TypeScore, "500");
            game.Restart();
            Assert.Equal(0, record.BestScore);
        }
    }

    [Fact]
    public void RecordMgrReadsTheDefaultWhenTheCheckValueDoesNotMatch()
    {
        using (GameRun game = new GameRun())
        {
            RecordMgr record = XSingleton<RecordMgr>.Instance;
            record.IsRate = true;
            record.AutoSaveCheckPoint = 12;
            record.SetASNumber(6, 8, 3);
            Assert.True(record.IsRate);
            Assert.Equal(12, record.AutoSaveCheckPoint);
            Assert.Equal(3, record.GetASNumber(6, 8));

            // Overwriting the value alone fails the check, so the default -1 is returned.
            PlayerPrefs.SetString("key_" + RecordMgr.TypeASCheckPoint, "50");
            Assert.Equal(-1, record.AutoSaveCheckPoint);
            // Deleting the "_s" key also fails the check, so IsRate reads false.
            PlayerPrefs.DeleteKey("key_" + RecordMgr.TypeIsRate + "_s");
            Assert.False(record.IsRate);
            record.RemoveConfig(RecordMgr.TypeASBallStatus + 6 + 8);
            Assert.Equal(0, record.GetASNumber(6, 8));
            // ClearAllData leaves no game to continue.
            record.ClearAllData();
            Assert.False(record.IsGameContinue);
        }
    }
}

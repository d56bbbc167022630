/*
 * Checks DataRecord's saved progress, each test in a fresh GameRun. The tests cover the per-level
 * best-score table, the finished-level list, and the auto-saved blocks, checkpoint, revive time
 * and score.
 */
using Xunit;

public class DataRecordTests
{
    [Fact]
    public void BestScoresStayHighestFirstWithTiesBelowAndTwentyKept()
    {
        using (GameRun game = new GameRun())
        {
            // AddNewScore returns true while a score enters the table, and equal scores are both
            // kept: 30, 50, 10, 30 reads 50, 30, 30, 10.
            Assert.True(DataRecord.AddNewScore(10001, 30));
            Assert.True(DataRecord.AddNewScore(10001, 50));
            Assert.True(DataRecord.AddNewScore(10001, 10));
            Assert.True(DataRecord.AddNewScore(10001, 30));
            Assert.Equal(new[] { 50, 30, 30, 10, 0 }, DataRecord.GetBestScoreArray(10001)[0..5]);
            // A level with no scores still yields twenty zeros.
            Assert.Equal(new int[20], DataRecord.GetBestScoreArray(20001));
            // The twenty scores 100 to 119 fill every slot and push all earlier scores out.
            for (int score = 100; score < 120; score++)
            {
                DataRecord.AddNewScore(10001, score);
            }
            int[] best = DataRecord.GetBestScoreArray(10001);
            Assert.Equal(20, best.Length);
            Assert.Equal(119, best[0]);
            Assert.Equal(100, best[19]);
            // A score equal to the lowest kept, 100, is refused, so a tie ranks below the scores
            // already stored.
            Assert.False(DataRecord.AddNewScore(10001, 100));
        }
    }

    [Fact]
    public void FinishedLevelsAreKeptOnceInTheOrderFinished()
    {
        using (GameRun game = new GameRun())
        {
            Assert.Empty(DataRecord.FinishedLevelKeys);
            Assert.True(DataRecord.AddFinishedLevel(3));
            Assert.True(DataRecord.AddFinishedLevel(1));
            // Finishing a level twice returns false and keeps its first position.
            Assert.False(DataRecord.AddFinishedLevel(3));
            Assert.Equal(new[] { 3, 1 }, DataRecord.FinishedLevelKeys);
            Assert.True(DataRecord.IsFinishedLevel(1));
            Assert.False(DataRecord.IsFinishedLevel(2));
        }
    }

    [Fact]
    public void SavedBlocksStayInRangeAndCheckpointsSkipRowsZeroAndOne()
    {
        using (GameRun game = new GameRun())
        {
            // The positions 10 and 7 are accepted and read back as the saved pair.
            Assert.True(DataRecord.AutoSaveBlock(10001, 10, 7, 1, 9));
            Assert.Equal(new[] { 1, 9 }, DataRecord.AutoGetBlock(10001, 10, 7));
            // Rejected positions: 11 or -1 as the first value, or 8 as the second; nothing is
            // stored for them.
            Assert.False(DataRecord.AutoSaveBlock(10001, 11, 0, 1, 9));
            Assert.False(DataRecord.AutoSaveBlock(10001, 0, 8, 1, 9));
            Assert.False(DataRecord.AutoSaveBlock(10001, -1, 0, 1, 9));
            // A rejected position reads back as two zeros.
            Assert.Equal(new int[2], DataRecord.AutoGetBlock(10001, 11, 0));
            Assert.True(DataRecord.AutoSaveBlock(10001, 9, 6, 5, 0));
            Assert.True(DataRecord.AutoSaveBlock(20001, 9, 6, 1, 4));
            // Clearing one level leaves the other level's blocks untouched.
            DataRecord.ClearAllSavedBlockData(10001);
            Assert.Equal(new int[2], DataRecord.AutoGetBlock(10001, 9, 6));
            Assert.Equal(new int[2], DataRecord.AutoGetBlock(10001, 10, 7));
            Assert.Equal(new[] { 1, 4 }, DataRecord.AutoGetBlock(20001, 9, 6));

            // -1 stands for no checkpoint saved.
            Assert.Equal(-1, DataRecord.AutoGetCheckPoint(10001));
            DataRecord.AutoSaveCheckPoint(10001, 7);
            DataRecord.AutoSaveCheckPoint(10001, 1);
            DataRecord.AutoSaveCheckPoint(10001, 0);
            // The saves of 1 and 0 were ignored, so 7 remains.
            Assert.Equal(7, DataRecord.AutoGetCheckPoint(10001));
            DataRecord.AutoSaveReviveTime(10001, 0);
            DataRecord.AutoSaveCurrentScore(10001, 12);
            // With a revive time and a score saved, the level counts as continuable.
            Assert.True(DataRecord.AutoGetIsContinue(10001));
            DataRecord.ClearSaveData(10001);
            Assert.False(DataRecord.AutoGetIsContinue(10001));
            // ClearSaveData ends the continue state but keeps the checkpoint and the revive time.
            Assert.Equal(7, DataRecord.AutoGetCheckPoint(10001));
            Assert.Equal(0, DataRecord.AutoGetReviveTime(10001));
            DataRecord.ClearAllSaveData(10001);
            Assert.Equal(-1, DataRecord.AutoGetCheckPoint(10001));
            // ClearAllSaveData resets the checkpoint to -1 and the revive time to 1.
            Assert.Equal(1, DataRecord.AutoGetReviveTime(10001));
        }
    }
}

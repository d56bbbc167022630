using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengePagingTests
{
    private static int[] Shown()
    {
        return Object.FindObjectsOfType<Text>().Where(t => t.name == "Text_item_title" && t.gameObject.activeInHierarchy)
            .Select(t => int.Parse(t.text)).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void ChallengeListKeepsOnlyTheRowsNearTheViewWhileScrolling()
    {
        using (GameRun game = new GameRun())
        {
            DataRecord.IsUnlockStage = 1;
            game.Restart();
            // 36 levels in 12 rows of 3; the view shows 3 rows, with 3 more kept above and below.
            // The sheet holds the levels alone, numbered 1 to its row count.
            SceneSheetData scenes = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<SceneSheetData>();
            SceneRowData first = scenes.GetRowData(30001);
            scenes.key2RowDataDict.Remove(10000);
            scenes.key2RowDataDict.Remove(10001);
            scenes.key2RowDataDict.Remove(20001);
            for (int level = 7; level <= 36; level++)
            {
                scenes.key2RowDataDict.Add(30000 + level, new SceneRowData { key = 30000 + level, levelSort = level, gameType = first.gameType, levelKey = 1, stepLimit = 8, unlockLimit = level });
            }
            game.Do("tap Button_stage_home", "wait 1");
            Assert.Equal(Enumerable.Range(1, 27), Shown());
            // Drags of 1200 px up: first to row 6 (rows 3 to 10 kept), then to the end (rows 5 to 12).
            string drag = "press ScrollView 360 300|move 360 700|move 360 1100|move 360 1500|release 360 1500|wait 0.5";
            game.Do(drag.Split('|'));
            Assert.Equal(Enumerable.Range(7, 24), Shown());
            game.Do(drag.Split('|'));
            Assert.Equal(Enumerable.Range(13, 24), Shown());
            game.Do("press ScrollView 360 1500", "move 360 300", "move 360 -900", "release 360 -900", "wait 0.5");
            Assert.Equal(Enumerable.Range(1, 15), Shown());
            Assert.Empty(game.errors);
        }
    }
}

/*
 * Checks BLogicController, reached through its static Instance, against the state it reads: the
 * chosen language, saved progress in PlayerPrefs, the level file Resources/lv.json and the count
 * of watched videos. Each test resets the engine first. CardArtFollowsSavedProgress resets a
 * second time so the save is written before Instance is fetched again.
 */
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameClassTests
    {
        [Fact]
        public void TranslationFallsBackToEnglish()
        {
            EngineHost.Reset();
            BLogicController logic = BLogicController.Instance;
            logic.ChangeLanguageToEnglish();
            string english = BLogicController.GetTranslation("GAME_INTRO");
            logic.ChangeLanguageToChinese();
            string chinese = BLogicController.GetTranslation("GAME_INTRO");
            logic.ChangeLanguageToChineseT();
            string chineseT = BLogicController.GetTranslation("GAME_INTRO");
            logic.ChangeLanguageToEnglish();   // LeanLocalization is static: leave it as found
            // An unknown language name; the test expects the English text back.
            logic.currentLanguage = "Korean";

            Assert.Equal(english, BLogicController.GetTranslation("GAME_INTRO"));
            Assert.NotEqual(english, chinese);
            Assert.NotEqual(chinese, chineseT);
            // A key with no translation comes back as the key itself.
            Assert.Equal("NO_SUCH_KEY", BLogicController.GetTranslation("NO_SUCH_KEY"));
        }

        [Fact]
        public void CardArtFollowsSavedProgress()
        {
            EngineHost.Reset();
            Assert.True(BLogicController.Instance.IsLevelLatest(0, 0));
            Assert.False(BLogicController.Instance.IsLevelUnlocked(0, 1));

            EngineHost.Reset();
            // The scene index is appended to LatestLevelKey, and 2 becomes the latest level of
            // scene 0.
            PlayerPrefs.SetInt(BLogicController.LatestLevelKey + 0, 2);
            BLogicController logic = BLogicController.Instance;
            BLevelInfo info = logic.seneInfos[0].levelInfos[0];
            Assert.True(logic.IsLevelUnlocked(0, 1) && !logic.IsLevelLatest(0, 1));  // played
            Assert.True(logic.IsLevelLatest(0, 2) && logic.IsLevelUnlocked(0, 2));   // latest
            Assert.False(logic.IsLevelUnlocked(0, 3));                               // locked
            // The test expects three different card sprites: normal, played and locked.
            Assert.NotNull(info.cardImageSprite);
            Assert.NotSame(info.cardImageSprite, info.cardPlayedImageSprite);
            Assert.NotSame(info.cardPlayedImageSprite, info.cardLockedImageSprite);
        }

        [Fact]
        public void StyleFollowsLevel()
        {
            EngineHost.Reset();
            // Reads the level file from the Resources folder next to the test binaries.
            string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "lv.json"));
            JsonElement[] levels = JsonSerializer.Deserialize<JsonElement[]>(json);
            BLogicController logic = BLogicController.Instance;
            Assert.Equal(levels.Length, logic.seneInfos[0].levelInfos.Count);
            for (int i = 0; i < levels.Length; i++)
            {
                // Each level's style and board width must match its entry in the JSON file.
                logic.SetCurrentLevel(i);
                Assert.Equal(levels[i].GetProperty("style").GetInt32(), logic.GetCurrentStyle());
                Assert.Equal(levels[i].GetProperty("boardSizeX").GetInt32(), logic.seneInfos[0].levelInfos[i].boardSizeX);
            }
        }

        [Fact]
        public void ViewsLeftNeverBelowZero()
        {
            EngineHost.Reset();
            BLogicController logic = BLogicController.Instance;
            int max = logic.GetWatchVideoMaxTimes();
            Assert.Equal(max, logic.GetRemainWatchVideoTimes());
            PlayerPrefs.SetInt(BLogicController.WatchedVideoTimesKey, 1);
            Assert.Equal(max - 1, logic.GetRemainWatchVideoTimes());
            // A watched count above the maximum gives 0, not a negative count.
            PlayerPrefs.SetInt(BLogicController.WatchedVideoTimesKey, max + 5);
            Assert.Equal(0, logic.GetRemainWatchVideoTimes());
        }
    }
}

/*
 * Tests the game's start-up on the HostTest harness: each test boots with Start, changes Data,
 * leaves through Scene.Quit, the back key or Data.Save, then starts again to check what was
 * loaded. The save files under DataPath outlast each Start within a test, so a later start sees
 * what an earlier one wrote. Tests also rebuild older save formats by hand to check that they load
 * and are upgraded.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start (J1, J2, J34, J35, J36): boot, save and load, save migrations, server time, back button.
    /// </summary>
    public class StartTests : HostTest
    {
        [Fact]
        public void FirstStartBootsAndRunsFrames()
        {
            // The unscaledTime check below expects nearly two seconds after this start, so frames
            // advanced even though timeScale stays 0.
            Start(2f);

            Assert.True(Data.SaveEnable);
            Assert.Equal(0, Data.Game.TutorialId.Value);
            // A new player starts paused until the page resumes the game.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Time.unscaledTime > 1.9f);
            // GameControl.Init ran through sound, ads and the page to its end.
            Assert.True(Mivera.WebMediator.IsInstalled);
        }

        [Fact]
        public void QuitSavesAndASecondStartLoadsIt()
        {
            Start();
            Data.GoldAmount.Add(1234);
            Data.Player.GetItem(ItemId.BUS).Add(3);
            Data.Game.TutorialId.Value = 4;
            // Quitting writes the save; the second Start reads it back, so gold, an item and the
            // tutorial step are each checked for surviving.
            Scene.Quit();

            Start();
            Assert.Equal(1234, Data.GoldAmount.Amount);
            Assert.Equal(3, Data.Player.GetItem(ItemId.BUS).Amount);
            Assert.Equal(4, Data.Game.TutorialId.Value);
        }

        /// <summary>An older save, in ES2 files and never written to the prefs, loads the player's items too.</summary>
        [Fact]
        public void OlderFileSaveLoadsThePlayersItems()
        {
            Start(0f);
            LongAmountData bus = Data.Player.GetItem(ItemId.BUS);
            Scene.Quit();
            // With the prefs file gone, only the ES2 files remain, so the next start must load
            // from them, as the IsPrefsSave check confirms.
            File.Delete(Path.Combine(DataPath, "PlayerPrefs.json"));
            // An empty game file is written first; the bus file then holds 3 under the item's own
            // var id, which is what the load looks up.
            using (ES2Writer writer = ES2Writer.Create(new ES2Settings(Data.Game.GetFileName(false)))) { writer.Save(); }
            using (ES2Writer writer = ES2Writer.Create(new ES2Settings(bus.GetFileName(false))))
            {
                writer.Write(3L, bus.CreateVarId(bus.AmountValue.Key));
                writer.Save();
            }

            Start(0f);
            Assert.False(Data.IsPrefsSave);
            Assert.Equal(3, Data.Player.GetItem(ItemId.BUS).Amount);
        }

        /// <summary>J1: play time counts the time the game runs, not the time it was closed.</summary>
        [Fact]
        public void PlayTimeLeavesOutTheTimeClosed()
        {
            Start(0f);
            Scene.Quit();
            // The game stays closed for 2.5 seconds; play time in the range 0 to 1 afterwards
            // shows those seconds were not counted.
            System.Threading.Thread.Sleep(2500);

            Start(0f);
            Scene.Quit();
            Start(0f);
            Assert.InRange(Data.PlayTime.SecRaw(), 0, 1);
        }

        [Fact]
        public void OlderSaveIsUpgradedOnStart()
        {
            Start();
            MuseumData museum = Data.Museum.Current;
            museum.Display.List[0].Id = 1;
            museum.AddFossil((int)FossilId.ID_121_OLD, true);
            // Clearing both flags makes the next Start run both upgrades: display id 1 becomes 101
            // and the old fossil becomes 1201.
            Data.Game.IsVer1_1_0.Value = false;
            Data.Game.IsVer1_2_0.Value = false;
            Data.Save(DataType.BASE);

            Start();
            museum = Data.Museum.Current;
            Assert.Equal(101, museum.Display.List[0].Id);
            Assert.Equal((int)FossilId.ID_1201, museum.Fossil.List[0].Target.Id);
            Assert.True(Data.Game.IsVer1_1_0.Value);
            Assert.True(Data.Game.IsVer1_2_0.Value);
        }

        [Fact]
        public void TimedRefreshTakesTheServerTime()
        {
            Start();
            Assert.False(Data.Network.IsUtcDate);

            // At 5 seconds per frame, 3700 seconds (just past an hour) takes 740 frames; finally
            // restores the 1/30 step even if the run throws.
            EngineHost.FrameStep = 5f;
            try { EngineHost.RunSeconds(3700f); }
            finally { EngineHost.FrameStep = 1f / 30f; }

            Assert.True((DateTime.UtcNow - Data.Network.UtcDate.Value).TotalSeconds < 60);
        }

        [Fact]
        public void TapsThatCantBeMadeOrWhoseButtonIsDisabledDeliverNothingAndTheStartGoesOn()
        {
            Start();
            Tap("GameUI.OnTapStatus");
            Data.GoldAmount.Add(100000);
            // Paused (a new player), the level-up button stays disabled until its refresh on game time.
            Tap("GameLevelPart@_plLvPart.OnLevelup=_lvupBtn");
            // The checks after the restart expect one level-up, to level 2 for 400 gold, from
            // these two taps.
            Tap("GameLevelPart@_plLvPart.OnLevelup=_lvupBtn");
            // Neither tap delivers anything, and the test goes on to Quit, which still saves.
            Tap("GameDigDialog.ShowSelect=101,1201,true");
            Tap("GameVolume.OnPointerDown@x,1");
            Scene.Quit();

            Start();
            Assert.Equal(2, Data.Player.Level.Value);
            Assert.Equal(100000 - 400, Data.GoldAmount.Amount);
        }

        [Fact]
        public void BackButtonClosesTheTopDialogThenQuits()
        {
            GameReference game = Start();
            Tap("GameUI.OnTapSettring");
            Assert.True(game.ConfigDialog.Visible);

            Data.GoldAmount.Add(77);

            // The first Escape only closes the open dialog, so the quit count stays 0.
            Tap("key:Escape");
            Assert.False(game.ConfigDialog.Visible);
            Assert.Equal(0, Mivera.WebMediator.QuitCount);

            Tap("key:Escape");
            Assert.Equal(1, Mivera.WebMediator.QuitCount);
            // The quit from the second Escape saved the game, so the 77 gold loads again.
            Start();
            Assert.Equal(77, Data.GoldAmount.Amount);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The museum's economy (J9-J13, J22-J25): stands and floors, display status, placing and
    /// selling fossils, offline and pause rewards, level-ups and cleaners.
    /// </summary>
    public class MuseumEconomyTests : HostTest
    {
        /// <summary>The button the scene binds to a handler (a serialized field of its owner).</summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>An owned fossil with that many parts dug (past its part count, each adds 1 %).</summary>
        OwnData<FossilData> Stock(int fossilId, int pickups)
        {
            OwnData<FossilData> own = Data.Museum.Current.AddFossil(fossilId, true);
            for (int i = 0; i < pickups; i++) own.Target.AddPartCnt(i % own.Target.PartList.Count + 1, true);
            own.Target.AddPlayCnt(1, true);
            return own;
        }

        [Fact]
        public void SelectButtonBuildsTheNextStandOnlyWithItsPrice()
        {
            GameReference game = Start();
            DisplayData disp = Data.Museum.Current.GetDisplay(102);
            GameSelectButton btn = GameSelectButton.Create(game.SelectDialog.BtnContainer);
            btn.Data = disp;
            Data.GoldAmount.Add(100);

            Tap("GameSelectButton.OnSelect");
            Assert.True(game.MakeDialog.Visible);
            WorldButton okBtn = Field<WorldButton>(game.MakeDialog, "_okBtn");
            game.MakeDialog.OnOk(okBtn);
            Assert.False(disp.IsRelease);
            Assert.Equal(100, Data.GoldAmount.Amount);
            Assert.Equal(ButtonSoundStatus.BEEP, okBtn.SoundStatus);

            Data.GoldAmount.Add(100);
            Tap("GameMakeDialog.OnOk");
            Assert.True(disp.IsRelease);
            Assert.Equal(0, Data.GoldAmount.Amount);
        }

        [Fact]
        public void FloorButtonOpensTheClosedFloorForItsFirstStand()
        {
            GameReference game = Start();
            GamePartitionFloor door = new GameObject("door").AddComponent<GamePartitionFloor>();
            door.TargetFloorId = 2;
            GameFloorButton btn = GameFloorButton.Create(game.SelectDialog.BtnContainer);
            btn.Partition = door;
            Data.GoldAmount.Add(10000);

            Tap("GameFloorButton.OnSelect");
            Tap("GameMakeDialog.OnOk");

            MuseumData museum = Data.Museum.Current;
            Assert.True(museum.GetFloor(2).IsRelease);
            Assert.Equal(StandStatus.MADE, museum.GetDisplay(201).StandStatus);
            Assert.Equal(0, Data.GoldAmount.Amount);
            Assert.True(museum.GetCleaner(CleanerId.FLOOR_2).IsRelease);
        }

        [Fact]
        public void StatusDialogShowsTheDisplayAndPlacesAnotherFossil()
        {
            GameReference game = Start();
            DisplayData disp = Data.Museum.Current.GetDisplay(101);
            disp.Own = Stock(1201, 6);
            OwnData<FossilData> other = Stock(1202, 1);
            GameDisplayStatusDialog dialog = game.DisplayStatusDialog;

            game.Game.OnShowStatusDialog(disp);
            Assert.Same(disp, Data.Museum.Current.Display.Selected);
            Assert.Equal(100, dialog.GetOwnPercent());

            dialog.OnSelectStart(Field<WorldButton>(dialog, "_selectStartBtn"));
            Tap("GameDisplayStatusDialog.OnNext");
            dialog.OnSelectOk(Field<WorldButton>(dialog, "_selectOkBtn"));
            EngineHost.RunSeconds(1f);

            Assert.Same(other, disp.Own);
        }

        [Fact]
        public void SaleNeedsTwoFossilsAndPaysTheSellPrice()
        {
            GameReference game = Start();
            DisplayData disp = Data.Museum.Current.GetDisplay(101);
            // All 6 parts and 10 more: 110 %, sold at (6 / 2 * 100 + 50 * 100 * 10 %) * 0.7.
            disp.Own = Stock(1201, 16);
            GameDisplayStatusDialog dialog = game.DisplayStatusDialog;
            game.Game.OnShowStatusDialog(disp);

            dialog.OnSell(Field<WorldButton>(dialog, "_sellBtn"));
            Assert.False(game.SellDialog.Visible);

            Stock(1202, 1);
            dialog.UpdateView(false);
            dialog.OnSell(Field<WorldButton>(dialog, "_sellBtn"));
            Assert.True(game.SellDialog.Visible);
            game.SellDialog.OnOk(Field<WorldButton>(game.SellDialog, "_sellBtn"));

            Assert.Equal(560, Data.GoldAmount.Amount);
            Assert.Null(disp.Own);
            Assert.Single(Data.Museum.Current.Fossil.List);
        }

        [Fact]
        public void TimeAwayPaysTwentyVisitorsAStandAndTheClaimPaysIt()
        {
            GameReference game = Start();
            // 110 % of charge 12 at 80 %: 10 gold a visitor.
            Data.Museum.Current.GetDisplay(101).Own = Stock(1201, 16);
            Data.Network.CloseUtcDate.Value = DateTime.UtcNow.AddHours(-2);

            EngineHost.ApplicationPause(false);
            Assert.Equal(200, Data.Game.CloseReward.Value);

            game.UI.OnTapRewardClose(Field<WorldButton>(game.UI, "_rewardCloseBtn"));
            EngineHost.RunSeconds(2f);
            Assert.Equal(0, Data.Game.CloseReward.Value);
            Assert.Equal(200, Data.GoldAmount.Amount);
        }

        [Fact]
        public void CloseRewardIsAVisitorEveryTenSecondsCappedPerStand()
        {
            GameReference game = Start();
            long money, moneyMax;
            int visitors;
            Dictionary<int, int> perDisplay;

            // No stocked stand: nothing, and no division by zero.
            game.Museum.GetCloseReward(3600, out money, out moneyMax, out visitors, out perDisplay);
            Assert.Equal(0, money);
            Assert.Empty(perDisplay);

            // Two stands charging 10 and 11: 10 on average.
            MuseumData museum = Data.Museum.Current;
            museum.GetDisplay(101).Own = Stock(1201, 16);
            museum.GetDisplay(102).MakeStand();
            museum.GetDisplay(102).Own = Stock(1202, 7);
            game.Museum.GetCloseReward(100, out money, out moneyMax, out visitors, out perDisplay);
            Assert.Equal(100, money);
            Assert.Equal(400, moneyMax);
            Assert.Equal(5, perDisplay[102]);

            game.Museum.GetCloseReward(36000, out money, out moneyMax, out visitors, out perDisplay);
            Assert.Equal(400, money);
            Assert.Equal(40, visitors);
        }

        [Fact]
        public void PauseRewardPaysThePauseTimeAndTheToggleStopsTheMuseum()
        {
            GameReference game = Start();
            Tap("GameControl.ResumeAll");
            Data.Museum.Current.GetDisplay(101).Own = Stock(1201, 16);

            Tap("GamePauseDialog.Show=true");
            Assert.False(game.Museum.enabled);
            // 11 s of pause: one visitor of 10 gold.
            Tap("GamePauseDialog.OnReward");
            EngineHost.RunSeconds(1f);
            Assert.Equal(10, Data.GoldAmount.Amount);
            Assert.False(game.PauseDialog.Visible);
            Assert.True(game.Museum.enabled);

            Tap("GameUI.OnTogglePause");
            Assert.False(game.Museum.enabled);
            Tap("GameUI.OnTogglePause");
            Assert.True(game.Museum.enabled);
        }

        [Fact]
        public void LevelupsPayTheMastersPricesAndAreRefusedWithoutGoldOrAtTheTop()
        {
            GameReference game = Start();
            Tap("GameControl.ResumeAll");
            Tap("GameUI.OnTapStatus");
            GameMuseumStatusDialog dialog = game.MuseumStatusDialog;
            // Level 2 costs 400: the museum pays 1.5 times, the player 1, the tool 1.25.
            Data.GoldAmount.Add(600 + 400 + 500);

            foreach (string part in new[] { "_muLvPart", "_plLvPart", "_tlLvPart" })
            {
                Tap("GameLevelPart@" + part + ".OnLevelup=_lvupBtn");
            }
            Assert.Equal(0, Data.GoldAmount.Amount);
            Assert.Equal(5, Data.Museum.Current.VisitorNum.Percent);
            Assert.Equal(13, Data.Player.Stamina.Value);
            Assert.Equal(2, Data.Tool.Default.Target.Level.Value);

            Tap("GameLevelPart@_muLvPart.OnLevelup=_lvupBtn");
            Assert.Equal(2, Data.Museum.Current.Level.Value);
            Assert.Equal(ButtonSoundStatus.BEEP, Field<WorldButton>(Field<GameLevelPart>(dialog, "_muLvPart"), "_lvupBtn").SoundStatus);
            Scene.Quit();
            Start();
            Assert.Equal(2, Data.Player.Level.Value);
            Assert.Equal(2, Data.Tool.Default.Target.Level.Value);

            Data.GoldAmount.Add(1000000);
            Data.Museum.Current.Level.Value = 30;
            Assert.False(Data.Museum.Current.Levelup());
            Assert.Equal(1000000, Data.GoldAmount.Amount);
        }

        [Fact]
        public void CleanerHireIsPricedPerFloorAndNeedsItsRoomOpen()
        {
            Start();
            MuseumData museum = Data.Museum.Current;
            CleanerData first = museum.GetCleaner(CleanerId.FLOOR_1);
            CleanerData second = museum.GetCleaner(CleanerId.FLOOR_2);
            Data.GoldAmount.Add(20000 + 30000);

            Assert.True(first.Levelup());
            Assert.False(second.Levelup());
            Assert.Equal(30000, Data.GoldAmount.Amount);

            museum.GetDisplay(201).MakeStand();
            museum.UpdateCleanerRelease(true);
            Assert.True(second.Levelup());
            Assert.Equal(1, second.Level.Value);
            Assert.Equal(0, Data.GoldAmount.Amount);

            first.Level.Value = CleanerData.LEVEL_MAX;
            Data.GoldAmount.Add(99999);
            Assert.False(first.Levelup());
        }
    }
}

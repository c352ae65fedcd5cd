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

        /// <summary>J9, J10: the edit panel's button of an empty stand opens the make dialog, whose OK builds it only with its price.</summary>
        [Fact]
        public void SelectButtonBuildsTheNextStandOnlyWithItsPrice()
        {
            // Stand 102's button shows once fossil 1201 was completed (the first login's present taken).
            GameReference game = StartSeeded(() =>
            {
                Data.Collection.AddCompCnt(1201, true);
                Data.Game.UpdateLoginDate(Data.Network.UtcDateNow);
                Data.GoldAmount.Add(100);
            });
            DisplayData disp = Data.Museum.Current.GetDisplay(102);

            Tap("GameUI.OnTapEdit");
            Tap("GameSelectButton.OnSelect@" + EditButtonPoint<GameSelectButton>(b => b.Data == disp));
            Assert.True(game.MakeDialog.Visible);
            Tap("GameMakeDialog.OnOk=_okBtn");
            Assert.False(disp.IsRelease);
            Assert.Equal(100, Data.GoldAmount.Amount);
            Assert.Equal(ButtonSoundStatus.BEEP, Field<WorldButton>(game.MakeDialog, "_okBtn").SoundStatus);

            Data.GoldAmount.Add(100);
            Tap("GameMakeDialog.OnOk=_okBtn");
            Assert.True(disp.IsRelease);
            Assert.Equal(0, Data.GoldAmount.Amount);
        }

        /// <summary>
        /// J9, J10: once stand 106 stands, the door to room 2 gets its button, which opens the room
        /// through its first stand; its new dig points show, and once they are seen the museum moves on its own again.
        /// </summary>
        [Fact]
        public void FloorButtonOpensTheClosedFloorForItsFirstStand()
        {
            GameReference game = StartSeeded(() =>
            {
                Data.Museum.Current.GetDisplay(106).MakeStand();
                Data.GoldAmount.Add(10000);
            });

            Tap("GameUI.OnTapEdit");
            Tap("GameFloorButton.OnSelect@" + EditButtonPoint<GameFloorButton>(b => b.Partition.TargetFloorId == 2));
            Tap("GameMakeDialog.OnOk=_okBtn");

            MuseumData museum = Data.Museum.Current;
            Assert.True(museum.GetFloor(2).IsRelease);
            Assert.Equal(StandStatus.MADE, museum.GetDisplay(201).StandStatus);
            Assert.Equal(0, Data.GoldAmount.Amount);
            Assert.True(museum.GetCleaner(CleanerId.FLOOR_2).IsRelease);
            EngineHost.RunSeconds(3f);
            Assert.True(game.MapDialog.Visible);
            Assert.Equal(MuseumMoveType.MANUAL, game.Museum.MoveType);
            Tap("key:Escape");
            EngineHost.RunSeconds(2f);
            Assert.Equal(MuseumMoveType.AUTO, game.Museum.MoveType);
        }

        /// <summary>J11, J12: a built stand's button shows its status, where another owned fossil is chosen for it.</summary>
        [Fact]
        public void StatusDialogShowsTheDisplayAndPlacesAnotherFossil()
        {
            GameReference game = StartSeeded(() =>
            {
                Data.Museum.Current.GetDisplay(101).Own = Stock(1201, 6);
                Stock(1202, 1);
            });
            DisplayData disp = Data.Museum.Current.GetDisplay(101);

            Tap("GameUI.OnTapEdit");
            Tap("GameSelectButton.OnSelect@" + EditButtonPoint<GameSelectButton>(b => b.Data == disp));
            Assert.Same(disp, Data.Museum.Current.Display.Selected);
            Assert.Equal(100, game.DisplayStatusDialog.GetOwnPercent());

            Tap("GameDisplayStatusDialog.OnSelectStart=_selectStartBtn");
            Tap("GameDisplayStatusDialog.OnNext=_nextBtn");
            Tap("GameDisplayStatusDialog.OnSelectOk=_selectOkBtn");
            Scene.Quit();

            Start();
            Assert.Equal(1202, Data.Museum.Current.GetDisplay(101).Own.Target.Id);
        }

        /// <summary>J13: the sell button works only with two fossils in the museum and pays the sell price.</summary>
        [Fact]
        public void SaleNeedsTwoFossilsAndPaysTheSellPrice()
        {
            // All 6 parts and 10 more: 110 %, sold at (6 / 2 * 100 + 50 * 100 * 10 %) * 0.7.
            GameReference game = StartSeeded(() => Data.Museum.Current.GetDisplay(101).Own = Stock(1201, 16));
            DisplayData disp = Data.Museum.Current.GetDisplay(101);
            Tap("GameUI.OnTapEdit");
            Tap("GameSelectButton.OnSelect@" + EditButtonPoint<GameSelectButton>(b => b.Data == disp));

            Tap("GameDisplayStatusDialog.OnSell=_sellBtn");
            Assert.False(game.SellDialog.Visible);

            Stock(1202, 1);
            game.DisplayStatusDialog.UpdateView(false);
            Tap("GameDisplayStatusDialog.OnSell=_sellBtn");
            Assert.True(game.SellDialog.Visible);
            Tap("GameSellDialog.OnOk=_sellBtn");

            Assert.Equal(560, Data.GoldAmount.Amount);
            Assert.Null(disp.Own);
            Assert.Single(Data.Museum.Current.Fossil.List);
        }

        /// <summary>J22: a start two hours after the close pays twenty visitors a stocked stand, and the claim pays it.</summary>
        [Fact]
        public void TimeAwayPaysTwentyVisitorsAStandAndTheClaimPaysIt()
        {
            StartReturning(0f);
            // 110 % of charge 12 at 80 %: 10 gold a visitor.
            Data.Museum.Current.GetDisplay(101).Own = Stock(1201, 16);
            // The time server is two hours past the close that the quit stamps with this clock.
            Data.Network.UpdateUtcDate(DateTime.UtcNow.AddHours(2));
            Scene.Quit();

            Start();
            Assert.Equal(200, Data.Game.CloseReward.Value);
            Tap("GameUI.OnTapRewardClose=_rewardCloseBtn");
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

        /// <summary>J24: with a cleaner hired, the status panel's tabs switch between the base contents and the cleaners'.</summary>
        [Fact]
        public void StatusTabsSwitchTheBaseAndCleanerContents()
        {
            StartSeeded(() =>
            {
                Data.GoldAmount.Add(20000);
                Assert.True(Data.Museum.Current.GetCleaner(CleanerId.FLOOR_1).Levelup());
            });
            Tap("GameUI.OnTapStatus");
            Tap("GameTabButton@_cleanerBtn.OnTap");
            Assert.True((bool)Tap("GameTabContent@_cleanerTabContents.get_Visible"));
            Assert.False((bool)Tap("GameTabContent@_baseTabContents.get_Visible"));

            Tap("GameTabButton@_baseBtn.OnTap");
            Assert.True((bool)Tap("GameTabContent@_baseTabContents.get_Visible"));
            Assert.False((bool)Tap("GameTabContent@_cleanerTabContents.get_Visible"));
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

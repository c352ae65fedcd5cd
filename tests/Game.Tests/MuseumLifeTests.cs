using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Museum life (J3 to J8, J39): opening and tutorial, visitors' coins, catching and sweeping
    /// them, moving between rooms, animals and the doctor. The rooms are only in the scene, so the
    /// jobs are followed up to them and these tests hold the rules they rest on.
    /// </summary>
    public class MuseumLifeTests : HostTest
    {
        /// <summary>J4: each trigger moves the tutorial on only at its own step (2 edit, 3 stand, 7 status).</summary>
        [Fact]
        public void TutorialStepMovesOnlyOnItsOwnTrigger()
        {
            GameReference game = StartReturning();
            Tap("GameControl.ResumeAll");
            Data.Game.TutorialId.Value = 2;

            Tap("GameUI.OnTapStatus");
            Assert.Equal(2, Data.Game.TutorialId.Value);
            Tap("key:Escape");
            Tap("GameUI.OnTapEdit");
            Assert.Equal(3, Data.Game.TutorialId.Value);

            Tap("GameSelectButton.OnSelect@" + EditButtonPoint<GameSelectButton>(b => b.Data.Id == 101));
            Assert.Equal(4, Data.Game.TutorialId.Value);
            Assert.True(game.DisplayStatusDialog.Visible);
        }

        /// <summary>
        /// J3, J6, J4: the opening, skipped, ends with the doctor's 1000-gold bag and tutorial step 1;
        /// a press beside the bag catches nothing, a press on it catches it, which pays its gold,
        /// moves the tutorial on and is saved.
        /// </summary>
        [Fact]
        public void SkippedOpeningLeavesTheBagThatAPressCatches()
        {
            GameReference game = Start();
            Tap("GameControl.ResumeAll");
            EngineHost.RunSeconds(10f);
            Tap("GameTutorial.OnSkipOpening");
            EngineHost.RunSeconds(30f);
            Assert.Equal(1, Data.Game.TutorialId.Value);
            GameMoney bag = Assert.Single(game.Museum.Root.MoneyList);
            Tap("@" + ScreenPoint(bag.transform.position + new Vector3(0f, 100f, 0f)));
            Assert.Equal(0, Data.GoldAmount.Amount);

            Tap("@" + ScreenPoint(bag.transform.position));
            EngineHost.RunSeconds(2f);
            Assert.Equal(1000, Data.GoldAmount.Amount);
            Assert.Equal(2, Data.Game.TutorialId.Value);
            Scene.Quit();

            Start();
            Assert.Equal(1000, Data.GoldAmount.Amount);
        }

        /// <summary>
        /// J3: a skip in the second's pause between the walk back to the door and the title ends the
        /// opening without the title.
        /// </summary>
        [Fact]
        public void OpeningSkippedJustBeforeTheTitleShowsNoTitle()
        {
            GameReference game = Start();
            Tap("GameControl.ResumeAll");
            EngineHost.RunSeconds(20f);
            Transform player = game.Museum.Player.transform;
            float doorX = player.position.x;
            EngineHost.RunSeconds(15f);
            for (int i = 0; i < 100 && Mathf.Abs(player.position.x - doorX) > 0.01f; i++) EngineHost.RunSeconds(0.1f);
            Tap("GameTutorial.OnSkipOpening");
            EngineHost.RunSeconds(30f);

            Assert.Equal(1, Data.Game.TutorialId.Value);
            Assert.False(game.TitleDialog.Visible);
        }

        /// <summary>J7: a coin a cleaner sweeps pays once, even if a tap reaches it in flight.</summary>
        [Fact]
        public void CoinSweptByACleanerPaysOnce()
        {
            Start();
            GameMoney coin = GameMoney.Create(40, MoneyType.MONEY, null);
            coin.RunShow(false);
            Transform cleaner = new GameObject("Cleaner").transform;
            cleaner.position = new Vector3(60f, 0f, 0f);

            coin.RunCleanCatch(cleaner, new Vector2(0f, 200f));
            coin.RunCatch(new Vector2(0f, 200f));
            EngineHost.RunSeconds(2f);

            Assert.Equal(40, Data.GoldAmount.Amount);
        }

        /// <summary>
        /// J5, J1, J2: visitors tour a stocked stand and drop coins there, none while its fossil is
        /// at 0 %; the coins lying on the floor come back on the next start.
        /// </summary>
        [Fact]
        public void VisitorsDropCoinsAtStockedStandsAndTheyComeBack()
        {
            GameMuseumRoom room = StartSeeded(() => Data.Museum.Current.GetDisplay(101).Own = Data.Museum.Current.AddFossil((int)FossilId.ID_1201, true)).Museum.Root;
            EngineHost.RunSeconds(60f);
            Assert.Empty(room.MoneyList);

            Data.Museum.Current.GetDisplay(101).Own.Target.OwnPercent.Value = 80;
            Scene.Quit();
            room = Start(0f).Museum.Root;
            Tap("GameControl.ResumeAll");
            EngineHost.RunSeconds(60f);
            int coins = room.MoneyList.Count;
            Assert.True(0 < coins);
            Assert.All(room.MoneyList, money => Assert.Equal(101, money.JoinedDisplay.DisplayId));
            Scene.Quit();

            Assert.Equal(coins, Start().Museum.Root.MoneyList.Count);
        }

        /// <summary>
        /// J5: visitors come in at the museum's rate, VisitorNum a minute of the clock, not of the
        /// frames (a level-30 museum: 20 at +145 %, one every 1.2 s).
        /// </summary>
        [Fact]
        public void VisitorsComeInAtTheMuseumsRate()
        {
            StartSeeded(() => Data.Museum.Current.Level.Value = 30);
            MuseumData museum = Data.Museum.Current;
            double perSecond = museum.VisitorNum.Value * (100 + museum.VisitorNum.Percent) * 0.01 / 60;
            long before = museum.VistorCnt.Value;
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < 8) EngineHost.RunSeconds(0.1f);

            Assert.True(0.75 * perSecond * clock.Elapsed.TotalSeconds < museum.VistorCnt.Value - before);
        }

        /// <summary>J25, J7: a cleaner hired from the status panel sweeps the coins that visitors dropped into the gold; the panel levels it up.</summary>
        [Fact]
        public void HiredCleanerSweepsTheCoinsIntoTheGold()
        {
            GameMuseumRoom room = StartSeeded(() =>
            {
                OwnData<FossilData> own = Data.Museum.Current.AddFossil((int)FossilId.ID_1201, true);
                own.Target.OwnPercent.Value = 80;
                Data.Museum.Current.GetDisplay(101).Own = own;
                Data.GoldAmount.Add(20000 + 12000);
            }).Museum.Root;
            EngineHost.RunSeconds(60f);
            List<GameMoney> coins = room.MoneyList.ToList();
            Assert.NotEmpty(coins);

            Tap("GameUI.OnTapStatus");
            Tap("GameLevelCleanerPart@_cleaner1Part.OnLevelup=_lvupBtn");
            Assert.Equal(12000, Data.GoldAmount.Amount);
            EngineHost.RunSeconds(150f);
            Assert.Empty(room.MoneyList.Intersect(coins));
            long gold = Data.GoldAmount.Amount;
            Assert.True(12000 + coins.Sum(money => (long)money.Gold) <= gold);

            Tap("GameUI.OnTapStatus");
            Tap("GameLevelCleanerPart@_cleaner1Part.OnLevelup=_lvupBtn");
            Assert.True(Data.GoldAmount.Amount < gold);
            Assert.Equal(2, Data.Museum.Current.GetCleaner(CleanerId.FLOOR_1).Level.Value);
        }

        /// <summary>J8: the floor buttons move the view to the open rooms beside and above; a closed room's button does nothing.</summary>
        [Fact]
        public void FloorButtonsMoveToOpenRoomsOnly()
        {
            GameMuseum museum = StartSeeded(() =>
            {
                Data.Museum.Current.GetDisplay(201).MakeStand();
                Data.Museum.Current.GetDisplay(401).MakeStand();
            }).Museum;

            Tap("GameUI.OnTapMoveFloorLeft=_floorLeftBtn");
            Assert.Equal(1, museum.Current.Id);
            foreach (var move in new[] { ("Right", 2), ("Left", 1), ("Up", 4), ("Down", 1) })
            {
                Tap("GameUI.OnTapMoveFloor" + move.Item1 + "=_floor" + move.Item1 + "Btn");
                EngineHost.RunSeconds(3f);
                Assert.Equal(move.Item2, museum.Current.Id);
            }
        }

        /// <summary>J6: a press on a passer-by in the street invites it in, to pay x1.5.</summary>
        [Fact]
        public void PressOnAPasserByInvitesIt()
        {
            GameMuseum museum = StartReturning(0f).Museum;
            Tap("GameControl.ResumeAll");
            GamePerson passer = null;
            for (int i = 0; i < 30 && passer == null; i++)
            {
                EngineHost.RunSeconds(1f);
                passer = museum.Root.PersonList.FirstOrDefault(person => person.CanTap && Mathf.Abs(person.transform.position.x) < 120f);
            }

            Tap("@" + ScreenPoint(passer.transform.position));
            EngineHost.RunSeconds(3f);
            Assert.True(passer.GetIsInviteReward());
        }

        /// <summary>J6: the first tap on a visitor reserves the invite, the second invites; invited people pay x1.5, animals do not.</summary>
        [Fact]
        public void InvitedVisitorsPayMoreButAnimalsDoNot()
        {
            Start();
            GamePerson adult = GamePerson.Create(PersonType.ADULT, 1, null);
            GamePerson dog = GameAnimal.Create(PersonType.DOG, 1, null);

            adult.RunInvate();
            Assert.False(adult.GetIsInviteReward());
            adult.RunInvate();
            dog.RunInvate();
            dog.RunInvate();

            Assert.True(adult.GetIsInviteReward());
            Assert.False(dog.GetIsInviteReward());
        }

        /// <summary>J8: while the bus pan holds the move lock, room moves (OnTapMoveFloor) wait until it is released.</summary>
        [Fact]
        public void RoomMovesWaitForTheMoveLock()
        {
            GameMuseum museum = Start().Museum;
            museum.UpdateMoveType(MuseumMoveType.RUNNING, MuseumMoveLock.BUS);

            Assert.False(museum.CanUpdateMoveType(MuseumMoveLock.NONE));
            Assert.False(museum.UpdateMoveType(MuseumMoveType.AUTO));
            Assert.True(museum.UpdateMoveType(MuseumMoveType.AUTO, MuseumMoveLock.BUS));
            Assert.True(museum.CanUpdateMoveType(MuseumMoveLock.NONE));
        }

        /// <summary>
        /// J39: a completed fossil on display calls the doctor, who tours it, drops a bag and clears
        /// its flag, which is saved.
        /// </summary>
        [Fact]
        public void DoctorPaysForACompletedFossil()
        {
            GameMuseum museum = StartSeeded(() =>
            {
                OwnData<FossilData> own = Data.Museum.Current.AddFossil((int)FossilId.ID_1201, true);
                own.Target.OwnPercent.Value = 100;
                own.Target.AddCompCnt(true);
                Data.Museum.Current.GetDisplay(101).Own = own;
            }).Museum;
            Assert.True(museum.Doctor.IsDoctor);

            EngineHost.RunSeconds(40f);
            Assert.Contains(museum.Root.MoneyList, money => money.Type == MoneyType.MONEY_BAG);
            Scene.Quit();

            Start();
            Assert.Equal(InformationType.NONE, Data.Museum.Current.GetDisplay(101).Own.Info.Type);
        }

        /// <summary>
        /// J5, J7: visitors and cleaners walk on the room table that MuseumMaster lays out: from the
        /// street through the door to the stairs; never into a wall.
        /// </summary>
        [Fact]
        public void WalkersFindTheirRouteOverTheRoomTable()
        {
            int[] table = MuseumMaster.GetTileSettingArr(1);
            int height = table.Length / 32;
            var cells = new PathfindingCell[32, height];
            for (int i = 0; i < table.Length; i++)
            {
                int x = i % 32, y = height - 1 - i / 32;
                cells[x, y] = PathfindingCell.Create(x, y, table[i] == 1, table[i]);
            }
            Pathfinding finder = Pathfinding.Create().Init(cells);

            Assert.True(finder.StartFinding(new Vector2Int(15, 8), new Vector2Int(15, 66)));
            Assert.Contains(finder.Route, c => c.y == 23 && 13 <= c.x && c.x <= 18);
            Assert.False(finder.StartFinding(new Vector2Int(15, 8), new Vector2Int(0, 30)));
        }
    }
}

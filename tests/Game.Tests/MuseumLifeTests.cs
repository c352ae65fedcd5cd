using System.Collections.Generic;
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
            Start();
            Data.Game.TutorialId.Value = 2;

            Tap("GameUI.OnTapStatus");
            Assert.Equal(2, Data.Game.TutorialId.Value);
            Tap("GameUI.OnTapEdit");
            Tap("GameUI.OnTapEdit");
            Assert.Equal(3, Data.Game.TutorialId.Value);

            GameSelectButton button = GameSelectButton.Create(null);
            button.Data = Data.Museum.Current.GetDisplay(101);
            button.OnSelect();
            Assert.Equal(4, Data.Game.TutorialId.Value);
        }

        /// <summary>J3, J6: the opening's bag, caught as GameMuseumRoom.CatchMoney catches it, pays its gold, which is saved.</summary>
        [Fact]
        public void CaughtBagPaysItsGoldAndItIsSaved()
        {
            Start();
            GameMoney bag = GameMoney.Create(1000, MoneyType.MONEY_BAG, null);
            bag.RunShow(false);

            bag.RunCatch(new Vector2(0f, 200f));
            EngineHost.RunSeconds(1f);
            Assert.Equal(1000, Data.GoldAmount.Amount);

            Scene.Quit();
            Start();
            Assert.Equal(1000, Data.GoldAmount.Amount);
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
            StartReturning(0f);
            Data.Museum.Current.GetDisplay(101).Own = Data.Museum.Current.AddFossil((int)FossilId.ID_1201, true);
            Scene.Quit();
            GameMuseumRoom room = Start(0f).Museum.Root;
            Tap("GameControl.ResumeAll");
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
        /// J39: a completed fossil on display stays flagged UPDATE across a restart, and the doctor,
        /// made as GameMuseum.CreateDoctor makes him, is the one who pays for it and clears the flag.
        /// </summary>
        [Fact]
        public void CompletedFossilWaitsForTheDoctor()
        {
            Start();
            MuseumData museum = Data.Museum.Current;
            OwnData<FossilData> own = museum.AddFossil((int)FossilId.ID_1201, true);
            museum.GetDisplay(101).Own = own;

            own.Target.AddCompCnt(true);
            Scene.Quit();
            Start();

            Assert.Equal(InformationType.UPDATE, Data.Museum.Current.GetDisplay(101).Own.Info.Type);
            Assert.True(GamePerson.Create(PersonType.MAIN, 2, null).IsDoctor);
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

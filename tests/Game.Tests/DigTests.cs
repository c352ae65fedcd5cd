/*
 * Drives the game's dig screens through the host's tap, key and clock helpers, then checks gold,
 * fossil and collection data, dialog visibility and block state. Each test calls Start from
 * HostTest; StartWithGold also resumes time and adds gold. Select reaches a dig through the
 * stand's map, DigAgain through the status panel, and TapBlock, DigOut and Surface then act on the
 * research dialog's block group. EngineHost.RunSeconds lets timed effects play out between taps,
 * so an assertion made straight after a tap sees only what the tap did at once.
 */
using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The dig (J14-J19): map, paying for a dig, the dig minigame, its result, the study, dig items.
    /// </summary>
    public class DigTests : HostTest
    {
        /// <summary>
        /// Set by Start in each test that keeps the game; null until then.
        /// </summary>
        GameReference _game;

        /// <summary>
        /// Read through the research dialog on every use, so it always gives the group of the dig
        /// now shown.
        /// </summary>
        GameBlockGroup Group { get { return _game.ResearchDialog.BlockGroup; } }

        DisplayData Display { get { return Data.Museum.Current.Display.List[0]; } }

        /// <summary>A start with time running and that much gold.</summary>
        void StartWithGold(long gold)
        {
            _game = Start();
            Tap("GameControl.ResumeAll");
            Data.GoldAmount.Add(gold);
        }

        /// <summary>
        /// The display's own fossil (put there first when it has none) dug again from its status
        /// panel (DIG), paid with OK; the blocks are in place after.
        /// </summary>
        void DigAgain(int fossilId)
        {
            // fossilId is used only when the display has no fossil yet; otherwise the fossil
            // already on the display is dug again.
            if (Display.Own == null) Display.Own = Data.Museum.Current.AddFossil(fossilId, true);
            _game.DisplayStatusDialog.Show(Display, true);
            Tap("GameDisplayStatusDialog.OnDig");
            Tap("GameDigDialog.OnOk=_okBtn");
            // Two seconds let the dialogs change and the blocks settle before any tap.
            EngineHost.RunSeconds(2f);
        }

        /// <summary>A finger on the block: the screen point over its top face (the pick looks 2 units above a block's centre), </summary>
        void TapBlock(GameBlock ctl)
        {
            // The 2-unit lift is added in the group's local space and turned back into world
            // space, so it stays above the block's top face however the group is placed, rotated
            // or scaled.
            Tap("GameBlock.OnPointerDown@" + ScreenPoint(Group.transform.TransformPoint(Group.transform.InverseTransformPoint(ctl.transform.position) + new Vector3(0f, 2f, 0f))));
        }

        /// <summary>Taps the blocks that hide nothing until the dig ends, and waits for the result.</summary>
        void DigOut()
        {
            // Only blocks with no part are tapped, so this helper reveals no find; tests that want
            // a find tap its block first.
            foreach (GameBlock ctl in Group.BlockList.Where(b => !b.HasPart).ToArray()) TapBlock(ctl);
            EngineHost.RunSeconds(5f);
        }

        /// <summary>
        /// Layer 0 is the top layer, the one a first tap reaches.
        /// </summary>
        GameBlock Surface(int x, int y) { return Group.GetBlock(x, y, 0); }

        /// <summary>The map of the new player's stand 101, from its status panel (DIG).</summary>
        void OpenStandMap()
        {
            _game.DisplayStatusDialog.Show(Display, true);
            Tap("GameDisplayStatusDialog.OnDig");
        }

        /// <summary>The stand's map, its first point (1201) and OK on the dig dialog.</summary>
        void Select()
        {
            OpenStandMap();
            Tap("GameMapPoint.OnTap");
            Tap("GameDigDialog.OnOk=_okBtn");
        }

        // J14
        [Fact]
        public void MapOpensFromTheTabAndForAnEmptyStand()
        {
            _game = Start();
            // Eleven pieces release 1402 (CompletePieceSetReleasesTheFossil), which is why its
            // point shows below.
            for (int i = 0; i < 11; i++) Data.Collection.AddPieceCnt(1402, 1401, true);
            Tap("GameUI.OnTapMap");
            Assert.Equal(StandType.TYPE_2, _game.MapDialog.StandType);
            Tap("GameMapDialog.OnChangePoint=4");
            // The pieces opened their fossil's point; the point of the display not yet made stays hidden.
            Assert.True(_game.MapDialog.GetPoint(1402).Visible);
            Assert.False(_game.MapDialog.GetPoint(1401).Visible);
            Tap("GameMapPoint.OnTap");
            // A point tapped on the map opened from the tab opens no dig dialog; the same tap on a
            // stand's map does.
            Assert.False(_game.DigDialog.Visible);

            OpenStandMap();
            Assert.Same(Display, _game.MapDialog.Data);
            Assert.True(_game.MapDialog.GetPoint(1201).Visible);
            Tap("GameMapPoint.OnTap");
            Assert.True(_game.DigDialog.Visible);
        }

        [Fact]
        public void StandMapPointsStayTappableAfterATabSwitch()
        {
            _game = Start();
            OpenStandMap();
            Tap("GameMapDialog.OnChangePoint=3");
            Tap("GameMapDialog.OnChangePoint=2");
            Assert.True(_game.MapDialog.GetPoint(1201).Visible);
            // The point is named here, so the tap must land on 1201 after the tabs were switched
            // away and back.
            Tap("GameMapPoint@Point1201.OnTap");
            Assert.True(_game.DigDialog.Visible);
        }

        // J15
        [Fact]
        public void SelectPaysTheDigPriceAndAddsThePickedFossil()
        {
            StartWithGold(1000);
            Select();

            // 1000 - 900: the dig at 1201 costs 100.
            Assert.Equal(900, Data.GoldAmount.Amount);
            Assert.Equal(1201, Display.Own.Target.Id);
            Assert.Contains(Display.Own, Data.Museum.Current.Fossil.List);
            Assert.NotNull(Data.Collection.GetById(1201));
            Assert.True(_game.ResearchDialog.Visible);
            Assert.Same(Display, _game.ResearchDialog.Data);
        }

        [Fact]
        public void DigDigsTheStandsFossilAgainAtItsPrice()
        {
            StartWithGold(1000);
            Display.Own = Data.Museum.Current.AddFossil(1204, true);
            int fossils = Data.Museum.Current.Fossil.List.Count;
            DigAgain(1204);

            Assert.Equal(500, Data.GoldAmount.Amount);
            // Digging again reuses the display's fossil, so the museum's fossil list keeps its
            // length.
            Assert.Equal(fossils, Data.Museum.Current.Fossil.List.Count);
            Assert.Equal(1204, _game.ResearchDialog.Data.Own.Target.Id);
        }

        [Fact]
        public void DigIsRefusedForWantOfGold()
        {
            // 99 is one short of the 100 price.
            StartWithGold(99);
            Select();
            WorldButton okBtn = _game.DigDialog.GetComponentInChildren<WorldButton>();

            Assert.Equal(99, Data.GoldAmount.Amount);
            Assert.Null(Display.Own);
            Assert.False(_game.ResearchDialog.Visible);
            // A refused OK only beeps and stays tappable; it is not disabled.
            Assert.Equal(ButtonSoundStatus.BEEP, okBtn.SoundStatus);
            Assert.True(okBtn.BtnControllable);
        }

        [Fact]
        public void FoundPiecesGiveTheirPartToTheNewFossil()
        {
            StartWithGold(100000);
            Data.Collection.AddPieceCnt(1402, 1401, true);
            int partId = Data.Collection.GetById(1402).PieceTargetPartId;
            // The dig dialog is opened directly on 1402, skipping the map.
            _game.DigDialog.ShowSelect(Display, 1402, true);
            Tap("GameDigDialog.OnOk=_okBtn");

            Assert.True(Display.Own.Target.GetPart(partId).IsOwn);
            // One piece gives exactly one part.
            Assert.Equal(1, Display.Own.Target.PartCnt.Value);
        }

        // J16
        [Fact]
        public void DigRunsUntilTheStaminaIsSpent()
        {
            StartWithGold(1000);
            Select();
            EngineHost.RunSeconds(2f);
            Assert.Equal(ResearchStatus.PLAYING, Group.Status);
            GameBlock first = Surface(2, 2);
            TapBlock(first);
            // One tap may crush the block outright or only wear it, so either passes.
            Assert.True(first.IsCrushedRaw || first.LifeRaw < first.LifeMax);
            DigOut();

            Assert.Equal(ResearchStatus.RESULT, Group.Status);
            // Every tap cost one stamina, so taps used equal the player's stamina.
            Assert.Equal(Data.Player.Stamina.Value, Group.Count);
            Assert.Equal(1, Display.Own.Target.PlayCnt.Value);
            Assert.True(_game.ResultDialog.Visible);
        }

        [Fact]
        public void DoubleRateCostsTwoStaminaAndHitsTwice()
        {
            StartWithGold(1000);
            DigAgain(1204);
            Tap("GameBlockGroup.OnUpdateDamageRate");
            GameBlock top = Group.BlockList.First(b => b.LayerIdx == 0 && b.LifeMax == 5 && !b.HasPart);
            TapBlock(top);

            Assert.Equal(DamageRate.DOBULE, Data.Player.DigRate.Value);
            // At double rate one tap costs 2 and crushes both the 5-life block and the one under
            // it.
            Assert.Equal(2, Group.Count);
            Assert.True(top.IsCrushedRaw);
            Assert.True(Group.GetBlock(top.x, top.y, 1).IsCrushedRaw);
        }

        [Fact]
        public void ToolLevelSetsThePatternAndDamageCarriesDown()
        {
            StartWithGold(10000000);
            // Five level-ups from the default take the tool to level 6; each must succeed.
            for (int i = 1; i < 6; i++) Assert.True(Data.Tool.Default.Target.Levelup());
            DigAgain(1204);
            // A block with all six neighbours, so the level-6 pattern lands whole.
            GameBlock center = Group.BlockList.First(b => b.LayerIdx == 0 && b.LifeMax == 5 && b.T != null && b.B != null
                && b.TR != null && b.BR != null && b.TL != null && b.BL != null);
            GameBlock[] ring = { center.T, center.B, center.TR, center.BR, center.TL, center.BL };
            TapBlock(center);

            // Level 6: 8 to the tapped block, 3 to its six neighbours; the 3 that the block (5 life) can't take go a layer down.
            Assert.Equal(-3, center.LifeRaw);
            Assert.All(ring, b => Assert.Equal(b.LifeMax - 3, b.LifeRaw));
            Assert.Equal(2, Group.GetBlock(center.x, center.y, 1).LifeRaw);
            // The whole pattern still costs one stamina at the normal rate.
            Assert.Equal(1, Group.Count);
        }

        [Fact]
        public void RevealedPartCompletesTheFossil()
        {
            StartWithGold(1000);
            OwnData<FossilData> own = Data.Museum.Current.AddFossil(1201, true);
            // Parts 2 to 6 are owned, so part 1 alone is missing and revealing it completes the
            // fossil.
            for (int id = 2; id <= 6; id++) own.Target.AddPartCnt(id, true);
            own.Target.AddPlayCnt(0, true);
            Display.Own = own;
            DigAgain(1201);
            GameResearchFossil part = Group.PartList.OfType<GameResearchFossil>().First(p => p.Data.Id == 1);
            TapBlock(part.RootBlock);
            DigOut();

            Assert.True(own.Target.IsComplete);
            Assert.Equal(1, own.Target.CompCnt.Value);
            Assert.Equal(1, Data.Collection.GetById(1201).Target.CompCnt.Value);
            // With every part owned the fossil reads 100 percent.
            Assert.Equal(100, own.Target.OwnPercent.Value);
        }

        /// <summary>
        /// A fossil chosen in the status panel, then completed, is reserved for its map release when
        /// the panel next shows it (here on leaving the choice), though the one shown at the panel's
        /// opening was complete in the collection. The map the start lays out has no release by
        /// fossil, so the reservation is read.
        /// </summary>
        [Fact]
        public void FossilChosenInThePanelAndCompletedIsReservedForItsRelease()
        {
            StartWithGold(1000);
            OwnData<FossilData> shown = Data.Museum.Current.AddFossil(1201, true);
            // 1201 on display is complete in the collection; 1202 below lacks only part 1.
            for (int id = 1; id <= 6; id++) shown.Target.AddPartCnt(id, true);
            Display.Own = shown;
            OwnData<FossilData> own = Data.Museum.Current.AddFossil(1202, true);
            for (int id = 2; id <= own.Target.PartList.Count; id++) own.Target.AddPartCnt(id, true);
            own.Target.AddPlayCnt(0, true);

            _game.DisplayStatusDialog.Show(Display, true);
            EngineHost.RunSeconds(1f);
            Tap("GameDisplayStatusDialog.OnSelectStart=_selectStartBtn");
            Tap("GameDisplayStatusDialog.OnNext=_nextBtn");
            // Start, next, OK: the panel's choice moves to the next fossil, which the following
            // dig works on.
            Tap("GameDisplayStatusDialog.OnSelectOk=_selectOkBtn");
            EngineHost.RunSeconds(2f);
            Tap("GameDisplayStatusDialog.OnDig");
            Tap("GameDigDialog.OnOk=_okBtn");
            EngineHost.RunSeconds(2f);
            TapBlock(Group.PartList.OfType<GameResearchFossil>().First(p => p.Data.Id == 1).RootBlock);
            DigOut();
            Tap("GameResultDialog.Hide=true");
            // Ten seconds let the result close and the panel come back before the check.
            EngineHost.RunSeconds(10f);
            Assert.True(own.Target.IsComplete);

            Tap("GameDisplayStatusDialog.OnSelectStart=_selectStartBtn");
            // Leaving the choice with Escape makes the panel show the chosen fossil again.
            Tap("key:Escape");
            EngineHost.RunSeconds(2f);
            // The reservation is a private field, read by reflection.
            Assert.Equal(1202, typeof(GameDisplayStatusDialog).GetField("_reservedCompFossilId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_game.DisplayStatusDialog));
        }

        [Fact]
        public void RevealedCoinAddsGold()
        {
            StartWithGold(1000);
            DigAgain(1201);
            GameResearchMoney coin = Group.PartList.OfType<GameResearchMoney>().First();
            TapBlock(coin.RootBlock);
            EngineHost.RunSeconds(5f);

            Assert.Equal(12, coin.Amount);
            // 1000 - 100 for the dig + 12 from the coin.
            Assert.Equal(900 + 12, Data.GoldAmount.Amount);
            // A picked-up coin leaves the part list.
            Assert.DoesNotContain(coin, Group.PartList);
        }

        [Fact]
        public void FindingEveryFossilCatchesTheCoinsStillBuried()
        {
            StartWithGold(5000);
            // Coin placement varies between digs, so up to ten are tried until one ends with a
            // coin still buried.
            for (int dig = 0; dig < 10; dig++)
            {
                long gold = Data.GoldAmount.Amount;
                DigAgain(1201);
                GameResearchMoney[] coins = Group.PartList.OfType<GameResearchMoney>().ToArray();
                while (Group.Status == ResearchStatus.PLAYING)
                {
                    // Only fossil blocks not yet released or crushed are tapped, so coins are
                    // found only by chance.
                    TapBlock(Group.BlockList.First(b => b.Part is GameResearchFossil && !b.Part.IsRelease && !b.IsCrushedRaw));
                }
                // Read before the wait, while buried coins are still unreleased.
                bool buried = coins.Any(c => !c.IsRelease);
                EngineHost.RunSeconds(6f);
                Assert.Equal(ResearchStatus.RESULT, Group.Status);
                Assert.All(coins, c => Assert.True(c.IsRemove));
                // Every coin is paid: gold before, less the 100 price, plus all coin amounts, dug
                // or not.
                Assert.Equal(gold - 100 + coins.Sum(c => c.Amount), Data.GoldAmount.Amount);
                if (buried) return;
                Tap("GameResultDialog.Hide=true");
            }
            // Reached only if every dig found all its coins first.
            Assert.Fail("no dig ended with a coin still buried");
        }

        [Fact]
        public void ClosingBeforeTheFirstTapRefunds()
        {
            StartWithGold(1000);
            DigAgain(1201);
            Tap("GameResearchDialog.Hide=true");
            // Closed before any tap: the 100 is refunded and no play is counted.
            Assert.Equal(1000, Data.GoldAmount.Amount);
            Assert.Equal(0, Display.Own.Target.PlayCnt.Value);

            DigAgain(1201);
            TapBlock(Group.BlockList.First(b => !b.HasPart));
            Tap("GameResearchDialog.Hide=true");
            // After one tap the 100 is kept, the dig goes to its result and one play is counted.
            Assert.Equal(900, Data.GoldAmount.Amount);
            Assert.Equal(ResearchStatus.RESULT, Group.Status);
            Assert.Equal(1, Display.Own.Target.PlayCnt.Value);
        }

        [Fact]
        public void LowRarityPartsComeFirstAndTheFirstDigStartsAtPartOne()
        {
            Start();
            FossilData fossil = FossilData.Create(1201);
            // Rarities for parts 1 to 6; part 6 is then owned and goes to the own list.
            int[] rares = { 3, 2, 1, 3, 2, 1 };
            for (int i = 0; i < rares.Length; i++) fossil.PartList[i].SetData(string.Empty, rares[i], Vector3.zero, BlockPattern.PATTERN_11);
            fossil.AddPartCnt(6, false);
            var notOwn = new System.Collections.Generic.List<FossilPartData>();
            var own = new System.Collections.Generic.List<FossilPartData>();
            fossil.GetParts(2, ref notOwn, ref own);
            Assert.Equal(1, notOwn[0].Id);
            // Part 1 leads although its rarity is 3; the rest follow by rarity: 1 (part 3), 2
            // (parts 2 and 5), 3 (part 4).
            Assert.Equal(new[] { 1, 2, 2, 3 }, notOwn.Skip(1).Select(p => p.Rare));
            Assert.Equal(6, own.Single().Id);

            Data.Collection.AddPartCnt(1202, 1, true);
            notOwn.Clear(); own.Clear();
            fossil.GetParts(2, ref notOwn, ref own);
            // With a part of 1202 in the collection, part 1 loses first place and all five sort by
            // rarity.
            Assert.Equal(new[] { 1, 2, 2, 3, 3 }, notOwn.Select(p => p.Rare));
        }

        // J17
        [Fact]
        public void ResultShowsWhatWasFound()
        {
            StartWithGold(1000);
            DigAgain(1201);
            TapBlock(Group.PartList.OfType<GameResearchFossil>().First().RootBlock);
            DigOut();

            Assert.True(_game.ResultDialog.Visible);
            Assert.Single(_game.ResultDialog.GetComponentsInChildren<GameResultBox>());
            Tap("GameResultDialog.Hide=true");
            Assert.False(_game.ResearchDialog.Visible);
        }

        // J18
        [Fact]
        public void StudyShowsFossilsWithPieces()
        {
            _game = Start();
            Data.Collection.AddPieceCnt(1402, 1401, true);
            Assert.True(_game.StudyDialog.GetIsExists());
            Tap("GameStudyDialog.Show=true");
            Assert.True(_game.StudyDialog.Visible);
            // One piece of 1402's ten.
            Assert.Equal(10, RewardsAndSettingsTests.Part<GameGauge>(_game.StudyDialog, "_gauge").Value);
        }

        [Fact]
        public void CompletePieceSetReleasesTheFossil()
        {
            _game = Start();
            for (int i = 0; i < 11; i++) Data.Collection.AddPieceCnt(1402, 1401, true);
            CollectionData coll = Data.Collection.GetById(1402);
            Assert.True(coll.IsRelease);
            // Eleven pieces were added but the count stops at ten.
            Assert.Equal(10, coll.PieceCnt);
            // A released fossil leaves the study with nothing to show.
            Assert.False(_game.StudyDialog.GetIsExists());
        }

        // J19
        [Fact]
        public void DrinkTakesOneFromTheStockAndAddsTenStaminaNoneAtZero()
        {
            StartWithGold(1000);
            DigAgain(1201);
            Data.Player.GetItem(ItemId.DRINK).Add(1);
            Tap("GameResearchDialog.OnShowItem");
            Assert.True(_game.ShopDialog.Visible);

            Tap("GameItemButton@DRINK.OnUse");
            EngineHost.RunSeconds(2f);
            Assert.Equal(0, Data.Player.GetItem(ItemId.DRINK).Amount);
            // The stock of 1 is used up and the total reaches 20.
            Assert.Equal(20, Group.CountTotal);

            Tap("GameResearchDialog.OnShowItem");
            Tap("GameItemButton@DRINK.OnUse");
            // With no drink left the second use changes nothing.
            Assert.Equal(20, Group.CountTotal);
        }

        [Fact]
        public void OilCrushesTheWholeRowAtNoStamina()
        {
            StartWithGold(1000);
            DigAgain(1201);
            // The oil is called on the group directly, not through the item shop.
            Group.OnUseMachine1();
            EngineHost.RunSeconds(2f);
            TapBlock(Surface(2, 2));
            EngineHost.RunSeconds(3f);

            // Row 2 is crushed from x 0 to 3; row 3 is untouched.
            Assert.All(Enumerable.Range(0, 4), x => Assert.True(Surface(x, 2).IsCrushedRaw));
            Assert.All(Enumerable.Range(0, 3), x => Assert.False(Surface(x, 3).IsCrushedRaw));
            Assert.Equal(0, Group.Count);
            // The oil costs no stamina and lasts one tap; the tool goes back to the default.
            Assert.Equal(GameBlockGroup.OwnToolType.DEFAULT, Group.ToolType);
        }

        [Fact]
        public void RadarMarksTheBlocksOverBuriedParts()
        {
            StartWithGold(1000);
            Display.Own = Data.Museum.Current.AddFossil(1201, true);
            // Not the first dig ever, whose first part's block blinks as a hint.
            Display.Own.Target.AddPartCnt(6, true);
            DigAgain(1201);
            Group.OnUseRadar();
            EngineHost.RunSeconds(3f);
            // The radar colour is compared exactly on each part's root block.
            Color radar = new Color(0.065f, 0.505f, 0.811f);
            Assert.All(Group.PartList, p => Assert.Equal(radar, p.RootBlock.Renderer.color));
        }
    }
}

/*
 * Covers the reward and settings side of the game on the host: the ad-paid roulette and its
 * cool-down, the visitor and dig ad rewards, the config dialog's volumes, performance switch,
 * links, language and hidden debug panel, and the paid upgrade. Tests read the counts that the
 * host's ad network, billing store and opened-URL list keep. They quit and start again to show
 * which settings the save keeps. ItemSum and Part are shared with OtherJobsTests.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Roulette (J20), ad rewards (J21), settings (J27), language (J28), upgrade (J37) and the
    /// developer panel (J38).
    /// </summary>
    public class RewardsAndSettingsTests : HostTest
    {
        /// <summary>The dig items a roulette slice or the present gives.</summary>
        internal static long ItemSum(DataManager data)
        {
            // Adds up the four dig item kinds, so comparing the sum before and after a reward
            // shows whether it paid items.
            return new[] { ItemId.BUS, ItemId.DRINK, ItemId.OIL, ItemId.RADAR }.Sum(id => data.Player.GetItem(id).Amount);
        }

        /// <summary>The scene object that a serialized field of owner points at (named after the field).</summary>
        internal static T Part<T>(Component owner, string field) where T : Component
        {
            // Looks up the child named after the field under owner's transform, so it needs the
            // scene to name each object like its field; a missing child makes Find return null and
            // the GetComponent call then throws.
            return owner.transform.Find(field).GetComponent<T>();
        }

        [Fact]
        public void RouletteSpinPaysTheSliceItStopsOn()
        {
            GameReference game = Start();
            Tap("GameControl.ResumeAll");
            // Both totals are taken before the spin so the assertion below can tell which kind of
            // slice paid.
            long gold = Data.GoldAmount.Amount, items = ItemSum(Data);

            Tap("GameUI.OnTapRoulette");
            // The spin is paid for by one rewarded video, counted by VideoShownCount.
            Tap("GameRewardDialog.OnReward");
            EngineHost.RunSeconds(2f);
            // Two seconds of spinning before the stop, then three for the wheel to settle and pay.
            Tap("GameRouletteDialog.OnStop");
            EngineHost.RunSeconds(3f);

            Assert.Equal(1, AdNetwork.VideoShownCount);
            Assert.True(game.RouletteDialog.Visible);
            // Exactly one slice paid: coins (100..500 a released display) or items.
            Assert.True(Data.GoldAmount.Amount - gold >= 100 ^ ItemSum(Data) > items);
            // The spin stamps RouletteDate, which starts the cool-down.
            Assert.True(Data.Game.RouletteDate.Value > DateTime.MinValue);
        }

        [Fact]
        public void RouletteCoolDownRunsOnTheTrustedTime()
        {
            GameReference game = Start();
            Tap("GameControl.ResumeAll");
            DateTime server = DateTime.UtcNow;
            // Pins the server time to now, so the cool-down is measured from a known point.
            Data.Network.UpdateUtcDate(server);

            Tap("GameShopDialog.OnRoulette");
            // The second tap within the hour shows no video, and 3590 to 3600 seconds remain,
            // allowing for the time the test takes.
            Tap("GameShopDialog.OnRoulette");
            Assert.Equal(1, AdNetwork.VideoShownCount);
            Assert.InRange(Data.Game.GetRouletteSecLeft(), 3590, 3600);
            Assert.False(Data.Game.IsRoulette());

            // Local time past the last server time counts for at most INTERVAL_DATE.
            Data.Network.UtcDate.Value = server.AddHours(-20);
            // Twenty hours back still leaves time on the cool-down.
            Assert.True(Data.Game.GetRouletteSecLeft() > 0);

            Data.Network.UtcDate.Value = server.AddHours(1);
            // One hour on, no seconds are left, yet IsRoulette stays false, while the tap below
            // does show a second video.
            Assert.Equal(0, Data.Game.GetRouletteSecLeft());
            Assert.False(Data.Game.IsRoulette());
            Tap("GameShopDialog.OnRoulette");
            Assert.Equal(2, AdNetwork.VideoShownCount);

            Data.Network.UtcDate.Value = server.AddHours(17);
            // At seventeen hours past the pinned time, IsRoulette turns true.
            Assert.True(Data.Game.IsRoulette());
        }

        [Fact]
        public void RewardPanelOffersTheRouletteOnlyAfterItsPeriod()
        {
            Start(0f);
            Data.Game.TutorialId.Value = 1;
            Data.Network.UpdateUtcDate(DateTime.UtcNow);
            // The last spin is 15 hours old here.
            Data.Game.UpdateRouletteDate(DateTime.UtcNow.AddHours(-15));
            Scene.Quit();
            GameReference game = Start(1.5f);
            Data.Collection.AddCompCnt(1201, true);
            EngineHost.RunSeconds(2f);
            ObjectBase visitor = Part<ObjectBase>(game.UI, "_rewardPersonContents");
            ObjectBase roulette = Part<ObjectBase>(game.UI, "_rewardRouletteContents");
            Assert.True(visitor.Visible);
            // Redraws the reward panel 40 times and counts the draws that chose the roulette over
            // the visitor, so the assertions rest on the count and not on one draw.
            Func<int> offers = () =>
            {
                int n = 0;
                for (int i = 0; i < 40; i++)
                {
                    game.UI.HideRewardPerson(false);
                    game.UI.UpdateRewardType();
                    game.UI.ShowRewardPerson(false);
                    if (roulette.Visible && !visitor.Visible) n++;
                }
                return n;
            };
            // At 15 hours no draw offers the roulette.
            Assert.Equal(0, offers());

            Data.Game.UpdateRouletteDate(DateTime.UtcNow.AddHours(-17));
            // At 17 hours some but not all of the 40 draws offer it, so either kind can still
            // come.
            Assert.InRange(offers(), 1, 39);
        }

        [Fact]
        public void VisitorAdRewardBringsTheBus()
        {
            GameReference game = StartReturning();
            Tap("GameControl.ResumeAll");

            Tap("GameUI.OnTapReward");
            Assert.True(game.RewardDialog.Visible);
            Tap("GameRewardDialog.OnReward");
            // Four seconds for the video reward to finish and the bus to appear.
            EngineHost.RunSeconds(4f);

            Assert.Equal(1, AdNetwork.VideoShownCount);
            Assert.False(game.RewardDialog.Visible);
            GameBus bus = UnityEngine.Object.FindObjectOfType<GameBus>();
            Assert.True(bus.Visible);
            // The bus starts at local x -30, to one decimal place; ten seconds later a bus person
            // is among the museum's persons.
            Assert.Equal(-30f, bus.transform.localPosition.x, 1);
            EngineHost.RunSeconds(10f);
            Assert.Contains(game.Museum.Root.PersonList, person => person.IsBus);
        }

        [Fact]
        public void DigAdRewardAddsStamina()
        {
            GameReference game = Start();
            Tap("GameControl.ResumeAll");
            Data.GoldAmount.Add(10000);
            DisplayData display = Data.Museum.Current.Display.List[0];
            // Starts a dig on the first display with fossil 1201, so the research dialog has a
            // block group.
            game.DigDialog.ShowSelect(display, 1201, true);
            Tap("GameDigDialog.OnOk");
            GameBlockGroup group = game.ResearchDialog.BlockGroup;
            int total = group.CountTotal;

            // Opening the reward offer pauses the dig; the paid video resumes it and adds the
            // stage's RewardStamina to CountTotal.
            Tap("GameResearchDialog.OnShowDialogReward");
            Assert.Equal(ResearchStatus.PAUSE, group.Status);
            Tap("GameRewardDialog.OnReward");
            EngineHost.RunSeconds(3f);

            Assert.Equal(1, AdNetwork.VideoShownCount);
            Assert.Equal(total + display.Own.Target.StageEt.RewardStamina, group.CountTotal);
            Assert.Equal(ResearchStatus.PLAYING, group.Status);
        }

        [Fact]
        public void SettingsApplyAndSaveVolumesAndPerformanceAndOpenTheLinks()
        {
            GameReference game = Start();
            Tap("GameUI.OnTapSettring");
            GameConfigDialog config = game.ConfigDialog;
            Assert.True(config.Visible);
            // The version text is V plus the app version, and a play time under a minute reads
            // 0:00 and two seconds digits.
            Assert.Equal("V" + Application.version, Part<WorldText>(config, "_verTxt").Text);
            Assert.Matches(@"^0:00:\d\d$", Part<WorldText>(config, "_playTimeTxt").Text);
            // Both bars (100 of their units, 1/32 world unit each) lie across the screen's middle:
            // x 472.5 is 30 % along, x 557 about 55 %.
            Tap("GameVolume@_bgmVol.OnPointerDown@472.5,900");
            Tap("GameVolume@_seVol.OnPointerDown@557,1000");
            // One flip leaves IsPerformance false after the restart, so the switch starts on.
            Part<GameSwitch>(config, "_performSw").OnTap();
            Assert.Equal(0.3f, SoundManager.Instance.BgmVolume, 3);
            Assert.Equal(0.55f, SoundManager.Instance.SEVolume, 3);

            Tap("GameConfigDialog.OnLinkPolicy");
            Tap("GameConfigDialog.OnLinkOfficialInChinese");
            Tap("GameConfigDialog.OnLinkAds");
            // The ads link opens a consent form instead of a URL, so only two URLs are recorded,
            // in tap order.
            Assert.Equal(new[] { Mivera.WebMediator.GetPrivacyPolicy(), "https://weibo.com/example-official" }, EngineHost.OpenedUrls);
            Assert.Equal(1, Mivera.WebMediator.ConsentFormCount);

            Scene.Quit();
            Start();
            // Volumes are saved as whole percents, 30 and 55, and the music volume is applied
            // again on restart.
            Assert.Equal(30, Data.Game.SoundVol.Value);
            Assert.Equal(55, Data.Game.SEVol.Value);
            Assert.False(Data.Game.IsPerformance.Value);
            Assert.Equal(0.3f, SoundManager.Instance.BgmVolume, 3);
        }

        [Fact]
        public void LanguageChoiceIsSetAndSaved()
        {
            GameReference game = Start();
            Tap("GameUI.OnTapSettring");
            Tap("GameConfigDialog.OnShowLanguage");
            Assert.True(game.LanguageDialog.Visible);

            Tap("GameLanguageButton@ko.OnTap");
            // The ko button sets the localization language code.
            Assert.Equal("ko", I2.Loc.LocalizationManager.CurrentLanguageCode);

            Scene.Quit();
            Start();
            // The code is saved, and after the restart the text system reads it as
            // SystemLanguage.Korean.
            Assert.Equal("ko", Data.Game.LangCode.Value);
            Assert.Equal(SystemLanguage.Korean, WorldText.GetLanguage());
        }

        [Fact]
        public void DebugPanelOpensOnlyOnItsTapSequence()
        {
            GameReference game = Start();
            Tap("GameUI.OnTapSettring");
            GameObject panel = game.ConfigDialog.transform.Find("_debugObj").gameObject;
            const string code = "0001111111000010000011";

            // The sequence with its last digit changed to 0 leaves the panel shut, so every digit
            // counts; the full sequence right after still opens it.
            foreach (char c in code.Substring(0, code.Length - 1) + "0") game.ConfigDialog.OnClickDebug(c - '0');
            Assert.False(panel.activeSelf);
            foreach (char c in code) game.ConfigDialog.OnClickDebug(c - '0');
            Assert.True(panel.activeSelf);

            long gold = Data.GoldAmount.Amount;
            Tap("GameUI.OnTestMoney");
            Tap("GameUI.OnTestAds");
            // The money tap adds 10000 gold and the ads tap opens the ad network's test suite
            // once.
            Assert.Equal(gold + 10000, Data.GoldAmount.Amount);
            Assert.Equal(1, AdNetwork.TestSuiteCount);
        }

        [Fact]
        public void UpgradeIsBoughtOnlyWhenPaidAndReleasesTheAds()
        {
            GameReference game = Start();
            Tap("GameControl.ResumeAll");
            Tap("GameStarter.OnPurchase");
            // Unpaid, the purchase request leaves the game without the upgrade and with the ads
            // on.
            Assert.False(Data.Game.IsUpgrade.Value);
            Assert.False(AdsManager.Instance.IsRelease);

            BillingStore.SetPaid(true);
            // Once the store reports payment the second request upgrades the game; both requests
            // are recorded.
            Tap("GameStarter.OnPurchase");
            Assert.Equal(2, BillingStore.Requests.Count);
            Assert.True(Data.Game.IsUpgrade.Value);
            Tap("GameUI.OnTapReward");
            Tap("GameRewardDialog.OnReward");
            // With the upgrade, the reward tap shows no video and the dialog closes.
            Assert.Equal(0, AdNetwork.VideoShownCount);
            Assert.False(game.RewardDialog.Visible);

            Scene.Quit();
            Start();
            // After a restart the ads are released too.
            Assert.True(AdsManager.Instance.IsRelease);
        }
    }
}

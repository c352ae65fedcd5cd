using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.RewardsAndSettingsTests;

namespace Game.Tests
{
    /// <summary>
    /// Collection book (J26), cloud backup (J29), share (J30), first-login present (J31), ending (J32)
    /// and review (J33).
    /// </summary>
    public class OtherJobsTests : HostTest
    {
        [Fact]
        public void CollectionBookShowsFoundFossilsAndSilhouettes()
        {
            GameReference game = Start();
            Tap("GameControl.ResumeAll");
            Data.Collection.AddPlayCnt(1202, 10, 40, true);
            foreach (FossilPartData part in Data.Collection.GetById(1202).Target.PartList) Data.Collection.AddPartCnt(1202, part.Id, true);
            Data.Collection.AddCompCnt(1202, true);

            Tap("GameCollectionDialog.Show=true");
            GameCollectionDialog book = game.CollectionDialog;
            GameCollectionInfo info = Part<GameCollectionInfo>(book, "_info");
            Assert.Equal("1/38 ????", Part<WorldText>(info, "_idTxt").Text);
            Assert.True(Part<ObjectRenderer>(book, "_secretRdr").Visible);

            Tap("GameCollectionDialog.RunNext");
            Assert.Equal("2/38 2-2", Part<WorldText>(info, "_idTxt").Text);
            Assert.Equal("1", Part<WorldText>(info, "_compTxt").Text);
            Assert.Equal("1", Part<WorldText>(info, "_playTxt").Text);
            Assert.False(Part<ObjectRenderer>(book, "_secretRdr").Visible);
            Assert.Equal("1/38", book._gaugeSubTxt.Text);
        }

        [Fact]
        public void FirstLoginPresentArrivesOnce()
        {
            GameReference game = StartReturning();
            Tap("GameControl.ResumeAll");
            Tap("GameUI.CheckLogin=0");
            Assert.False(game.PresentFirstDialog.Visible);
            Data.Collection.AddCompCnt(1201, true);

            Tap("GameUI.CheckLogin=0");
            Assert.True(game.PresentFirstDialog.Visible);
            game.PresentFirstDialog.Hide(true);
            EngineHost.RunSeconds(2f);
            Assert.Equal(4, ItemSum(Data));

            Scene.Quit();
            game = Start();
            Tap("GameUI.CheckLogin=0");
            Assert.False(game.PresentFirstDialog.Visible);
            Assert.Equal(4, ItemSum(Data));
        }

        [Fact]
        public void UpgradedSaveBefore120ShowsTheNoticeAndClosingItMigrates()
        {
            Start();
            Data.Game.IsUpgrade.Value = true;
            Data.Game.IsVer1_2_0.Value = false;
            Scene.Quit();

            GameReference game = Start();
            Assert.True(game.InfoDialog.Visible);
            Assert.False(Data.Game.IsVer1_2_0.Value);
            game.InfoDialog.Hide(true);
            EngineHost.RunSeconds(2f);

            Assert.True(Data.Game.IsVer1_2_0.Value);
            Assert.Equal(0, ItemSum(Data));
        }

        [Fact]
        public void CompletingTheBookReservesTheEndingForOneStart()
        {
            StartReturning();
            List<int> ids = Enum.GetValues(typeof(FossilId)).Cast<int>().Where(id => FossilMaster.UpgradeId(id) == id).ToList();
            foreach (int id in ids.Skip(1)) Data.Collection.AddCompCnt(id, true);
            Assert.False(Data.Game.IsReserveEnding.Value);
            Data.Collection.AddCompCnt(ids[0], true);
            Assert.True(Data.Game.IsReserveEnding.Value);
            Scene.Quit();

            GameReference game = Start(2f);
            Assert.True(game.EndingDialog.Visible);
            Assert.False(Data.Game.IsReserveEnding.Value);
            Data.Collection.AddCompCnt(ids[0], true);
            Scene.Quit();

            game = Start(2f);
            Assert.False(game.EndingDialog.Visible);
        }

        [Fact]
        public void ReviewIsAskedOnceWithTwoFossilsComplete()
        {
            GameReference game = StartReturning();
            Data.Collection.AddCompCnt(1201, true);
            Tap("GameUI.ShowReview");
            Assert.False(game.ReviewDialog.Visible);

            Data.Collection.AddCompCnt(1202, true);
            Tap("GameUI.ShowReview");
            Assert.True(game.ReviewDialog.Visible);
            Tap("GameReviewDialog.OnReview");
            Assert.False(game.ReviewDialog.Visible);
            Assert.Contains(string.Format(Constants.URL_STORE_AND, Constants.APP_ID_AND), EngineHost.OpenedUrls);

            Tap("GameUI.ShowReview");
            Assert.False(game.ReviewDialog.Visible);
            Assert.True(Data.Game.IsRated.Value);
        }

        [Fact]
        public void CloudRestoreBringsTheBackupBack()
        {
            Start();
            Tap("GameControl.ResumeAll");
            Data.GoldAmount.Add(500);
            Tap("GameCloudDialog.Show=true");
            Tap("GameUI.OnCloudSave");
            Assert.Contains("savedata.dat", CloudStore.List());
            Data.GoldAmount.Add(1000);
            Data.Player.GetItem(ItemId.OIL).Add(2);

            Tap("GameUI.OnCloudLoadConfirm");
            Assert.Equal(500, Data.GoldAmount.Amount);
            Assert.Equal(0, Data.Player.GetItem(ItemId.OIL).Amount);
            Assert.Equal(1, Mivera.WebMediator.QuitCount);

            Scene.Quit();
            Start();
            Assert.Equal(500, Data.GoldAmount.Amount);
        }

        [Fact]
        public void CloudRestoreDeclinedOrMissingKeepsTheLocalSave()
        {
            Start();
            Tap("GameCloudDialog.Show=true");
            Tap("GameUI.OnCloudLoadConfirm");
            Assert.Equal("T_CLOUD_NON_EXIST", NativeDevice.Dialogs.Last().Message);

            Tap("GameUI.OnCloudSave");
            Data.GoldAmount.Add(1000);
            NativeDevice.DialogAnswerYes = false;
            Tap("GameUI.OnCloudLoadConfirm");
            Assert.Equal(1000, Data.GoldAmount.Amount);
            Assert.True(Data.SaveEnable);
            Assert.Equal(0, Mivera.WebMediator.QuitCount);
        }

        [Fact]
        public void ShareSendsTheScreenshotAndText()
        {
            Start();

            Tap("GameUI.OnTapShare");

            Assert.Equal(" share_cmt ", SWorker.SocialWorker.LastMessage);
            Assert.True(System.IO.File.Exists(SWorker.SocialWorker.LastImagePath));
            Assert.Equal("screenshot.png", System.IO.Path.GetFileName(SWorker.SocialWorker.LastImagePath));
        }
    }
}

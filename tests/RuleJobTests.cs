/*
 * Each fact opens only the tables and record storage it needs, calls a game control the way a
 * scene would, and asserts on the static state the control leaves behind. Facts that need the
 * server call Connect first with canned answers and then poll with Until, because callbacks arrive
 * only as frames run. OpenLeagueOfTwo and CloseLeague must be used as a pair, because they change
 * LeagueWeeklyControl.MaxCount and write an NPC cache file that later facts would otherwise see.
 * The deep-link facts go through UriExecuteControl.OpenUri and read back the scene, the tab, the
 * forced selection or the sound flag that the link set.
 */
using System;
using Mina.Wrapper;
using Quaretra;
using Quaretra.Network;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using UnityEngine;
using Xunit;
using Record = Quaretra.Network.Model.Entity.Record;

namespace Tests
{
    // Scores and records, unlock rules, result counts, sound settings, the input filter and deep links.
    public class RuleJobTests : JobTest
    {
        // The scene requests of deep links; the notice banner the Application scene holds is paused by each scene.
        static void OpenScenes()
        {
            // The banner object has to exist before SceneControl.Open. A fact that follows one
            // link with another calls OpenScenes again, so each request starts from a freshly
            // opened SceneControl.
            new GameObject("ServerNotice").AddComponent<ServerNotice>();
            SceneControl.Open();
        }

        /// <summary>
        /// The server answers with one normal record: score 500, grade 0, count 3. The fact expects
        /// code 1000, one star in all, and one star on music 1 normal, so a stored grade of 0 reads
        /// as a single star.
        /// </summary>
        [Fact]
        public void StageStatusGivesTheStarsAndAPlayResultRaisesTheRecord()
        {
            Connect("'Game.getStageStatus':{'result':{'musicList':[{'musicID':1,'normalHighscore':500,'normalScoreGrade':0," +
                    "                                               'updatedAt':5000,'count':3}]}}");
            int result = 0;
            GameControl.GetStageStatus(code => result = code);
            Until(() => result != 0);
            Assert.Equal(1000, result);
            Assert.Equal(1, GameControl.StarCountAll);
            Assert.Equal(1, GameControl.GetRecordStar(1, Difficult.NORMAL));

            // What IngameScene does with a three-star normal clear without a miss (its clock is behind the record).
            ScoreGrade grade = GameControl.ToScoreGrade(3, Difficult.NORMAL).Value;
            // The new score of 900 beats the stored 500, so the call returns true and raises the
            // record.
            Assert.True(GameControl.SetRecord_ForClient(1, 900, 4000, null, grade, null, false, true, false));

            Record record = GameControl.GetRecord(1);
            // The client clock of 4000 is older than the stored 5000, yet updatedAt becomes 5001,
            // one past the stored value. The play count goes from 3 to 4.
            Assert.Equal((900, 5001L, 4), (record.normalHighscore, record.updatedAt, record.count));
            Assert.Equal(3, GameControl.GetRecordStar(1, Difficult.NORMAL));
            Assert.True(GameControl.GetRecordPerfect(1, Difficult.NORMAL));
            // Only the normal slot was written, so hard still has no stars.
            Assert.Equal(0, GameControl.GetRecordStar(1, Difficult.HARD));
        }

        [Fact]
        public void ReplaysOnlyEverRaiseTheRecordAndStarsMapOneToThree()
        {
            // The record store is keyed by musicID and opened before any record is set. Every
            // later GetRecord reads from it.
            Storage<short, Record>.Open(null, v => v.musicID);
            // This first easy record is 700 at clock 100 with two stars. The call returns true
            // because a record was created.
            Assert.True(GameControl.SetRecord_ForClient(2, 700, 100, ScoreGrade.TWO_STAR, null, null, true, false, false));
            // A replay of 600 is lower, so the call returns false. The assertions below show the
            // play still counts: count becomes 2 while the score, the clock and the grade stay at
            // 700, 100 and two stars.
            Assert.False(GameControl.SetRecord_ForClient(2, 600, 200, ScoreGrade.ONE_STAR, null, null, false, false, false));

            Record record = GameControl.GetRecord(2);
            Assert.Equal((700, 100L, 2), (record.easyHighscore, record.updatedAt, record.count));
            Assert.Equal(ScoreGrade.TWO_STAR, record.easyScoreGrade);
            Assert.True(record.easyAllPerfect);

            // ToScoreGrade gives null for star counts outside 1 to 3, on any difficulty. ParseStar
            // turns a null grade into 0 stars.
            Assert.Null(GameControl.ToScoreGrade(0, Difficult.HARD));
            Assert.Null(GameControl.ToScoreGrade(4, Difficult.EASY));
            Assert.Equal(ScoreGrade.ONE_STAR, GameControl.ToScoreGrade(1, Difficult.HARD));
            Assert.Equal(0, GameControl.ParseStar(null));
            Assert.Equal(2, GameControl.ParseStar(ScoreGrade.TWO_STAR));
        }

        [Fact]
        public void AFirstPlayRecordIsFoundAsTheBestAndMostPlayedMusic()
        {
            Storage<short, Record>.Open(null, v => v.musicID);
            // A single hard record of 800 on music 7 is the only record in storage. So music 7 is
            // both the best-scoring music (800) and the most played one (count 1).
            GameControl.SetRecord_ForClient(7, 800, 100, null, ScoreGrade.ONE_STAR, null, false, false, false);

            int score = 0, code = 0, count = 0, playedCode = 0;
            GameControl.BestScoreMusic(ref score, ref code);
            GameControl.MostPlayMusic(ref count, ref playedCode);
            Assert.Equal((800, 7), (score, code));
            Assert.Equal((1, 7), (count, playedCode));
        }

        [Fact]
        public void MusicUnlocksInDisplayOrderByStarsOnTheMusicBeforeOrByBuyingIt()
        {
            // Three musics are set up in album 1 with orderIndex 0, 1 and 2. Musics 2 and 3 are
            // flagged isLocked, so only the first starts open.
            Table<short, AlbumData>("[{'code':1}]", v => v.code);
            Table<short, MusicData>("[{'code':1,'albumCode':1,'orderIndex':0,'seqNormal':'a'}," +
                                    " {'code':2,'albumCode':1,'orderIndex':1,'isLocked':true,'seqNormal':'b'}," +
                                    " {'code':3,'albumCode':1,'orderIndex':2,'isLocked':true,'seqNormal':'c'}]", v => v.code);
            AlbumDataWrapper.Open();
            MusicDataWrapper.Open();
            SelectMusicControl.Open();
            SelectMusicControl.UpdateDisplayList(1, Difficult.NORMAL);
            Storage<short, Record>.Open(null, v => v.musicID);
            MusicDataWrapper.Data first = MusicDataWrapper.GetData(1), second = MusicDataWrapper.GetData(2), third = MusicDataWrapper.GetData(3);

            Assert.False(GameControl.isLock(first, Difficult.NORMAL));
            // Music 2 is locked because nothing before it in the display order has a record.
            Assert.True(GameControl.isLock(second, Difficult.NORMAL));

            // A one-star normal record on music 1 opens music 2 on normal only; easy stays locked.
            // Music 3 stays locked because music 2, which comes right before it, has no record.
            GameControl.SetRecord_ForClient(1, 100, 1, null, ScoreGrade.ONE_STAR, null, false, false, false);
            Assert.False(GameControl.isLock(second, Difficult.NORMAL));
            Assert.True(GameControl.isLock(second, Difficult.EASY));
            Assert.True(GameControl.isLock(third, Difficult.NORMAL));
            Assert.False(GameControl.IsUnlock(third));

            // This is the buy path. The forced unlock opens music 3 regardless of stars, and
            // IsUnlock then reports it.
            GameControl.SetForceUnlock_Client(3);
            Assert.False(GameControl.isLock(third, Difficult.NORMAL));
            Assert.True(GameControl.IsUnlock(third));

            // Cleared: not flagged locked, or graded on this difficulty or a harder one.
            Assert.True(GameControl.IsCleared(first, Difficult.HARD));
            // Music 2 is flagged locked and has no record yet, so it does not count as cleared,
            // even on easy.
            Assert.False(GameControl.IsCleared(second, Difficult.EASY));
            // A normal grade on music 2 clears easy and normal, since both are at or below normal,
            // but not hard.
            GameControl.SetRecord_ForClient(2, 100, 2, null, ScoreGrade.ONE_STAR, null, false, false, false);
            Assert.True(GameControl.IsCleared(second, Difficult.EASY));
            Assert.True(GameControl.IsCleared(second, Difficult.NORMAL));
            Assert.False(GameControl.IsCleared(second, Difficult.HARD));
        }

        /// <summary>
        /// Holds MaxCount from before OpenLeagueOfTwo, so CloseLeague can put it back for later
        /// facts.
        /// </summary>
        static int maxCountBefore;

        // One player in a league of two, with an unreadable rival cache; returns the rival's row.
        static LeagueWeeklyControl.WeeklyRanking OpenLeagueOfTwo()
        {
            // There are two NPCs. Card grade 4 matches the league class's npcCardMingrade, and
            // card 11 is the favorite card on the player's ranking row.
            Table<short, NpcData>("[{'code':0,'profile':3},{'code':1,'profile':4}]", v => v.code);
            Table<short, NationData>("[]", v => v.code);
            Table<short, CardGradeData>("[{'code':4,'maxLevel':1}]", v => v.code);
            Table<short, CardData>("[{'code':11}]", v => v.code);
            Table<short, LeagueWeeklyInfoData>("[{'code':1,'classColor':'#ffffff','npcCardMingrade':4}]", v => v.code);
            NpcDataWrapper.Open();
            NationDataWrapper.Open();
            CardGradeDataWrapper.Open();
            CardDataWrapper.Open();
            LeagueWeeklyInfoDataWrapper.Open();
            NpcControl.Open();
            NpcControl.SetBuilding(NpcControl.TYPE.Weekly, false);
            // The NPC cache is filled with text that is not JSON, so the rivals can't be read from
            // it and must be rebuilt.
            FileControl.WriteAllText(AssetPathControl.NPC_CACHE_PATH, "not json");
            maxCountBefore = LeagueWeeklyControl.MaxCount;
            // A MaxCount of 2 gives the league exactly two rows: the player at index 0 and one
            // rival.
            LeagueWeeklyControl.MaxCount = 2;

            // One player in a league of two: the rival's row is empty until the NPCs are set up.
            LeagueWeeklyControl.Open(new Quaretra.Network.Model.Entity.LeagueWeekly {
                leagueClass = (Quaretra.Network.Model.Entity.LeagueWeeklyClass)1,
                ranking = new[] { new LeagueWeeklyRanking(0) { objectId = 5, score1 = 1000,
                    favoriteCard = new Quaretra.Network.Model.Entity.CardEntity { card = 11, grade = (CardGrade)4, level = 1 } } } });
            // Row 1 is the rival's row, which is empty when the league opens. The caller polls it
            // until NPC setup fills in its User.
            return LeagueWeeklyControl.League.RankingList[1];
        }

        static void CloseLeague()
        {
            // MaxCount is restored before the league closes. The cache file is deleted so the next
            // OpenLeagueOfTwo writes it fresh.
            LeagueWeeklyControl.MaxCount = maxCountBefore;
            LeagueWeeklyControl.Close();
            NpcControl.Close();
            System.IO.File.Delete(AssetPathControl.NPC_CACHE_PATH);
        }

        [Fact]
        public void WeeklyRivalsFromAnUnreadableCacheAreRebuiltAndFillTheEmptyRows()
        {
            // The rank request is refused with -5101, so the rival row can only be filled by the
            // rebuilt NPCs.
            Connect("'LeagueWeekly.getRank':{'code':-5101}");
            var rival = OpenLeagueOfTwo();
            Until(() => rival.User != null);
            // The rebuilt rival's score lands between 950 and 999, just under the player's 1000.
            Assert.InRange(rival.Score, 950, 999);
            CloseLeague();
        }

        [Fact]
        public void ARankRequestRefusedAfterThePlaysOrTheWeeksRewardsIsReported()
        {
            // Three answers are given: the rank refusal, a reward refusal (-11002), and a server
            // timestamp in milliseconds that TimeControl synchronizes against.
            Connect("'LeagueWeekly.getRank':{'code':-5101},'LeagueWeekly.getReward':{'code':-11002},'Platform.getTimestamp':{'result':1700000000000}");
            OpenLeagueOfTwo();
            // The popup is created under the name the exception path looks for, so the refusal has
            // a popup to open.
            var failedPopup = new GameObject("Popup_Exception_1Btn").AddComponent<Popup>();

            new ResultScene().SetStateLeagueWeeklyRank();
            // Opening the result scene's rank state sends the rank request. Its refusal must
            // surface as this popup.
            Assert.True(RunUntil(() => failedPopup.IsOpened));
            // The popup holds the client until it is answered; its answer would restart the game.
            Popup.CloseAll(false);
            Client.instance.pause(false);

            // The week has ended: the reward claim is too late, and the rank refresh after it is refused.
            bool synced = false;
            // The clock is synchronized with the server first, because the reward presenter is
            // opened against server time.
            TimeControl.Open(handle => synced = handle.isSucceed);
            Until(() => synced);
            // Clearing the factory first means the reward presenter opened next is the only one.
            PresenterFactory.Clear();
            PresenterFactory.Open(PresenterFactory.Type.LeagueWeeklyReward, null, result => { });
            Assert.True(RunUntil(() => failedPopup.IsOpened));
            Popup.CloseAll(false);
            Client.instance.pause(false);
            TimeControl.Close();
            CloseLeague();
        }

        [Fact]
        public void ResultNotesCountEachJudgementAndGoBackToJudgementOrderWhenCleared()
        {
            ResultControl.Open();
            // What ResultScene.InitNote does with a play's counts: the bars are ranked by count.
            var notes = ResultControl.NoteList;
            // The counts are 5, 40, 3 and 9. A descending sort orders them Perfect (40), Miss (9),
            // SuperPerfect (5), Good (3). Each entry keeps its own Index after the sort, which is
            // what the next assertion reads.
            notes[(int)ResultControl.NOTE_TYPE.SuperPerfect].Count = 5;
            notes[(int)ResultControl.NOTE_TYPE.Perfect].Count = 40;
            notes[(int)ResultControl.NOTE_TYPE.Good].Count = 3;
            notes[(int)ResultControl.NOTE_TYPE.Miss].Count = 9;
            notes.Sort((l, r) => r.Count.CompareTo(l.Count));
            Assert.Equal((int)ResultControl.NOTE_TYPE.Perfect, notes[0].Index);

            // Clearing puts the same list back in judgement order: entry i has Index i, count 0
            // and IsBest false, even after the sort above moved the entries.
            ResultControl.ClearNoteList();
            for (int i = 0; i < (int)ResultControl.NOTE_TYPE.MaxNum; ++i)
                Assert.Equal((i, 0, false), (notes[i].Index, notes[i].Count, notes[i].IsBest));
            ResultControl.Close();
            // After Close, NoteList is null, so it must not be read again until ResultControl is
            // reopened.
            Assert.Null(ResultControl.NoteList);
        }

        [Fact]
        public void SoundSwitchesSurviveARestartAndStartOnWhenNeverSet()
        {
            SoundControl.Open();
            // When no setting has ever been saved, both music and effects start on.
            Assert.True(BgmPlayer.isBGM && BgmPlayer.isEffectSound);

            // The game-setting switches: music off through SetBGM, effects off as GameSettingPresenter.OnEffectSound.
            SoundControl.SetBGM(false);
            // Turning effects off takes two writes, SoundControl.EffectSound and
            // BgmPlayer.isEffectSound. Only the first is read back after the restart.
            SoundControl.EffectSound = 0;
            BgmPlayer.isEffectSound = false;
            // After Quit, the loop is reset and both player flags are forced on. Only the saved
            // settings can then turn them off again when SoundControl reopens.
            Application.Quit();

            EngineLoop.Reset();
            BgmPlayer.isBGM = BgmPlayer.isEffectSound = true;
            SoundControl.Open();
            Assert.False(BgmPlayer.isBGM);
            Assert.False(BgmPlayer.isEffectSound);
            Assert.False(SoundControl.isBGM || SoundControl.isEffectSound);
        }

        [Fact]
        public void InputKeepsOnlyCharactersInsideTheAllowedRanges()
        {
            // There are two ranges of hexadecimal code points: the ASCII digits 0030 to 0039 and
            // the Hangul syllables AC00 to D7A3.
            Table<short, InputCharRangeData>("[{'code':1,'min':'0030','max':'0039'},{'code':2,'min':'AC00','max':'D7A3'}]", v => v.code);
            InputControl.Open();

            // From "a1가/!9:" only 1, 가 and 9 lie inside a range; the letter and the punctuation
            // are dropped. Empty input gives empty output.
            Assert.Equal("1가9", InputControl.Filtering("a1가/!9:"));
            Assert.Equal("", InputControl.Filtering(""));
            // Both ends of a range are inclusive: D7A3 passes and D7A4, one past the end, does
            // not.
            Assert.True(InputControl.IsVaild(0xD7A3));
            Assert.False(InputControl.IsVaild(0xD7A4));
            InputControl.Close();
            // Once InputControl is closed, 'a' is reported valid, so with no ranges loaded every
            // character passes.
            Assert.True(InputControl.IsVaild('a'));
        }

        [Fact]
        public void StoreLinkOpensTheStoreSceneOnTheTabItNames()
        {
            // Every store table is opened, empty, before the scene request.
            foreach (Action open in new Action[] {
                () => { Table<short, RecommendStoreData>("[]", v => v.code); RecommendStoreDataWrapper.Open(); },
                () => { Table<short, DiamondStoreData>("[]", v => v.code); DiamondStoreDataWrapper.Open(); },
                () => { Table<short, RhythmPointStoreData>("[]", v => v.code); RhythmPointStoreDataWrapper.Open(); },
                () => { Table<short, HeadphoneStoreData>("[]", v => v.code); HeadphoneStoreDataWrapper.Open(); },
                () => { Table<short, CardStoreData>("[]", v => v.code); CardStoreDataWrapper.Open(); },
                () => { Table<short, RubyStoreData>("[]", v => v.code); RubyStoreDataWrapper.Open(); } })
                open();
            OpenScenes();

            // The query value cardPack selects the card pack tab. A non-null AsyncManager shows
            // that a scene load was started.
            UriExecuteControl.OpenUri(new Uri("ss://store?type=cardPack"));
            Assert.Equal((SceneControl.SCENE_TYPE.Store, StoreScene.TYPE.CardPack), (SceneControl.SceneId, StoreControl.TabType));
            Assert.NotNull(SceneControl.AsyncManager);

            OpenScenes();
            // A store link without a type opens the Diamond tab.
            UriExecuteControl.OpenUri(new Uri("ss://store"));
            Assert.Equal((SceneControl.SCENE_TYPE.Store, StoreScene.TYPE.Diamond), (SceneControl.SceneId, StoreControl.TabType));
        }

        [Fact]
        public void SelectMusicLinkForcesTheAlbumAndDifficultyItNames()
        {
            Table<short, AlbumData>("[]", v => v.code);
            AlbumDataWrapper.Open();
            OpenScenes();
            // A forced music left over from earlier should be reset to -1 by the link.
            GameControl.ForceSelectedMusicCode = 5;

            UriExecuteControl.OpenUri(new Uri("ss://selectMusic?album=3&difficult=2"));

            Assert.Equal(SceneControl.SCENE_TYPE.SelectMusic, SceneControl.SceneId);
            Assert.NotNull(SceneControl.AsyncManager);
            // The album and the difficulty come from the query as shorts. The forced music becomes
            // -1 because the link names none.
            Assert.Equal(((short)3, (short)2, (short)-1), (GameControl.ForceSelectedAlbumCode, GameControl.ForceSelectDifficult, GameControl.ForceSelectedMusicCode));
        }

        [Fact]
        public void PopupLinkShowsTheLocalizedNoticeAndReportsTheAnswer()
        {
            // The link's title and msg are the locale codes 501 and 502. The table is keyed by
            // code64.
            Table<long, LocaleData>("[{'code':501,'koKR':'Event','enUS':'Event'},{'code':502,'koKR':'Come back','enUS':'Come back'}]", v => v.code64);
            new GameObject("Popup_Notice_1Btn").AddComponent<MessagePopup>();
            bool? answer = null;

            UriExecuteControl.OpenUri(new Uri("ss://popup1?icon=i&title=501&msg=502&btnok=x"), ok => answer = ok);

            var param = (MessagePopup.Param)Popup.Focused.GetParam();
            // The text for btnok=x comes out empty.
            Assert.Equal(("Event", "Come back", ""), (param.title, param.message, param.btnOkText));
            // Pressing Ok on the focused popup sends true to the callback given to OpenUri.
            Popup.Focused.Ok();
            Assert.True(answer);
        }

        [Fact]
        public void BgmLinkSwitchesMusicOnlyAfterAWebPageHeldIt()
        {
            SoundControl.SetBGM(true);
            // While BeforeBGM is false, the link's play=false is ignored and music stays on.
            SoundControl.BeforeBGM = false;
            UriExecuteControl.OpenUri(new Uri("ss://bgm?play=false"));
            Assert.True(SoundControl.isBGM);

            SoundControl.BeforeBGM = true;
            // With BeforeBGM true, the same link turns music off in both SoundControl and
            // BgmPlayer.
            UriExecuteControl.OpenUri(new Uri("ss://bgm?play=false"));
            Assert.False(SoundControl.isBGM);
            Assert.False(BgmPlayer.isBGM);
        }

        [Fact]
        public void SchemeRewardAsksWithTheLinkHostAsKeyAndForgetsTheLink()
        {
            Connect();
            // The user id and the token are sent as the first two parameters of the reward
            // request.
            Client.userObjectId = 7;
            Client.accessToken = "token";
            var receiver = new GameObject("SchemeReceiver").AddComponent<URLSchemeReceiver>();

            // Text that is not a link sends nothing within 30 frames, and the receiver keeps the
            // text as received.
            receiver.Receive("no link");
            URLSchemeReward.GiveURLSchemeRewardIfNeeded();
            RunFrames(30);
            Assert.Empty(Sent);
            Assert.Equal("no link", receiver.received);

            // The host reward-key-9 becomes the third parameter and the query is not sent. The
            // received link is cleared to null once the request is handled.
            receiver.Receive("ss://reward-key-9?from=mail");
            URLSchemeReward.GiveURLSchemeRewardIfNeeded();
            Until(() => receiver.received == null);
            Assert.Equal("Home.takeURLSchemeReward", Sent[0].request.clazz + "." + Sent[0].request.method);
            Assert.Equal(new object[] { 7L, "token", "reward-key-9" }, Sent[0].request.paramz);
        }
    }
}

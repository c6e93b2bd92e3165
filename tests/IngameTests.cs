/*
 * Tests the play scoring, long notes and two result views. MakeView builds an IngameView with a
 * fever table, and SetFeverState on it sets the fever level that ScoreData reads while adding
 * scores. The static CurrentCardPointValue gives the card score of the member in front. NoteScore
 * repeats the scoring formula so that expected values come from the same balance constants.
 * MakeNotes builds notes from chart events and then links the long notes.
 */
using System;
using System.Reflection;
using Ext.Collection.AntiGC;
using Ext.Unity3D.UI;
using Quaretra;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using SEQ;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using JUDGEMENT = Quaretra.IngameView.JUDGEMENT;

namespace Tests
{
    // The in-game core: the score of a play, long notes, and a view shown from its Param.
    public class IngameTests : GameTest
    {
        // The play view as the in-game scene holds it, woken up (Awake sets the judgement rates and counters),
        // with the chart's fever table that the loading step hands over.
        static IngameView MakeView(int playNoteCount)
        {
            // The view is made inactive so BtnPause is set before Awake runs when it is activated.
            var go = new GameObject("IngameView");
            go.SetActive(false);
            IngameView view = go.AddComponent<IngameView>();
            view.BtnPause = new GameObject("BtnPause").AddComponent<UIButton>();
            go.SetActive(true);
            // The fever table is set through reflection, after Awake, for the given number of play
            // notes.
            typeof(IngameView).GetProperty("FeverTable").SetValue(view, new FeverTableData(playNoteCount));
            return view;
        }

        // Score of one note from the balance constants: (note value + card score * card value) * judgement * difficulty.
        static double NoteScore(float judgement, int cardScore, double difficulty)
        {
            return (GameControl.NoteBalanceValue + cardScore * GameControl.CardBalanceValue) * judgement * difficulty;
        }

        [Fact]
        public void ScoreOfJudgedNotesFollowsTheBalanceConstants()
        {
            IngameView view = MakeView(100);
            // 100 notes, 2 members, NORMAL and 500 added to the total; the Asserts show the 500
            // only in totalScore.
            var score = new ScoreData(100, 2, Difficult.NORMAL, 500);
            double normal = GameControl.DifficultyBonusNormal;

            // Member 0 in front with a card of score 40, no fever: no rave bonus.
            view.SetFeverState(IngameView.FEVER.LifeGauge, false);
            score.NextCard(0);
            IngameView.CurrentCardPointValue = 40;
            score.AddScore(JUDGEMENT.Perfect, Note.NOTE_TYPE.Default);
            // CurrentCardBonus holds only the card part of the last note: 40 times the card value,
            // the judgement and the difficulty, rounded.
            Assert.Equal((int)Math.Round(40 * GameControl.CardBalanceValue * GameControl.JudgementScorePerfect * normal), score.CurrentCardBonus);
            score.AddScore(JUDGEMENT.SuperPerfect, Note.NOTE_TYPE.LongStart);
            Assert.Equal((int)Math.Round(40 * GameControl.CardBalanceValue * GameControl.JudgementScoreSuperPerfect * normal), score.CurrentCardBonus);
            score.AddScore(JUDGEMENT.Good, Note.NOTE_TYPE.Long);
            // The Miss adds nothing to member 0 and resets the card bonus to 0.
            score.AddScore(JUDGEMENT.Miss, Note.NOTE_TYPE.Default);
            Assert.Equal(0, score.CurrentCardBonus);
            Assert.Equal(0, score.CurrentRaveBonus);
            double member0 = NoteScore(GameControl.JudgementScorePerfect, 40, normal) + NoteScore(GameControl.JudgementScoreSuperPerfect, 40, normal)
                + NoteScore(GameControl.JudgementScoreGood, 40, normal);

            // The second fever level: each note also gathers its score times the level's bonus.
            view.SetFeverState(IngameView.FEVER.FeverEx, false);
            score.AddScore(JUDGEMENT.Perfect, Note.NOTE_TYPE.Default);
            score.AddScore(JUDGEMENT.Perfect, Note.NOTE_TYPE.Default);
            double notes = 2 * NoteScore(GameControl.JudgementScorePerfect, 40, normal);
            // The rave bonus is truncated by the int cast, while the card bonus is rounded.
            int rave = (int)(notes * GameControl.FeverLevel_2_Score);
            Assert.Equal(rave, score.CurrentRaveBonus);
            // ApplyRaveBonus returns the gathered bonus and then zeroes it, and member 0's score
            // includes it.
            Assert.Equal(rave, score.ApplyRaveBonus());
            Assert.Equal(0, score.CurrentRaveBonus);
            member0 += notes + rave;

            // Member 1 in front without a card.
            view.SetFeverState(IngameView.FEVER.LifeGauge, false);
            // NextCard(1) moves the following scores to member 1, with no card score since
            // CurrentCardPointValue is 0.
            score.NextCard(1);
            IngameView.CurrentCardPointValue = 0;
            score.AddScore(JUDGEMENT.SuperPerfect, Note.NOTE_TYPE.Default);
            double member1 = NoteScore(GameControl.JudgementScoreSuperPerfect, 0, normal);

            int allNoteCount, ingameScore, totalScore;
            // allNoteCount is the 100 from the constructor, not the number of notes scored.
            // ingameScore is the rounded sum of both members, and totalScore adds the 500.
            score.CalcIngameScore(out allNoteCount, out ingameScore, out totalScore);
            Assert.Equal(100, allNoteCount);
            Assert.Equal((int)Math.Round(member0 + member1), ingameScore);
            Assert.Equal(ingameScore + 500, totalScore);
            // Member scores are doubles, compared to 6 decimal places.
            Assert.Equal(member0, score.MemberScores[0], 6);
            Assert.Equal(member1, score.MemberScores[1], 6);

            // Reset zeroes the score and the member scores.
            score.Reset();
            Assert.Equal(0, score.CurrentScore);
            Assert.Equal(0.0, score.MemberScores[0]);
        }

        [Theory]
        [InlineData(Difficult.EASY)]
        [InlineData(Difficult.HARD)]
        public void DifficultyScalesTheNoteScore(Difficult difficult)
        {
            MakeView(10).SetFeverState(IngameView.FEVER.LifeGauge, false);
            var score = new ScoreData(10, 1, difficult, 0);
            IngameView.CurrentCardPointValue = 0;

            score.AddScore(JUDGEMENT.Perfect, Note.NOTE_TYPE.Default);

            // One Perfect note with no card scales only by the difficulty's bonus.
            double bonus = Difficult.EASY == difficult ? GameControl.DifficultyBonusEasy : GameControl.DifficultyBonusHard;
            Assert.Equal((int)Math.Round(NoteScore(GameControl.JudgementScorePerfect, 0, bonus)), score.CurrentScore);
        }

        // Notes built from the chart's events as the loading step does (lanes 0..12 of a 13-key chart are played).
        static FastArray<Note> MakeNotes(params SEQEvent[] events)
        {
            var context = new SeqContext();
            // The context needs a source, but the notes are built from the given events.
            context.OpenFromUri("file:///chart.seq");
            // All 13 lanes are marked as used, so any event on them is playable.
            var used = new bool[13];
            for (int i = 0; i < used.Length; ++i)
            {
                used[i] = true;
            }

            var notes = new FastArray<Note>(events.Length);
            // Resize makes the slots exist so the indexer can fill them.
            notes.Resize(events.Length);
            for (int i = 0; i < events.Length; ++i)
            {
                notes[i] = new Note(context, i, events[i], used);
            }
            // Long notes are linked in a second pass because a start refers to later notes, which
            // must already be built.
            for (int i = 0; i < events.Length; ++i)
            {
                if (notes[i].IsLongStart)
                {
                    LongNoteInfo.Create(notes[i], notes);
                }
            }
            return notes;
        }

        static SEQEvent Event(int tick, int channel, int type = 0, int next = -1)
        {
            // tickEnd equals tick. next is an index into the same event array; the test comments
            // call type 2 a start and type 1 a middle or end point.
            return new SEQEvent { tick = tick, tickEnd = tick, channel = channel, objectId = 2, type = type, next = next };
        }

        [Fact]
        public void LongNoteLinksItsPointsAndTracksItsHold()
        {
            FastArray<Note> notes = MakeNotes(
                Event(0, 31),                       // the music start, not played
                Event(480, 0, 2, 3),                // long note: start on lane 0
                Event(600, 4),                      // a single note between its points
                Event(960, 0, 1, 5),                // middle point
                Event(1200, 8),
                Event(1440, 4, 1, -1),              // end, slid to lane 4
                Event(1920, 2, 2, 99));             // a start linking past the chart: a long note of one point
            // Trace: note 1 links to 3 and 3 links to 5; 5 ends on lane 4 while the start is on
            // lane 0, so it is a slide. Note 3 stays on lane 0 and is not a slide. Note 6 links to
            // 99, past the array, so it is its own last point.
            LongNoteInfo info = notes[1].LongInfo;

            Assert.Same(notes[1], info.Start);
            Assert.Same(notes[5], info.Last);
            Assert.Same(notes[3], notes[1].LongNext);
            Assert.Same(notes[1], notes[3].LongPrev);
            Assert.Null(notes[2].LongInfo);
            Assert.False(notes[0].IsPlayNote);
            Assert.True(notes[3].IsLongMiddle && !notes[3].IsLongSlide);
            Assert.True(notes[5].IsLongEnd && notes[5].IsLongSlide);
            Assert.Same(notes[6], notes[6].LongInfo.Last);

            IngameView view = MakeView(7);
            // Judging the start with Perfect makes it the current point of the hold.
            notes[1].SetJudgement(view, 1f, JUDGEMENT.Perfect, 480, false);
            Assert.True(notes[1].IsLongCurrent);
            // A Miss on the middle point moves the hold to it, marks the long note missed, ends
            // the note and counts one Miss beside the Perfect.
            notes[3].SetJudgement(view, 0f, JUDGEMENT.Miss, 1000, true);
            Assert.Same(notes[3], info.Current);
            Assert.True(info.IsMiss && info.IsMissEvenOnce);
            Assert.True(notes[3].IsEnd);
            Assert.Equal(1, view.JudgementCount[(int)JUDGEMENT.Perfect]);
            Assert.Equal(1, view.JudgementCount[(int)JUDGEMENT.Miss]);

            // A retry clears the notes; the start clears its long note's hold.
            notes[3].Clear();
            notes[1].Clear();
            Assert.Null(info.Current);
            Assert.False(info.IsMissEvenOnce);
            Assert.True(notes[1].IsFirst && !notes[3].IsEnd);
        }

        [Fact]
        public void SkippingTheResultOfASongWithNoStarsShowsTheEmptyStars()
        {
            var view = new GameObject("ResultMusic").AddComponent<ResultMusicView>();
            var stars = new GameObject("Stars");
            var anim = stars.AddComponent<Animation>();
            Set(view, "starBase", stars);
            Set(view, "starAnim", anim);

            // A result with zero stars plays no star clip; the player then taps to skip.
            view.StartAnim();
            view.SkipAnim();

            Assert.True(stars.activeSelf);
            Assert.False(anim.isPlaying);
        }

        [Fact]
        public void LeagueInfoViewShowsItsParamAndTheTimeLeft()
        {
            var go = new GameObject("LeagueInfo");
            // Inactive until the serialized fields are set, so the view wakes with them in place.
            go.SetActive(false);
            var view = go.AddComponent<LeagueWeeklyLeagueInfoView>();
            var sprites = new GameObject("Sprites").AddComponent<SpritesComponent>();
            var gold = new SpriteCache { sprite = new Sprite { name = "gold" } };
            // Index 1 holds the gold sprite that leagueIconIndex 1 selects.
            Set(sprites, "sprites", new[] { new SpriteCache { sprite = new Sprite { name = "bronze" } }, gold });
            var icon = new GameObject("Icon").AddComponent<Image>();
            var text = new GameObject("Class").AddComponent<Text>();
            var time = new GameObject("Time").AddComponent<Text>();
            Set(view, "leagueIcon", icon);
            Set(view, "leagueSprites", sprites);
            Set(view, "leagueText", text);
            Set(view, "remainingTime", time);
            go.SetActive(true);
            // The only locale row holds the remaining-time format with two-digit hours, minutes
            // and seconds.
            Storage<long, LocaleData>.Open(new[] { new LocaleData { code64 = 117, koKR = "{0}d {1:00}:{2:00}:{3:00}", enUS = "{0}d {1:00}:{2:00}:{3:00}" } },
                row => row.code64);

            view.Refresh(new LeagueView.Param { leagueIconIndex = 1, leagueText = "Gold", leagueColor = new Color32(255, 200, 0, 255) });
            // 2 days, 3 hours, 4 minutes and 5 seconds are formatted as "2d 03:04:05".
            view.UpdateRemainingTime(new TimeSpan(2, 3, 4, 5));

            Assert.Same(gold.sprite, icon.sprite);
            Assert.Equal("Gold", text.text);
            Assert.Equal((Color)new Color32(255, 200, 0, 255), text.color);
            Assert.Equal("2d 03:04:05", time.text);

            // SetEndTime writes a zero time in the same format.
            view.SetEndTime();
            Assert.Equal("0d 00:00:00", time.text);
        }
    }
}

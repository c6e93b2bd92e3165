/*
 * Runs one play session of a touch rhythm game on an NGUI view. Load takes chart events, audio,
 * cards, sound effects and fever tables from IngameLoadingDatas, or builds test fallbacks.
 * Update's state machine then moves through Waiting, GameReady, GameStart and GameFireRun into
 * Running. Each running frame, UpdateGame advances the sequencer, turns Unity touches into
 * per-channel TrackInfo states, and lets UpdateViewNotes judge timing, count combo and score,
 * drive the life and fever gauges and pass notes to IngameRenderer. Gauge, card and
 * judgement-window state is largely static, so Awake and Start must run before Load, and Update
 * stays in Waiting until Load completes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ext.Collection.AntiGC;
using SEQ;
using Mina;
using Ext.Unity3D;
using Ext.String;
using UnityEngine;

using Random = UnityEngine.Random;

using Object = UnityEngine.Object;

// PLAY + COUNTER
namespace Quaretra
{
	// INGAME VIEW
	public partial class IngameView : com.quaretra.project.ngui.NGUIView
	{
		/// <summary>
		/// PlaySfx indexes PreloadedIngameSfxs by these values, and LoadSfxs adds the clips in this
		/// same order. Any new member needs a matching Add at the same position, and MaxNum must
		/// stay last because it sizes that array.
		/// </summary>
		public enum INGAME_SFX
		{
			// * 아래의 순서는 절대 바뀌지 말 것! (Resources.Load시 id로 사용됨)
			RAVE1,
			RAVE2,
			RAVE3,
			RAVE4,

			RAVEFAIL,


			PAUSE,
			RESUMEBEEP,
			SELECT,
			CANCEL,

			GAMEOVER,

			GEMOBTAIN,

			MaxNum
		}

		/// <summary>
		/// None (-1) marks a note that is still unjudged. The values from Miss up to SuperPerfect
		/// index JudgementCount, JudgementScoreRate and JudgementLifeRate, so they must stay
		/// 0-based and contiguous. CheckJudgementByTiming relies on Good and Perfect sitting one
		/// above the index of their threshold in RATE_JUDGEMENTS.
		/// </summary>
		public enum JUDGEMENT
		{
			None = -1,
			Miss,
			Good,
			Perfect,
			SuperPerfect,
			MaxNum
		}

        /// <summary>
        /// The non-negative values index SpecialNoteCount, which Awake sizes from SpecialNoteMax.
        /// Reset clears exactly eight entries, matching MaxNum here.
        /// </summary>
        public enum SpecialNote
        {
            None = -1,

            RapMonster = 0,
            JungKook = 1,
            Suga = 2,
            Jimin = 3,
            JHope = 4,
            V = 5,
            Jin = 6,
            BTS = 7,

            MaxNum = 8
        }

		/// <summary>
		/// The order matters: CalcLifeAndFeverState moves one level up or down with +1 and -1,
		/// clamped to FeverFinal at the top and Begin at the bottom. The integer value also indexes
		/// FeverTable.FeverLevelPoint and FeverLevelBonus. LifeGauge (0) is the state while life is
		/// not yet full.
		/// </summary>
		public enum FEVER
		{
			LifeGauge = 0,
			Begin = 1,
			Fever = 2,
			FeverEx = 3,
			FeverEx2 = 4,
			FeverFinal = 5,
			FeverMaxNum = 6
		}


		public enum MODE
		{
			Unknown = -1,

            _4K = 104,
			_7K = 107,
			_13K = 113
		}

		[HideInInspector] public MODE Mode;


		/// <summary>
		/// Each value is cast to LocalEvent.Value and handed to DoEvent, so the numbers themselves
		/// are what the receiver sees. Renumbering them changes the events that are raised.
		/// </summary>
		public enum EVENT
		{
			Clear = 0,
			Leave = 1,
			Gameover = 2,
			Retry = 3,
			SelectMusic = 4,

			DeprecatedInterface_SendLeague = 5,
			DeprecatedInterface_ClearTutorial = 6
		}

		/// <summary>
		/// LoadSequencer looks for the first note on this channel and shifts it by the Bluetooth
		/// delay.
		/// </summary>
		private static readonly int MUSIC_START_ID = 31;

		/// <summary>
		/// These feature switches are static, so they keep their values across IngameView
		/// instances. The update, judgement and render paths check them before doing each optional
		/// piece of work.
		/// </summary>
		public static bool EnableHud = true;
		public static bool EnableLeftHud = true;
		public static bool EnableRightHud = true;
		public static bool EnableMiss = true;
		public static bool EnableJudgement = true;
		public static bool EnableCoolbomb = true;
		public static bool EnableCoolbombLong = true;
		public static bool EnableNoteGuide = true;
		public static bool EnableCardData = true;
		public static bool EnableCardBonus = true;
		public static bool EnableCardAction = true;
		public static bool EnableCardChange = true;
		public static bool EnableTopScore = true;
		public static bool EnableMission = true;
		public static bool EnableRaveAndGauge = true;
		public static bool EnableRaveFx = true;
		public static bool EnableRaveParticle = true;
		public static bool EnableThemeBonus = true;
		public static bool EnableAnalytics = true;
		public static bool EnableNetwork = true;

		/// <summary>
		/// Static mode flags that other code sets before play. They steer game-over reachability
		/// (IsGameOverReachability), whether cards and missions come from loaded data (IsLogin),
		/// whether the game starts itself (IsCustomMode) and whether special-note animations load
		/// (IsSyncMode).
		/// </summary>
		public static bool IsCustomMode = false;
		public static bool IsTutorialPlay = false;
		public static bool IsSyncMode = false;
		public static bool IsLogin = false;
		public static bool IsInvincible = false;
		public static bool IsGameSettingAutoSync = false;
		public static bool IsTutorialNext = false;

		public UIRoot Root;
		public UIButton BtnPause;
		public UIButtonCode BtnPauseCode;
		public com.quaretra.project.ngui.UICache testObj;



		public UISprite BtnAutoImage;
		public UIButtonCode BtnAutoCode;

		public UIButtonCode BtnResetCode, BtnClearCode, BtnClearCode2, BtnClearCode3;

		public UIPanel PopupPanel;
		public com.quaretra.project.ngui.UICache PopupPanelObj;
		public com.quaretra.project.ngui.UICache PopupPause;
		public com.quaretra.project.ngui.UICache PopupNetworkPause;
		public com.quaretra.project.ngui.UICache PopupPauseContinue;
		public com.quaretra.project.ngui.UICache PopupGameOver;
		public IngameThemeBonus PopupThemeBonus;

		public UISprite Bluetooth;
		public UINumber HeadphoneNum;

		public BoxCollider WaitCollider;


        [HideInInspector] public bool IsUsingThemeBonus;

        /// <summary>
        /// Filled by LoadSfxs and indexed by INGAME_SFX in PlaySfx. Unload closes every entry and
        /// sets this to null.
        /// </summary>
        public FastArray<MiniAudio> PreloadedIngameSfxs;

        public List<TempoInfo> DynamicTempos = new List<TempoInfo>();

        // DATAS
		[HideInInspector] public FastArray<Note> Notes;
		/// <summary>
		/// Rebuilt every frame by UpdateViewNotes. It holds the unjudged notes that are in view and
		/// whose Pos2d lies inside TouchTrackArea. ContainsTrack scans only this list when picking
		/// an auto-aim target.
		/// </summary>
		[HideInInspector] public CachedList<Note> BottomNotes;
		/// <summary>
		/// Long-note groups that have at least one note in view. A group is removed once its last
		/// note has ended and its leftover notes have been given a judgement.
		/// </summary>
		[HideInInspector] public CachedList<LongNoteInfo> LongNotes;
		[HideInInspector] public FastArray<Note> SingleNotes;

		/// <summary>
		/// ForceStageClear multiplies PlayNoteCount by the music's miss percentages.
		/// BeforePlayStartEventId is the lowest event id that has not ended. It is passed to
		/// Sequencer.ViewEvent as the scan start and moves up only when the note with that id ends,
		/// so the scan window slides forward without skipping an unfinished note.
		/// </summary>
		[HideInInspector] public int PlayNoteCount;
		[HideInInspector] public int BeforePlayStartEventId;

		[HideInInspector] public SeqContext Context;
		[HideInInspector] public SeqSequencer Sequencer;

		[HideInInspector] public MiniAudio Audio;
		[HideInInspector] public string AudioUri;
		/// <summary>
		/// -1 means no music handle exists. Pause, Resume and UpdateAudioSync skip their audio work
		/// in that case, and Stop and Unload set it back to -1.
		/// </summary>
		[HideInInspector] public int AudioHandle;

		/// <summary>
		/// IsAudioPlayStart becomes true once the music-start event has fired and stays true until
		/// Stop. AudioStartSec records that event's sequencer time, and AudioSyncSec subtracts it
		/// to get the position within the music clip.
		/// </summary>
		[HideInInspector] public bool IsAudioPlayStart;
		[HideInInspector] public float AudioStartSec;

		[HideInInspector] public SEQInfo SequenceInfo;
		[HideInInspector] public SEQTempo Tempo;
		/// <summary>
		/// ViewDuration is how many ticks ahead of the current tick notes are shown. ComboDivision
		/// is the number of held seconds per long-note combo unit. Example: at 120 BPM, secPerBeat
		/// is 0.5, so ComboDivision is 0.5 / 6 ≈ 0.083 s.
		/// </summary>
		[HideInInspector] public int ViewDuration;
		[HideInInspector] public float ComboDivision;

		public IngameRenderer IngameRenderer;


		// TOUCHES
		public Rect TouchTrackArea;

		// 터치 영역,,, 워닝! 순서는 LEFT >> RIGHT!!!
		public BoxCollider2D[] TouchTrackRects4Key;
		public BoxCollider2D[] TouchTrackRects4KeySide;
		public BoxCollider2D[] TouchTrackRects7Key;
		public BoxCollider2D[] TouchTrackRects7KeySide;
		public BoxCollider2D[] TouchTrackRects13Key;
		public BoxCollider2D[] TouchTrackRects13KeySide;
		/// <summary>
		/// Indexed by channel id in CheckJudgementByPosition, so it needs one x position for each
		/// of the TRACK_MAX_NUM channels.
		/// </summary>
		public float[] TouchTrackCenter13Positions;

		[HideInInspector]
		public BoxCollider2D[] TouchTrackRectsSelected; // 실시간으로 변경되는 키에 세팅

		[HideInInspector]
		public BoxCollider2D[] TouchTrackRectsSideSelected; // 실시간으로 변경되는 키에 세팅

		/// <summary>
		/// ContainsTrack turns the index of the first rect that contains a touch into channel id
		/// index * TouchTrackStride.
		/// </summary>
		[HideInInspector]
		public Rect[] TouchTrackRects;

		/// <summary>
		/// Only the first two entries are read. A touch inside entry 0 maps to channel 0 and a
		/// touch inside entry 1 maps to channel 12, and both apply only when no main rect matched.
		/// </summary>
		[HideInInspector]
		public Rect[] TouchTrackSideRects;


		/// <summary>
		/// Per-channel input state. UpdateInputParse, UpdateInput and UpdateAutoPlay move it
		/// between states, and UpdateNoteJudgement reads it to decide whether a note may be judged.
		/// End and Lost last for one frame, because the next UpdateInput turns them back into Idle.
		/// </summary>
		public class TrackInfo
		{
			public enum TRACK_STATE
			{
				None = -1,

				Idle = 0,
				UseBegan = 1,
				UseMoved = 2,
				Use = 3,
				Lost = 4,
				End = 5,

				UseOnetime = 6
			}

			public TRACK_STATE State;
			public IngameTouch Touch;

			/// <summary>
			/// A new track starts as None. UpdateInput's reset loop only turns End and Lost into
			/// Idle, so a None track stays None until UpdateInputParse or UpdateAutoPlay gives it a
			/// state.
			/// </summary>
			public TrackInfo()
			{
				State = TRACK_STATE.None;
				Touch = null;
			}

			/// <summary>
			/// None is left as it is, so Clear does not turn a track that was never used into an
			/// Idle one.
			/// </summary>
			public void Clear()
			{
				if (TRACK_STATE.None != State)
					State = TRACK_STATE.Idle;

				Touch = null;
			}
		}

		/// <summary>
		/// TouchTrackInfo holds one entry per channel id. Awake allocates the array and Start
		/// creates its elements.
		/// </summary>
		[HideInInspector]
		public TrackInfo[] TouchTrackInfo;

		/// <summary>
		/// Set to 1 for a channel once a note on that channel is judged in the current frame, and
		/// reset to 0 at the start of each UpdateInput. UpdateNoteJudgement requires 0, so each
		/// channel judges at most one note per frame.
		/// </summary>
		[HideInInspector]
		public int[] TouchTrackJudgement;

		/// <summary>
		/// Multiplier that ContainsTrack applies to a rect index to get a channel id.
		/// </summary>
		[HideInInspector]
		public int TouchTrackStride;


		/// <summary>
		/// Sizes TouchTrackInfo and TouchTrackJudgement, so channel ids run from 0 to 12.
		/// </summary>
		public const int TRACK_MAX_NUM = 13;

		public Transform TrackTransform;

		public bool IsToolVer;
		public bool IsAutoPlay;

		[HideInInspector]
		public bool IsTestMode;
		public float Speed = 1.0f;
		public int SpeedAdvance = 1;
		public Difficult TestKey;

		[HideInInspector]
		public FastArray<IngameCard> Cards;

		/// <summary>
		/// Per-card data. SetCardInfo copies Grade into CurrentCardTier, Score into
		/// CurrentCardPointValue and Energy into CurrentLifeGaugeCardPoint. A null entry is read as
		/// tier and level -1, flags false and points 0.
		/// </summary>
		public class IngameCard
		{
			public int Grade;
			public int Level;
			public int Score;
			public int Energy;
			public bool IsPrism;
			public bool IsSign;
			public bool IsRaveBonusEffect;
		}

		/// <summary>
		/// The card indices in play order. CardFrontIndex, CardRearIndex and CardTempIndex read it
		/// modulo its count, so the sequence repeats.
		/// </summary>
		[HideInInspector]
		public FastValueArray<int> CardRandomList;

		/// <summary>
		/// Set when a card change starts. UpdateCard clears it and redraws the cards once the
		/// renderer reports that the change animation has ended.
		/// </summary>
		[HideInInspector]
		public bool CardAnimation;

		/// <summary>
		/// CardIndexer is measure / 4 truncated, so the shown card advances every four measures.
		/// CardIndexerPrev holds the last value seen so a change is handled only once.
		/// </summary>
		[HideInInspector]
		public int CardIndexer;

		[HideInInspector]
		public int CardIndexerPrev;

        /// <summary>
        /// When TestCardSytemValue is true, Reset seeds the card life points and card score points
        /// from the test values instead of 0.
        /// </summary>
        public bool TestCardSytemValue = false;
        public int TestCardPoint = 50;

        // GAMEPLAY
        public static readonly float[] RATE_JUDGEMENTS = new float[] { 0.00001f, 0.5f };

		/// <summary>
		/// These windows are in seconds before (FRONT) and after (REAR) a note's calibrated time.
		/// GetRate scales the offset into 1 at the exact time and 0 at the window edge.
		/// UpdateViewNotes calls a note missed once the time has passed its rear window.
		/// </summary>
		public static float SEC_JUDGEMENT_FRONT = 0.300f;
		public static float SEC_JUDGEMENT_REAR = 0.300f;

		public static float SEC_JUDGEMENT_FRONT_LONG = 0.200f;
		public static float SEC_JUDGEMENT_REAR_LONG = 0.200f;

		public static float SEC_JUDGEMENT_FRONT_LONGEND = 0.300f;
		public static float SEC_JUDGEMENT_REAR_LONGEND = 0.300f;

		/// <summary>
		/// These match RATE_JUDGEMENTS, but CheckJudgementByTiming reads the array rather than
		/// these constants.
		/// </summary>
		public const float RATE_JUDGEMENT_GOOD = 0.00001f;
		public const float RATE_JUDGEMENT_PERFECT = 0.5f;

		/// <summary>
		/// A Perfect becomes SuperPerfect when the touch's x lies less than this distance from the
		/// channel's centre in TouchTrackCenter13Positions.
		/// </summary>
		public const float RATE_JUDGEMENT_SPERFECT_X_POS_DISTANCE = 31.8f;

		/// <summary>
		/// These hold the same numbers the mutable windows above start with.
		/// </summary>
		public const float SEC_JUDGEMENT_FRONT_DEFAULT = 0.300f;
		public const float SEC_JUDGEMENT_FRONT_LONG_DEFAULT = 0.200f;
		public const float SEC_JUDGEMENT_FRONT_LONGEND_DEFAULT = 0.300f;

		public const float SEC_JUDGEMENT_REAR_DEFAULT = 0.300f;
		public const float SEC_JUDGEMENT_REAR_LONG_DEFAULT = 0.200f;
		public const float SEC_JUDGEMENT_REAR_LONGEND_DEFAULT = 0.300f;




		/// <summary>
		/// Filled from GameControl in Awake. CalcLifeAndFeverState adds the Perfect or SuperPerfect
		/// entry to the fever gauge.
		/// </summary>
		public static float[] JudgementScoreRate = new float[(int)JUDGEMENT.MaxNum];

        public static int BaseFeverNoteCount = 100;
        /// <summary>
        /// Filled in Awake with 0 for Miss. A zero rate makes CalcLifeAndFeverState skip life
        /// recovery for that judgement.
        /// </summary>
        public static float[] JudgementLifeRate = new float[(int)JUDGEMENT.MaxNum];

		/// <summary>
		/// LifeGauge caps CurrentLifeGauge during recovery, while normalisation divides by
		/// GameControl.LifeGaugeMax. The penalty and recovery fields start at the easy values, and
		/// LoadLastSetup replaces them for NORMAL and HARD.
		/// </summary>
		public float LifeGauge = GameControl.LifeGaugeMax;
		public float LifeGaugeMissPenalty = GameControl.LifeGaugeEasyPenalty;
		public float LifeGaugeRecover = GameControl.LifeGaugeEasyRecover;
		public float LifeGaugeCardPenalty = GameControl.LifeGaugeEasyCardPenalty;
		public float LifeGaugeCardRecover = GameControl.LifeGaugeEasyCardRecover;

		/// <summary>
		/// Sizes SpecialNoteCount in Awake.
		/// </summary>
		public int SpecialNoteMax = GameControl.SpecialNoteMax;

		/// <summary>
		/// In multi-tempo play, UpdateViewNotes copies BeatPerMinute and TempoTickEnd from Tempo
		/// every frame. nowTempoId is the last sequencer tempo id handled. LoadLastSetup sets it to
		/// -1 so that the first UpdateTempo sees a change.
		/// </summary>
		public double BeatPerMinute;
		public double TempoTickEnd;
		public int nowTempoId;

		public int TestLifeGaugePoint = 100;

		/// <summary>
		/// JudgementCount is allocated in Awake and zeroed in Reset. LongExceptCount counts
		/// long-note parts that were given Good automatically when their group ended without a
		/// miss.
		/// </summary>
		public int[] JudgementCount;
		public int LongExceptCount;
		/// <summary>
		/// SpecialNoteCount and CollectEventItemCount go up together when a special, non-long note
		/// is judged Good or better.
		/// </summary>
		[HideInInspector] public int[] SpecialNoteCount;
		[HideInInspector] public uint CollectEventItemCount;

		/// <summary>
		/// Static card and life values shared with other code. CurrentLifeGaugeNormalized is always
		/// set as CurrentLifeGauge / GameControl.LifeGaugeMax, and IsLifeMax compares it exactly
		/// with 1.
		/// </summary>
		public static int CurrentCardPointValue;

		public static float CurrentLifeGauge;
		public static float CurrentLifeGaugeNormalized;
		public static int CurrentLifeGaugeCardPoint;

		public ScoreData Score { get; private set; }
		public uint ComboCount { get; private set; }
		public uint ComboCountMax { get; private set; }

		/// <summary>
		/// CurrentFeverCount is how many non-miss judgements remain before the fever level drops.
		/// CurrentFeverGauge builds toward FeverTable.FeverLevelPoint of the current level. All of
		/// these are reset whenever the level changes.
		/// </summary>
		public static FEVER CurrentFeverState { get; private set; }
		public static int CurrentFeverIndex { get { return (int)CurrentFeverState; } }
		public static float CurrentFeverGauge { get; private set; }
		public static float CurrentFeverGaugeNormalized { get; private set; }
		public static int CurrentFeverCount { get; private set; }

		/// <summary>
		/// Set from FeverTable.FeverLevelBonus each time the fever level changes.
		/// </summary>
		public static double CurrentRaveBonusRate { get; private set; }

		public FeverTableData FeverTable { get; private set; }

		/// <summary>
		/// Set in Start and cleared in Unload. Unload returns at once when it is already null, so a
		/// second Unload does nothing.
		/// </summary>
		public static IngameView Instance = null;


		/// <summary>
		/// Plays at volume 0.7, or at 0 when effect sound is off. The clip still starts either way,
		/// so a handle is always returned; OnClickContinue keeps that handle so it can stop the
		/// beep later.
		/// </summary>
		public int PlaySfx(INGAME_SFX sfx)
		{
			float volume = 0.7f;
			if (!SoundControl.isEffectSound)
			{
				volume = 0.0f;
			}

			return PreloadedIngameSfxs[(int)sfx].Play(volume, 0.5f, 0.0f, false);
		}

		/// <summary>
		/// With networking on, tutorial, sync and invincible plays can never reach game over. With
		/// networking off, game over is always reachable.
		/// </summary>
		public static bool IsGameOverReachability
		{
			get
			{
				if (EnableNetwork)
				{
					return !IsTutorialPlay && !IsSyncMode && !IsInvincible;
				}
				else
				{
					return true;
				}
			}
		}

		/// <summary>
		/// The exact float comparison works because recovery clamps CurrentLifeGauge to LifeGauge,
		/// and LifeGauge starts equal to GameControl.LifeGaugeMax. Reset also sets the normalised
		/// value to exactly 1.
		/// </summary>
		public static bool IsLifeMax
		{
			get
			{
				return (1.0f == CurrentLifeGaugeNormalized);
			}
		}

		/// <summary>
		/// The single value the gauge bar shows: fever progress while life is full, otherwise life.
		/// </summary>
		public static float CurrentGaugeNormalized
		{
			get
			{
				return (IsLifeMax ? CurrentFeverGaugeNormalized : CurrentLifeGaugeNormalized);
			}
		}

		/// <summary>
		/// On a Miss, the penalty is LifeGaugeMissPenalty minus a card share, never less than 1.
		/// Example: penalty 10, card point 5, card penalty 0.1 gives 10 − 10·0.5·0.1 = 9.5. On
		/// other judgements in fever, non-misses use up CurrentFeverCount, and Perfect scores fill
		/// the gauge; a full gauge raises the level and a used-up count lowers it. Otherwise life
		/// recovers, and full life enters Begin.
		/// </summary>
		private void CalcLifeAndFeverState(JUDGEMENT judge)
		{
			if (JUDGEMENT.Miss == judge)
			{
				float cardGaugePenaltyValue = LifeGaugeMissPenalty * (CurrentLifeGaugeCardPoint * LifeGaugeCardPenalty) * 0.1f;
				// Life drops by at least 1, so after any miss the normalised life is below 1 and
				// SetLifeGaugeState falls back to the LifeGauge state.
				float gaugePenaltyValue = Mathf.Max(1, LifeGaugeMissPenalty - cardGaugePenaltyValue);

				CurrentLifeGauge -= gaugePenaltyValue;

				CurrentLifeGauge = Mathf.Max(0.0f, CurrentLifeGauge);
				CurrentLifeGaugeNormalized = CurrentLifeGauge / GameControl.LifeGaugeMax;

				if (FEVER.LifeGauge != CurrentFeverState)
				{
					// Only levels above Begin hold a rave bonus to bank. Missing at Begin just
					// drops back to the life gauge.
					if (FEVER.Begin < CurrentFeverState)
					{
						// FAIL SOUND
						PlaySfx(INGAME_SFX.RAVEFAIL);

						// RAVEBONUS APPLY
						int bonus = Score.ApplyRaveBonus();

						// UI UPDATE
						IngameRenderer.RenderTopView(Score.CurrentScore);
						IngameRenderer.PlayRaveComplete(bonus);
					}

					SetLifeGaugeState();
				}

				// Game over needs life at exactly 0, which the Max clamp above produces. It also
				// needs a logged-in, game-over-reachable play.
				if (IsGameOverReachability && IsLogin && CurrentLifeGauge == 0.0f)
				{
					OnGameOver();
				}
			}
			else if(JUDGEMENT.None != judge)
			{
				if (FEVER.LifeGauge != CurrentFeverState)
				{
					if (JUDGEMENT.Perfect == judge || JUDGEMENT.SuperPerfect == judge)
					{
						CurrentFeverGauge += JudgementScoreRate[(int)judge];
					}

					// Every non-miss judgement uses up one count, but only Perfect and
					// SuperPerfect add to the gauge. So a run of Goods can use up the count and
					// drop a level.
					--CurrentFeverCount;

					if (CurrentFeverGauge >= FeverTable.FeverLevelPoint[CurrentFeverIndex])
					{
						// At FeverFinal the next level would be FeverMaxNum, so it is clamped back
						// to FeverFinal. SetFeverState then only resets the gauge and count, and
						// plays no sound because the level did not rise.
						FEVER fever = CurrentFeverState + 1;
						if (FEVER.FeverMaxNum <= fever)
							fever = FEVER.FeverFinal;
						SetFeverState(fever, true);
					}
					else if (0 >= CurrentFeverCount)
					{
						// Dropping below Begin is clamped, so at Begin a used-up count just
						// restarts Begin with a fresh gauge and count.
						FEVER lostFever = CurrentFeverState - 1;
						if (FEVER.Begin > lostFever)
							lostFever = FEVER.Begin;
						SetFeverState(lostFever, true);
					}
					else
					{
						UpdateFeverGaugeNormalized();
					}
				}
				else
				{
					float lifeRate = JudgementLifeRate[(int)judge];
					if (0.0f != lifeRate)
					{
						// Example: recover 2, card point 4, card recover 0.25 gives a card share
						// of 2·4·0.25·0.5 = 1. A judgement with life rate 1 then adds 3, capped at
						// LifeGauge.
						float cardGaugeValue = LifeGaugeRecover * (CurrentLifeGaugeCardPoint * LifeGaugeCardRecover) * 0.5f;
						float gaugeRecoverValue = LifeGaugeRecover + cardGaugeValue;

						CurrentLifeGauge += (lifeRate * gaugeRecoverValue);
						CurrentLifeGauge = Mathf.Min(LifeGauge, CurrentLifeGauge);
						CurrentLifeGaugeNormalized = CurrentLifeGauge / GameControl.LifeGaugeMax;
					}

					if (IsLifeMax)
					{
						SetFeverState(FEVER.Begin, true);
					}
					else if(FEVER.LifeGauge != CurrentFeverState)
					{
						SetLifeGaugeState();
					}
				}
			}
		}

        /// <summary>
        /// A sound plays only when the level rises above Begin and usingSfx is set. RAVE1 to RAVE3
        /// mark Fever, FeverEx and FeverEx2, and RAVE4 covers FeverFinal. Asking for LifeGauge goes
        /// through SetLifeGaugeState, which picks Begin instead if life is still full.
        /// </summary>
        public void SetFeverState(FEVER fever, bool usingSfx)
		{
			if (usingSfx && FEVER.Begin < fever && fever > CurrentFeverState)
			{
				if (FEVER.Fever == fever)
				{
					PlaySfx(INGAME_SFX.RAVE1);
				}
				else if (FEVER.FeverEx == fever)
				{
					PlaySfx(INGAME_SFX.RAVE2);
				}
				else if (FEVER.FeverEx2 == fever)
				{
					PlaySfx(INGAME_SFX.RAVE3);
				}
				else
				{
					PlaySfx(INGAME_SFX.RAVE4);
				}
			}

            if (FEVER.LifeGauge != fever)
			{
				CurrentFeverState = fever;
				CurrentFeverGauge = 0.0f;
				CurrentFeverCount = FeverTable.FeverCount;
				CurrentRaveBonusRate = FeverTable.FeverLevelBonus[CurrentFeverIndex];

                CurrentFeverGaugeNormalized = 0.0f; // 초기 초기는 0이어야 한다
            }
            else
			{
				SetLifeGaugeState();
			}
		}

		/// <summary>
		/// Example: a gauge of 30 against a level point of 50 shows 0.6. Nothing is updated in the
		/// LifeGauge state, where the bar shows life instead.
		/// </summary>
		private void UpdateFeverGaugeNormalized()
		{
			// GAUGE UPDATE (ONLY FEVER STATE)
			if (FEVER.LifeGauge == CurrentFeverState)
				return;
			
			CurrentFeverGaugeNormalized = (CurrentFeverGauge / FeverTable.FeverLevelPoint[CurrentFeverIndex]);
		}

		/// <summary>
		/// Picks Begin or LifeGauge from whether life is full, and resets gauge and count. The
		/// bonus rate always comes from the LifeGauge entry, even when the state becomes Begin.
		/// </summary>
		private void SetLifeGaugeState()
		{
			CurrentFeverState = IsLifeMax ? FEVER.Begin : FEVER.LifeGauge;
			CurrentFeverGauge = 0.0f;
			CurrentFeverCount = FeverTable.FeverCount;
			CurrentRaveBonusRate = FeverTable.FeverLevelBonus[(int)FEVER.LifeGauge];
			CurrentFeverGaugeNormalized = 0.0f; // 초기 초기는 0이어야 한다
        }

        public static int CurrentCardTier = 0;

        public IngameLoadingDatas LoadingDatas;
		public void SetLoadingDatas(IngameLoadingDatas datas)
		{
			LoadingDatas = datas;
		}

		public Difficult Difficult;
		public void SetDifficult(Difficult difficult)
		{
			this.Difficult = difficult;
		}


		/// <summary>
		/// The order matters. LoadCard fills CardRandomList and Cards, and LoadSequencer supplies
		/// Sequencer, Notes, Tempo, Score and FeverTable; LoadLastSetup reads all of these and ends
		/// with Reset. The tool build always uses autoplay and hides the background when not logged
		/// in.
		/// </summary>
		public void Load()
		{
			if (IsToolVer)
			{
				IsAutoPlay = true;

				if (!IsLogin)
				{
					IngameRenderer.BG.gameObject.SetActive(false);
				}
			}

			LoadSpecialArtist();
			LoadCard();
			LoadSfxs(false);
			LoadSequencer();

			if(!IsSyncMode)
				LoadSpecialNoteAnim();
			LoadLastSetup();
		}

		/// <summary>
		/// Both branches read LoadingDatas, so SetLoadingDatas must have been called before Load.
		/// </summary>
		private void LoadSpecialArtist()
		{
			if (IngameLoadingDatas.IsSucceed(LoadingDatas))
			{
				IngameRenderer.LoadArtistSprites_FromLoadedData(LoadingDatas.LoadedArtistAtlasSprites);
			}
			else
			{
				IngameRenderer.LoadArtistSprites(LoadingDatas.LoadedArtistAtlasSprites.Count);
			}
		}

		/// <summary>
		/// The fallback builds a list of 3 to 6 cards, since Random.Range with integers excludes
		/// the top value. It shuffles the list with a comparator that returns -1, 0 or 1 at random.
		/// Without login card data, Cards is resized to the list count so every card index read is
		/// in range, and its entries are not filled here.
		/// </summary>
		private void LoadCard()
		{
			if (IngameLoadingDatas.IsSucceed(LoadingDatas))
			{
				CardRandomList = LoadingDatas.LoadedCardRandomList;

				IngameRenderer.LoadCardSprites_FromLoadedData(LoadingDatas.LoadedCardAtlasSprites);
				IngameRenderer.LoadTierSprites_FromLoadedData(LoadingDatas.LoadedTierAtlasSprites);
				IngameRenderer.LoadSignSprites_FromLoadedData(LoadingDatas.LoadedSignAtlasSprites);
				IngameRenderer.LoadPrismSprites_FromLoadedData(LoadingDatas.LoadedPrismAtlasSprites);
			}
			else
			{
				CardRandomList = new FastValueArray<int>(64);

				int cardNum = Random.Range(3, 7);
				for (int i = 0; i < cardNum; ++i)
				{
					CardRandomList.Add(i);
				}

				CardRandomList.Sort((l, r) =>
				{
					return Random.Range(-1, 2);
				});

				IngameRenderer.LoadCardSprites(CardRandomList.Count);
				IngameRenderer.LoadTierSprites(CardRandomList.Count);
				IngameRenderer.LoadSignSprites(CardRandomList.Count);
				IngameRenderer.LoadPrismSprites(CardRandomList.Count);
			}

			if (IsLogin && EnableCardData)
			{
				Cards = LoadingDatas.LoadedCardList;
			}
			else
			{
				Cards = new FastArray<IngameCard>(CardRandomList.Count);
				Cards.Resize(CardRandomList.Count);
			}
		}

		/// <summary>
		/// The clips are opened from built-in paths in the INGAME_SFX order, so index and enum stay
		/// aligned. Passing isReload rebuilds them even when loaded data exists.
		/// </summary>
		private void LoadSfxs(bool isReload)
		{
			if (isReload || !IngameLoadingDatas.IsSucceed(LoadingDatas))
			{
				PreloadedIngameSfxs = new FastArray<MiniAudio>((int)INGAME_SFX.MaxNum);

                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_RAVE_1_INGAME), false));
                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_RAVE_2_INGAME), false));
                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_RAVE_3_INGAME), false));
                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_RAVE_4_INGAME), false));
                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_MISS_INGAME), false));
                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_PAUSE), false));
                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_RESUME_BEEP), false));
                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_BUTTON_NORMAL), false));
                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_BUTTON_CANCEL), false));
                PreloadedIngameSfxs.Add(MiniAudio.OpenOneshot(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + AssetPathControl.SOUND_GAMEOVER_INGAME), false));
            }
			else
			{
				PreloadedIngameSfxs = LoadingDatas.LoadedIngameSfxs;
			}
		}

		/// <summary>
		/// When loading succeeded, everything is taken from LoadingDatas. If no note has channel
		/// MUSIC_START_ID, matchId stays 0 and note 0 is the one shifted.
		/// </summary>
		private void LoadSequencer()
		{
            if (IngameLoadingDatas.IsSucceed(LoadingDatas))
            {
                IngameRenderer.BG.mainTexture = LoadingDatas.LoadedBG;
                IngameRenderer.BG.isChanged = true;

                Audio = LoadingDatas.LoadedAudio;
                this.Context = LoadingDatas.LoadedContext;
                this.Sequencer = LoadingDatas.LoadedSequencer;

                LoadTrackInfo(0);

                this.Notes = LoadingDatas.LoadedNotes;
                this.BottomNotes = LoadingDatas.LoadedBottomNotes;
                this.LongNotes = LoadingDatas.LoadedLongNotes;
                this.SingleNotes = LoadingDatas.LoadedSingleNotes;
                this.PlayNoteCount = LoadingDatas.LoadedPlayNoteCount;

                this.SequenceInfo = LoadingDatas.LoadedSequenceInfo;
                this.Tempo = LoadingDatas.LoadedTempo;
                this.Speed = LoadingDatas.LoadedSpeed;

                this.Score = LoadingDatas.LoadedScore;
                this.FeverTable = LoadingDatas.LoadedFeverTable;

                if (GameControl.IsBluetooth)
                {
                    int matchId = 0;
                    for (int i = 0; i < Notes.Count; i++)
                    {
                        Note n = Notes[i];
                        if (n.ChannelId == MUSIC_START_ID)
                        {
                            matchId = i;
                            break;
                        }
                    }

                    float musicStartEventDelay = GameControl.BluetoothDelayTime;
                    // All six time fields of that note move earlier by the same Bluetooth delay,
                    // so the note's raw, calibrated and end times stay consistent with each other.
                    Notes[matchId].Sec -= musicStartEventDelay;
                    Notes[matchId].SecCali -= musicStartEventDelay;
                    Notes[matchId].SecCaliEnd -= musicStartEventDelay;
                    Notes[matchId].SecEnd -= musicStartEventDelay;
                    Notes[matchId].SecEndOrigin -= musicStartEventDelay;
                    Notes[matchId].SecOrigin -= musicStartEventDelay;
                }
            }
            else
            {
                LoadSequencer_Test();
            }
        }

        /// <summary>
        /// For each active gem item, names are built as "s", then slot + 1, then animation index +
        /// 1. Example: slot 0 and index 2 give "s13". Arrays with at least 12 entries supply eight
        /// left and four right names from the first 12 entries. Shorter or missing arrays give all
        /// twelve the default "s&lt;slot+1&gt;1". After each Append, the builder length is cut back
        /// so the prefix is reused.
        /// </summary>
        private void LoadSpecialNoteAnim()
        {
            if (null != LoadingDatas.LoadedGemData)
            {
                StringBuilder nameStringBuilder = null;
                for (int i = 0; i < LoadingDatas.LoadedGemData.Items.Length; ++i)
                {
                    IngameLoadingGemData.Item item = LoadingDatas.LoadedGemData.Items[i];
                    if (item.isActive == true)
                    {
                        if (nameStringBuilder == null)
                        {
                            nameStringBuilder = new StringBuilder("s", 16);
                        }
                        nameStringBuilder.Length = "s".Length;

                        nameStringBuilder.Append(item.slot + 1);
                        int lastLength = nameStringBuilder.Length;
                        int[] animIndexes = item.animation;

                        if (null != animIndexes && 12 <= animIndexes.Length)
                        {
                            int animArrayIndex = 0;

                            string leftRapMonster = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string leftJungKook = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string leftSuga = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string leftJimin = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string leftJHope = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string leftV = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string leftJin = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string leftBTS = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;

                            string rightRapMonster = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string rightJungKook = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string rightSuga = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;
                            string rightJimin = nameStringBuilder.Append(animIndexes[animArrayIndex++] + 1).ToString();
                            nameStringBuilder.Length = lastLength;

                            IngameRenderer.SetupSpecialNoteAnimations(item.slot, leftRapMonster, leftJungKook, leftSuga, leftJimin, 
                                leftJHope, leftV, leftJin, leftBTS, rightRapMonster, rightJungKook, rightSuga, rightJimin);
                        }
                        else // load default.
                        {
                            string defaultAnimName = nameStringBuilder.Append(1).ToString();
                            nameStringBuilder.Length = lastLength;

                            IngameRenderer.SetupSpecialNoteAnimations(item.slot, defaultAnimName, defaultAnimName, defaultAnimName, 
                                defaultAnimName, defaultAnimName, defaultAnimName, defaultAnimName, defaultAnimName, defaultAnimName, 
                                defaultAnimName, defaultAnimName, defaultAnimName);
                        }
                    }
                }

                // Apply loaded animations.
                IngameRenderer.ApplySpecialNoteAnimations();
            }
        }

        /// <summary>
        /// Builds streaming-asset test paths for TestKey: EASY and any unlisted difficulty use the
        /// "_4" pattern, NORMAL uses "_7" and HARD uses "_13".
        /// </summary>
        private void LoadTestUnity(out string patternUri, out string audioUri)
        {
            SetDifficult(TestKey);

            audioUri = Application.streamingAssetsPath + "/test/music_ek_ove.a.bytes";

            string testStr = "music_ek_ove";

            switch (Difficult)
            {
                case Difficult.EASY:
                    patternUri = Application.streamingAssetsPath + "/test/" + testStr + "_4.seq";
                    break;
                case Difficult.NORMAL:
                    patternUri = Application.streamingAssetsPath + "/test/" + testStr + "_7.seq";
                    break;
                case Difficult.HARD:
                    patternUri = Application.streamingAssetsPath + "/test/" + testStr + "_13.seq";
                    break;
                default:
                    patternUri = Application.streamingAssetsPath + "/test/" + testStr + "_4.seq";
                    break;
            }
        }

		public bool IsLoadFromTool { get; private set; }

		/// <summary>
		/// Expects exactly three command-line arguments: the executable, a pattern path and a start
		/// tick. Any other count returns false with null and 0. int.Parse throws when the tick is
		/// not an integer.
		/// </summary>
		private bool LoadFromTool(out string patternUri, out int startTick)
		{
			const int indexer_path = 1;
			const int indexer_tick = 2;

			string[] infos = Environment.GetCommandLineArgs();

			bool isLoadFromTool = (3 == infos.Length);
			if (isLoadFromTool)
			{
				patternUri = infos[indexer_path];
				startTick = int.Parse(infos[indexer_tick]);

				Screen.SetResolution(1136, 640, false);

				return true;
			}
			else
			{
				patternUri = null;
				startTick = 0;

				return false;
			}
		}

		/// <summary>
		/// View time is 3.5 s on HARD, 4.25 s on NORMAL and 5 s otherwise, turned into ticks and
		/// divided by Speed. Example: 960 ticks per second on NORMAL at speed 2 gives 960·4.25/2 =
		/// 2040 ticks. Difficulties other than the three listed keep the easy gauge values.
		/// IsLoaded lets the next Update leave Waiting.
		/// </summary>
		private void LoadLastSetup()
		{
			if(GameControl.IsMultiTempo)
            {
				UpdateTempo(true);
				MakeTempoList();
                MappingBPMToNotes();
				// -1 never equals a real tempo id, so the first UpdateTempo during play always
				// runs CalculateEndTick_Push.
				nowTempoId = -1;
			}
			else
            {
				float viewDurationLimitSec = (Difficult == Difficult.HARD ? 3.5f : Difficult == Difficult.NORMAL ? 4.25f : 5.0f);
				ViewDuration = (int)(Tempo.tickPerSec * viewDurationLimitSec / Speed);
				ComboDivision = (float)(Tempo.secPerBeat / 6.0);
			}

			IsLoaded = true;

			switch (Difficult)
			{
				case Difficult.EASY:
					LifeGaugeMissPenalty = GameControl.LifeGaugeEasyPenalty;
					LifeGaugeRecover = GameControl.LifeGaugeEasyRecover;
					LifeGaugeCardPenalty = GameControl.LifeGaugeEasyCardPenalty;
					LifeGaugeCardRecover = GameControl.LifeGaugeEasyCardRecover;
					break;

				case Difficult.NORMAL:
					LifeGaugeMissPenalty = GameControl.LifeGaugeNormalPenalty;
					LifeGaugeRecover = GameControl.LifeGaugeNormalRecover;
					LifeGaugeCardPenalty = GameControl.LifeGaugeNormalCardPenalty;
					LifeGaugeCardRecover = GameControl.LifeGaugeNormalCardRecover;
					break;

				case Difficult.HARD:
					LifeGaugeMissPenalty = GameControl.LifeGaugeHardPenalty;
					LifeGaugeRecover = GameControl.LifeGaugeHardRecover;
					LifeGaugeCardPenalty = GameControl.LifeGaugeHardCardPenalty;
					LifeGaugeCardRecover = GameControl.LifeGaugeHardCardRecover;
					break;
			}

			SetLifeGaugeState();

			// Without a positive loaded mission value, or with the feature off, the mission
			// display is set to 0.
			if (EnableTopScore && EnableMission)
			{
				if (IsLogin)
				{
					int missionValue = LoadingDatas.LoadedMissionValue;
					if (0 < missionValue)
					{
						IngameRenderer.SetTopMission((uint)missionValue);
					}
					else
					{
						IngameRenderer.SetTopMission(0);
					}
				}
				else
				{
					IngameRenderer.SetTopMission(0);
				}
			}
			else
			{
				IngameRenderer.SetTopMission(0);
			}

			Reset();
		}

		/// <summary>
		/// Recomputes every note's timing from the current NoteSyncSec and CalibrationSec. Call it
		/// after GameControl.NoteSync or Calibration changes, or judgements keep using the old
		/// offsets.
		/// </summary>
		public void ResyncNotes()
		{
			float noteSyncSec = NoteSyncSec;
			float caliSec = CalibrationSec;

			for (int i = 0, iend = Notes.Count; i < iend; ++i)
			{
				Notes[i].Resync(Context, noteSyncSec, caliSec);
			}
		}

		/// <summary>
		/// For a positive start time, the sequencer is moved there and the previous-frame values
		/// are taken from it. UpdateViewNotes then runs with isSeek true, which ends skipped notes
		/// as silent misses without effects or rendering. Zero or negative starts from the
		/// beginning with zeroed previous values.
		/// </summary>
		private void Play(float sec)
		{
			if (null == Sequencer)
			{
				return;
			}

			if (0.0f < sec)
			{
				secPrev = Sequencer.Sec = sec;
				Sequencer.Update();

				tickPrev = Sequencer.Tick;
				tickRealPrev = (float)Sequencer.TickReal;
				tickRoundPrev = (int)(tickRealPrev + 0.5);

				beat01Prev = Sequencer.Beat01;
				measure01Prev = Sequencer.Measure01;
				measurePrev = Sequencer.Measure;

				UpdateViewNotes(tickPrev, tickRealPrev, tickRoundPrev, sec, 0.0f, beat01Prev, true);
			}
			else
			{
				tickPrev = 0;
				tickRealPrev = 0.0f;
				tickRoundPrev = 0;

				secPrev = 0.0f;
				beat01Prev = 0.0f;
				measure01Prev = 0.0f;
				measurePrev = 0.0f;
			}
		
			Sequencer.Play();
		}

		public bool IsPaused { get; private set; }

		private bool IsNetworkConnected()
		{
			return NetworkReachability.NotReachable != Application.internetReachability;
		}

		/// <summary>
		/// The music is paused and moved to the sequencer's position only when its state is one of
		/// the three codes UpdateAudioSync also checks. IsPaused stops autoplay in UpdateViewNotes.
		/// </summary>
		private void Pause()
		{
			if (null == Sequencer)
			{
				return;
			}

			Sequencer.Pause();

			if (-1 != AudioHandle)
			{
				int state = MiniAudio.GetState(AudioHandle);
				if (101 == state || 104 == state || 105 == state)
				{
					MiniAudio.Pause(AudioHandle);
					float secAudio = AudioSyncSec;
					MiniAudio.SetSecTime(AudioHandle, secAudio);
				}
			}

			IsPaused = true;
		}

		/// <summary>
		/// The audio is moved to the sequencer's position before resuming, so drift built up while
		/// paused is dropped. Once the sequencer has passed the clip's length the audio is left
		/// alone. A garbage collection runs at the end.
		/// </summary>
		public void Resume()
		{
			if (null == Sequencer)
			{
				return;
			}

			Sequencer.Play();

			if (-1 != AudioHandle)
			{
				float secAudio = AudioSyncSec;
				if (secAudio < Audio.Info.secTimeLength)
				{
					int state = MiniAudio.GetState(AudioHandle);
					if (102 == state)
					{
						MiniAudio.SetSecTime(AudioHandle, secAudio);
						MiniAudio.Resume(AudioHandle);
					}
				}
			}

			IsPaused = false;

			System.GC.Collect();
		}

		/// <summary>
		/// Clearing AudioHandle and IsAudioPlayStart lets a later play start the music again from
		/// its start event.
		/// </summary>
		public void Stop()
		{
			if (null == Sequencer)
			{
				return;
			}

			this.State = STATE.Stopped;

			if (-1 != AudioHandle)
			{
				MiniAudio.Stop(AudioHandle);
				AudioHandle = -1;
			}

			IsAudioPlayStart = false;

			Sequencer.Stop();
		}

		/// <summary>
		/// Clears per-play state so the same loaded chart can be played again. Life is set to full
		/// before SetLifeGaugeState, so the fever state starts at Begin. Card points are set first
		/// and then overwritten by SetCardInfo when cards exist. The theme bonus popup opens only
		/// while PopupThemeBonus.IsFirst holds.
		/// </summary>
		public void Reset()
		{
			if (null == Sequencer)
			{
				return;
			}

			IngameRenderer.NoteScale = LoadingDatas.NoteScale;

			// Only the first eventCount notes are cleared, so Notes must hold at least that many
			// entries.
			int notesCnt = SequenceInfo.eventCount;
			for (int i = 0; i < notesCnt; ++i)
			{
				Notes[i].Clear();
			}

			for (int j = 0; j < (int)JUDGEMENT.MaxNum; j++)
			{
				JudgementCount[j] = 0;
			}

			for (int k = 0; k < 8; ++k)
			{
				SpecialNoteCount[k] = 0;
			}

			CollectEventItemCount = 0;

			LongExceptCount = 0;

			BottomNotes.Clear();
			LongNotes.Clear();

			Sequencer.Tick = 0;
			BeforePlayStartEventId = 0;

			CurrentLifeGauge = GameControl.LifeGaugeMax;
			CurrentLifeGaugeNormalized = 1.0f;

            if (TestCardSytemValue == true)
            {
                CurrentLifeGaugeCardPoint = TestLifeGaugePoint;
                CurrentCardPointValue = TestCardPoint;
            }
            else
            {
                CurrentLifeGaugeCardPoint = 0;
                CurrentCardPointValue = 0;
            }                                     

            SetLifeGaugeState();

            Score.Reset();
			ComboCount = ComboCountMax = 0;

			LongL = LongR = null;

			IngameRenderer.Clear();

			// 리셋 후 탑 UI 뷰 갱신
			IngameRenderer.RenderTopView(Score.CurrentScore);

			CardAnimation = false;
			CardIndexer = CardIndexerPrev = 0;

			if (null != Cards)
			{
				ResetCardImage();
				SetCardInfo();
			}

			// THEMED BONUS
			// ONE TIME CHECK!
			if (EnableThemeBonus && !IsCustomMode && PopupThemeBonus.IsFirst)
			{
				IsUsingThemeBonus = true;

				if (IsUsingThemeBonus)
				{
					PopupThemeBonus.Open(LoadingDatas.LoadedRaveBonus);
				}
			}
			else
			{
				IsUsingThemeBonus = false;

				PopupThemeBonus.Close();
			}
		}

		public FixedPool<IngameTouch> Touches { get; private set; }
		/// <summary>
		/// Each call turns Unity touches into pooled IngameTouch objects. All touches are first
		/// marked for erase, and each live finger then clears its mark. A finger seen mid-gesture
		/// with no entry gets a new entry marked Began. An unmatched entry that has not ended
		/// becomes Canceled for one frame, so parsing sees a release, and is removed on the next
		/// call. New fingers are dropped while the 16-slot pool is full.
		/// </summary>
		public FixedPool<IngameTouch> MakeIngameTouches
		{
			get
			{
				int unityTouchCnt = Input.touchCount;

				int ingameTouchCnt = Touches.Count;

				// 터치 리스트 재사용
				for (int i = 0; i < ingameTouchCnt; i++)
				{
					Touches[i].EraseMask = true;
				}
				
				// Unity Touch로 IngameTouch 생성
				for (int j = 0; j < unityTouchCnt; j++)
				{
					Touch touch = Input.GetTouch(j);
					TouchPhase phase = touch.phase;

					IngameTouch ingameTouch = null;

					// A Began touch always takes a new slot from the pool; existing entries are
					// not searched for its finger id.
					if (TouchPhase.Began == phase)
					{
						if (0 < Touches.FreeCount)
						{
							ingameTouch = Touches.Alloc();

							ingameTouch.Reset();

							ingameTouch.Id = touch.fingerId;
							ingameTouch.Pos = NGUIPosition.TouchPosToNGUILocalPos(touch.position);
							ingameTouch.Phase = phase;

							ingameTouch.EraseMask = false;
						}
					}
					else
					{
						int touchId = touch.fingerId;

						for (int k = 0; k < ingameTouchCnt; k++)
						{
							if (touchId == Touches[k].Id)
							{
								ingameTouch = Touches[k];
								break;
							}
						}

						if (null != ingameTouch)
						{
							ingameTouch.Pos = NGUIPosition.TouchPosToNGUILocalPos(touch.position);
							ingameTouch.Phase = phase;

							ingameTouch.EraseMask = false;
						}
						else
						{
							if (0 < Touches.FreeCount)
							{
								ingameTouch = Touches.Alloc();

								ingameTouch.Reset();

								ingameTouch.Id = touch.fingerId;
								ingameTouch.Pos = NGUIPosition.TouchPosToNGUILocalPos(touch.position);
								ingameTouch.Phase = TouchPhase.Began;

								ingameTouch.EraseMask = false;
							}
						}
					}
				}

				// 일 돌아간 IngameTouch 제거
				for (int i = ingameTouchCnt - 1; 0 <= i; --i)
				{
					if (Touches[i].EraseMask)
					{
						IngameTouch ingameTouch = Touches[i];

						if ((TouchPhase.Ended != ingameTouch.Phase) && (TouchPhase.Canceled != ingameTouch.Phase))
						{
							ingameTouch.Phase = TouchPhase.Canceled;
						}
						else
						{
							Touches.RemoveAt(i);
						}
					}
				}

				return Touches;
			}
		}

		/// <summary>
		/// The previous ChannelId is saved first so UpdateInputParse can compare the old and new
		/// channels. A Began touch aims at a note whose touch rect contains it: it replaces a
		/// missing, ended or judged aim, prefers a note with larger Pos01, and otherwise prefers
		/// the nearer note. Moved and Stationary touches re-aim only at the live segment of a long
		/// note held by this touch. The return is true when the touch is over a track or aimed at a
		/// note.
		/// </summary>
		private bool ContainsTrack(IngameTouch it, float sec)
		{
			it.OldChannelId = it.ChannelId;
			if (TouchTrackArea.Contains(it.Pos))
			{
				bool isAutoAimed = false;

				bool isAutoAimPhase =
						(TouchPhase.Began == it.Phase) ||
						(TouchPhase.Stationary == it.Phase) ||
						(TouchPhase.Moved == it.Phase);

				if (isAutoAimPhase)
				{
					if (0 < BottomNotes.Count)
					{
						if (TouchPhase.Began == it.Phase)
						{
							for (LinkedListNode<Note> node = BottomNotes.First; null != node; node = node.Next)
							{
								Note n = node.Value;
								if (JUDGEMENT.None == n.Judge)
								{
									if (!n.IsLongNote || n.IsLongStart)
									{
										if (n.TouchRect2d.Contains(it.Pos))
										{
											if (n == it.AutoAimNote)
											{
												isAutoAimed = true;
											}
											else
											{
												float length = (n.Pos2d - it.Pos).magnitude;

												if ((-1 == it.AutoAimChannelId) || (null != it.AutoAimNote && (it.AutoAimNote.IsEnd || it.AutoAimNote.Judge != JUDGEMENT.None)))
												{
													it.SetAutoAim(n.ChannelId, length, n);
													isAutoAimed = true;
												}
												else if (null != it.AutoAimNote && it.AutoAimNote.Pos01 < n.Pos01)
												{
													it.SetAutoAim(n.ChannelId, length, n);
													isAutoAimed = true;
												}
												else if (it.AutoAimDistance > length)
												{
													it.SetAutoAim(n.ChannelId, length, n);
													isAutoAimed = true;
												}
											}
										}
									}
								}
							}
						}
						else
						{
							for (LinkedListNode<Note> node = BottomNotes.First; null != node; node = node.Next)
							{
								Note n = node.Value;

								if (JUDGEMENT.None == n.Judge)
								{
									if (!n.IsLongStart)
									{
										if (n.IsLongNote)
										{
											if (!n.LongInfo.IsMiss)
											{
												if (null != n.LongInfo.Current)
												{
													if (n.LongInfo.Current == n || n.LongInfo.Current.LongNext == n)
													{
														// The next long note becomes a target only once
														// GetRateLong for it is positive, that is, once the
														// time is inside its front window.
														if (n.LongInfo.Current == n || 0.0f < GetRateLong(sec, n.LongInfo.Current.LongNext.SecCali))
														{
															if (n.LongInfo.Touch == it)
															{
																if (n.TouchRect2d.Contains(it.Pos))
																{
																	if (n == it.AutoAimNote)
																	{
																		isAutoAimed = true;
																	}
																	else
																	{
																		float length = (n.Pos2d - it.Pos).magnitude;

																		if ((-1 == it.AutoAimChannelId) || (null != it.AutoAimNote && (it.AutoAimNote.IsEnd || it.AutoAimNote.Judge != JUDGEMENT.None)))
																		{
																			it.SetAutoAim(n.ChannelId, length, n);
																			isAutoAimed = true;
																		}
																		else if (it.AutoAimDistance > length)
																		{
																			it.SetAutoAim(n.ChannelId, length, n);
																			isAutoAimed = true;
																		}																	
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				else if (it.IsAlreadyAutoAim)
				{
					if (
							(TouchPhase.Stationary == it.Phase) ||
							(TouchPhase.Moved == it.Phase)
						)
					{
						if (-1 != it.OriginChannelId && TouchTrackRects[it.OriginChannelId].Contains(it.Pos))
						{
							isAutoAimed = true;
						}
					}
				}

				// CHECK ORIGIN
				int newOriginChannelId = -1;
				// The first matching rect wins, so overlapping rects favour the lower index.
				for (int i = 0; i < TouchTrackRects.Length; i++)
				{
					if (TouchTrackRects[i].Contains(it.Pos))
					{
						newOriginChannelId = i * TouchTrackStride;
						break;
					}
				}

				if (-1 == newOriginChannelId)
				{
					if (TouchTrackSideRects[0].Contains(it.Pos))
					{
						newOriginChannelId = 0;
					}
					else if (TouchTrackSideRects[1].Contains(it.Pos))
					{
						newOriginChannelId = 12;
					}
				}

				// When the origin channel changes and no aim was found this frame, the old aim is
				// dropped so the touch is not held on a note it has left.
				if (!it.IsAlreadyAutoAim)
				{
					it.OriginChannelId = newOriginChannelId;
				}
				else if (it.OriginChannelId != newOriginChannelId)
				{
					if (!isAutoAimed)
					{
						it.ClearAutoAim();
					}

					it.OriginChannelId = newOriginChannelId;
				}

				return (-1 != newOriginChannelId || isAutoAimed);
			}
			else
			{
				it.ClearAutoAim();
				it.OriginChannelId = -1;

				return false;
			}
		}

		/// <summary>
		/// With input enabled, End and Lost from the previous frame become Idle, per-channel
		/// judgement flags are cleared, and touches are parsed. Touches outside the tracks are
		/// offered to the pause button. The autoplay touches set to Began in the last
		/// UpdateViewNotes are ended here, and their OriginChannelId of -1 makes them free again.
		/// With input disabled, every track still held is marked Lost.
		/// </summary>
		private void UpdateInput(bool trackEnabled, float sec)
		{
			if (trackEnabled)
			{
				for (int i = 0, iend = TouchTrackInfo.Length; i < iend; ++i)
				{
					if (TrackInfo.TRACK_STATE.End == TouchTrackInfo[i].State || TrackInfo.TRACK_STATE.Lost == TouchTrackInfo[i].State)
					{
						TouchTrackInfo[i].State = TrackInfo.TRACK_STATE.Idle;
					}

					TouchTrackJudgement[i] = 0;
				}

				FixedPool<IngameTouch> ingameTouches = MakeIngameTouches;
				for (int i = 0, iend = ingameTouches.Count; i < iend; ++i)
				{
					IngameTouch it = ingameTouches[i];

					if (null != it.AutoAimNote)
					{
						// The distance to the aimed note is refreshed before ContainsTrack, so its
						// nearer-note comparison uses this frame's positions.
						it.AutoAimDistance = (it.AutoAimNote.Pos2d - it.Pos).magnitude;
					}

					if (ContainsTrack(it, sec))
					{
						UpdateInputParse(it);
					}
					else
					{
						ContainsGUI(it);
					}

					// TOUCH FIRST ENTERD?
					it.IsNew = false;
				}

				if (IsAutoPlay)
				{
					AutoL.Phase = TouchPhase.Ended;
					AutoR.Phase = TouchPhase.Ended;

					UpdateInputParse(AutoL);
					UpdateInputParse(AutoR);

					AutoL.OriginChannelId = -1;
					AutoR.OriginChannelId = -1;

					AutoL.IsNew = AutoR.IsNew = false;
				}
			}
			else
			{
				for (int i = 0, iend = TouchTrackInfo.Length; i < iend; ++i)
				{
					if (TrackInfo.TRACK_STATE.None != TouchTrackInfo[i].State)
					{
						if (TrackInfo.TRACK_STATE.End == TouchTrackInfo[i].State || TrackInfo.TRACK_STATE.Lost == TouchTrackInfo[i].State)
						{
							TouchTrackInfo[i].State = TrackInfo.TRACK_STATE.Idle;
						}
						else
						{
							// 다 돌아왔는데, 떼지 않아서 게속 남아있는 트랙 만큼 LOST
							TouchTrackInfo[i].State = TrackInfo.TRACK_STATE.Lost;
						}
					}

					TouchTrackJudgement[i] = 0;
				}
			}
		}

		/// <summary>
		/// Began puts the new channel in UseBegan. Moved or Stationary give Use on the same
		/// channel, or UseMoved when sliding from a held channel; sliding onto a track from outside
		/// starts no hold. Ended and Canceled put both channels in End. A channel the touch left
		/// becomes Lost unless it had already ended.
		/// </summary>
		private void UpdateInputParse(IngameTouch it)
		{
			int nowId = it.ChannelId;
			int oldId = it.OldChannelId;

			TrackInfo nowTrackInfo = ((-1 != nowId) ? TouchTrackInfo[nowId] : null);
			TrackInfo oldTrackInfo = ((-1 != oldId) ? TouchTrackInfo[oldId] : null);

			switch (it.Phase)
			{
				case UnityEngine.TouchPhase.Began:
					if (-1 != nowId)
					{
						nowTrackInfo.State = TrackInfo.TRACK_STATE.UseBegan;
						nowTrackInfo.Touch = it;
					}

					if (-1 != oldId && oldId != nowId)
					{
						if (TrackInfo.TRACK_STATE.End != oldTrackInfo.State)
						{
							oldTrackInfo.State = TrackInfo.TRACK_STATE.Lost;
						}

						oldTrackInfo.Touch = null;
					}
					break;

				case UnityEngine.TouchPhase.Moved:
				case UnityEngine.TouchPhase.Stationary:
					if (-1 != nowId)
					{
						if(TrackInfo.TRACK_STATE.Use == nowTrackInfo.State ||
							(-1 != oldId && (
							 (TrackInfo.TRACK_STATE.Use == oldTrackInfo.State || TrackInfo.TRACK_STATE.UseBegan == oldTrackInfo.State || TrackInfo.TRACK_STATE.UseMoved == oldTrackInfo.State)
							 )))
						{
							if (oldId != nowId)
							{
								nowTrackInfo.State = TrackInfo.TRACK_STATE.UseMoved;
							}
							else
							{
								nowTrackInfo.State = TrackInfo.TRACK_STATE.Use;
							}

							nowTrackInfo.Touch = it;
						}
					}

					if (-1 != oldId && oldId != nowId)
					{
						if (TrackInfo.TRACK_STATE.End != oldTrackInfo.State)
						{
							oldTrackInfo.State = TrackInfo.TRACK_STATE.Lost;
						}

						oldTrackInfo.Touch = null;
					}
					break;

				case UnityEngine.TouchPhase.Ended:
				case UnityEngine.TouchPhase.Canceled:
				{
					if (-1 != nowId)
					{
						nowTrackInfo.State = TrackInfo.TRACK_STATE.End;
						nowTrackInfo.Touch = null;
					}

					if (-1 != oldId && oldId != nowId)
					{
						oldTrackInfo.State = TrackInfo.TRACK_STATE.End;
						oldTrackInfo.Touch = null;
					}
				}
				break;
			}
		}

		/// <summary>
		/// Two synthetic touches used by autoplay. An OriginChannelId of -1 marks one as free for
		/// the next note.
		/// </summary>
		private IngameTouch AutoL = new IngameTouch(10001);
		private IngameTouch AutoR = new IngameTouch(10002);

		/// <summary>
		/// Collects the notes placed this frame. They are drawn after the long-line pass, from the
		/// last added to the first.
		/// </summary>
		private Ext.Collection.AntiGC.FastArray<Note> RenderNoteBuffer = new Ext.Collection.AntiGC.FastArray<Note>(1024);

		private void PreUpdateAutoAim(int tick, float tickReal, int tickRound)
		{
			if (null == Sequencer)
			{
				return;
			}
		}

		/// <summary>
		/// isMiss is read before SetJudgement. A part of a long group already marked as missed
		/// therefore still resets combo, but gets no second life penalty or miss display. With
		/// isEffect false, as during a seek, only the judgement and the combo reset happen.
		/// </summary>
		private void OnMiss(Note note, int tick, bool isEffect)
		{
			bool isMiss = !note.IsLongNote || !note.LongInfo.IsMiss;

			note.SetJudgement(this, 0.0f, JUDGEMENT.Miss, tick, false);

			ComboCount = 0;

			// MISS EFFECT
			if (isEffect)
			{
				IngameRenderer.HideNoteGuide(note);

				if (isMiss)
				{
					if (EnableRaveAndGauge)
					{
						CalcLifeAndFeverState(note.Judge);
					}

					if (EnableMiss && EnableJudgement)
					{
						IngameRenderer.RenderJudgement(note, ComboCount, true);

					}

					if (EnableMiss)
					{
						IngameRenderer.PlayMissShake();
					}

					if (EnableRaveAndGauge)
					{

						IngameRenderer.RenderFeverAndLifeGauge(CurrentFeverIndex, CurrentGaugeNormalized, false);
					}
				}

			}
		}

		/// <summary>
		/// Dereferences the pointer GetTempo(0) returns, copying the SEQTempo value, and then
		/// recomputes ViewDuration and ComboDivision the same way LoadLastSetup does. Only entry 0
		/// is read. When the sequencer's tempo id has changed, CalculateEndTick_Push runs once for
		/// the new id.
		/// </summary>
		private unsafe void UpdateTempo(bool isInit = false)
        {
			if(isInit || GameControl.IsMultiTempo)
            {
				this.Tempo = *Sequencer.GetTempo(0);

				float viewDurationLimitSec = (Difficult == Difficult.HARD ? 3.5f : Difficult == Difficult.NORMAL ? 4.25f : 5.0f);
				ViewDuration = (int)(Tempo.tickPerSec * viewDurationLimitSec / Speed);
				ComboDivision = (float)(Tempo.secPerBeat / 6.0);
			}

			if(GameControl.IsMultiTempo && nowTempoId != Sequencer.TempoId)
            {
				nowTempoId = Sequencer.TempoId;
				CalculateEndTick_Push();
			}
		}

		/// <summary>
		/// Scans the events from BeforePlayStartEventId up to tick + ViewDuration. Play notes
		/// become viewed and register their long group. Unjudged notes past their rear window are
		/// missed. Notes that have travelled far enough are judged against the track states, which
		/// updates combo, score, gauges and effects. The first ObjectId-1 note starts the music.
		/// Finished notes end and move the scan window forward. Long groups are then settled or
		/// drawn, and the collected notes rendered.
		/// </summary>
		private void UpdateViewNotes(int tick, float tickReal, int tickRound, float sec, float deltaSec, float beat01, bool isSeek)
		{
			if (null == Sequencer)
			{
				return;
			}

			if (GameControl.IsMultiTempo)
			{
				UpdateTempo();
				BeatPerMinute = Tempo.beatPerMinute;
				TempoTickEnd = Tempo.tickEnd;
			}

			int viewDuration = ViewDuration + tick;
			float viewDurationReal = ViewDuration + tickReal;
			
			BottomNotes.Clear();

			bool isChanged = false;
			bool isScoreChanged = false;

			// Up to two long groups that get hold input during this scan are recorded here. The
			// next UpdateGame reads them to detect a release.
			LongL = LongR = null;

			int lockTick = 0;

			// ViewEvent's boolean result gates the scan. When it returns false, the note loop is
			// skipped, but long groups are still settled and drawn.
			bool isNextEvent = Sequencer.ViewEvent(0, viewDuration, false, BeforePlayStartEventId);
			if (isNextEvent)
			{
				RenderNoteBuffer.Clear();

				for (int viewEventListIndex = 0; viewEventListIndex < Sequencer.ViewEventList.Count; viewEventListIndex++)
				{
					int noteId = Sequencer.ViewEventList[viewEventListIndex];
					if(noteId > lockTick)
                    {
						lockTick = noteId;
                    }
					Note n = Notes[noteId];

					// Ended notes are skipped, and ending the note at the window start advances
					// the start id, so the next frame scans fewer events.
					if (n.IsEnd)
					{
						// 뷰어블 노트스 리스트 갯수 관리를 위해...
						if (BeforePlayStartEventId == n.Id)
						{
							BeforePlayStartEventId++;
						}

						continue;
					}

					bool isMiss = false;

					if (n.IsPlayNote)
					{
						if (!n.IsView)
						{
							n.IsView = true;

							// LONG NOTE INFO
							if (n.IsLongStart)
							{
								LongNotes.AddLast(n.LongInfo);
							}
							else if (n.IsLongNote)
							{
								if (!n.LongInfo.Start.IsView)
								{
									n.LongInfo.Start.IsView = true;

									LongNotes.AddLast(n.LongInfo);
								}
							}
						}

						if (!IsPaused && IsAutoPlay)
						{
							// In multi-tempo play, a play note with Tick 0 stops the scan of the
							// list for this frame. The same check is repeated before judging and
							// before placing a note.
							if (GameControl.IsMultiTempo && n.Tick == 0) break;
							UpdateAutoPlay(n, tick);
						}

						if (JUDGEMENT.None == n.Judge)
						{
							if (GameControl.IsMultiTempo && n.Tick == 0) break;

							// Each note kind uses its own rear window. Example: a plain note at
							// SecCali 12.0 with the default 0.3 s window becomes a miss once sec
							// exceeds 12.3.
							if (n.IsLongEnd)
							{
								isMiss = sec > (n.SecCali + SEC_JUDGEMENT_REAR_LONGEND);
							}
							else if (n.IsLongMiddle)
							{
								isMiss = sec > (n.SecCali + SEC_JUDGEMENT_REAR_LONG);
							}
							else
							{
								isMiss = sec > (n.SecCali + SEC_JUDGEMENT_REAR);
							}
						}

						if (isMiss)
						{
							OnMiss(n, tick, !isSeek);
						}

						// Notes are placed and judged only on non-seek frames and when not missed.
						// For long notes only the start, the current part and the part right after
						// the current one are considered.
						bool needRender = false;
						bool isFirst = false;

						if (!isMiss && !isSeek)
						{
							if (GameControl.IsMultiTempo && n.Tick == 0) break;
							if (GameControl.IsMultiTempo)
							{
								TempoInfo bpmInfo = GetDynamicTempo(n.tempoId);
								IngameRenderer.UpdateNotePosition(n, viewDurationReal, ViewDuration, BeatPerMinute, bpmInfo.BeatPerMinute, Sequencer.TempoId);
							}
							else 
								IngameRenderer.UpdateNotePosition(n, viewDurationReal, ViewDuration, -1, -1, -1);

							RenderNoteBuffer.Add(n);

							isFirst = n.IsFirst;

							needRender = JUDGEMENT.Miss != n.Judge;

							if (n.IsLongNote)
							{
								needRender &= n.IsLongStart || n.IsLongCurrent ||
                                              (null != n.LongInfo.Current && n.LongInfo.Current.LongNext == n);
							}

							// Only notes past 70% of PosCali01 are judged or given a guide. A note
							// at 0.5 cannot be hit yet, even if its track is touched.
							needRender &= (0.70f < n.PosCali01);
                        }

						if (needRender)
						{
							int nowJudgeValue = 0;
							JUDGEMENT oldJudge = n.Judge;

							if (JUDGEMENT.None == n.Judge)
							{
								// UpdateNoteJudgement returns true when it set a judgement, so
								// isMiss here means "judged this frame" and earns one combo step.
								isMiss = UpdateNoteJudgement(tick, sec, n);
								if (isMiss)
								{
									nowJudgeValue = 1;

									// Good or better counts. For special, non-long notes this also
									// adds to both event counters.
									if (0 < (int)n.Judge)
									{
										if(n.IsLongNote)
                                        {
											isChanged = true;
                                        }
										else if(n.IsSpecial)
                                        {
											// 오픈 컨텐츠 100프로 보상 이벤트 체크용 코드
											SpecialNoteCount[n.SpecialType]++;
											CollectEventItemCount++;
                                        }
									}
								}
							}
							else if (n.IsLongCurrent && JUDGEMENT.Miss != n.Judge)
							{
								// UpdateLongTouch returns -1 when nothing is held, so any value of
								// 0 or more marks a live hold for the long coolbomb.
								nowJudgeValue = UpdateLongTouch(tick, sec, deltaSec, n.LongInfo);

								isChanged |= (-1 < nowJudgeValue);

								if(isChanged)
								{
									if(null == LongL)
                                    {
										LongL = n.LongInfo;
									}
									else if(null == LongR)
                                    {
										LongR = n.LongInfo;
									}
								}
							}
						
							bool isJudgementChanged = (oldJudge != n.Judge);

							// Parts of a long group add combo and show judgements only while the
							// group has never been released or missed, unless this is the note's
							// first judgement or the judgement just changed.
							bool needJudgementRender = isFirst || isJudgementChanged ||
								!n.IsLongNote ||
								(!n.LongInfo.IsReleasedEvenOnce && !n.LongInfo.IsMissEvenOnce);


							if (isMiss || isJudgementChanged || (0 < nowJudgeValue && n.IsLongCurrent))
							{
								if (Note.NOTE_TYPE.Long != n.NoteType)
								{
									IngameRenderer.HideNoteGuide(n);
								}

								if (0 < nowJudgeValue)
								{
									// COMBO COUNT
									if (needJudgementRender)
									{
										// The conditional only ever adds nowJudgeValue here, since
										// this block already requires it to be positive.
										ComboCount += (uint)((0 < nowJudgeValue) ? nowJudgeValue : 0);
										if (ComboCountMax < ComboCount)
											ComboCountMax = ComboCount;
									}

									// SCORE COUNT
									if (isFirst)
										Score.AddScore(n.Judge, n.NoteType);

                                    if (EnableRaveFx)
                                    {
                                        // RAVE BONUS
                                        if (FEVER.Fever <= CurrentFeverState)
                                        {
                                            // The rave bonus shown is at least 1, so the display
                                            // never shows 0 while in fever.
                                            uint raveShowBonus = (uint)Mathf.Max(Score.CurrentRaveBonus, 1);

                                            // RAVE MESSAGE
                                            IngameRenderer.SetTopRaveBonus(raveShowBonus);
                                        }
                                    }

                                    // UI 렌더링 갱신
                                    if (isFirst || isJudgementChanged || JUDGEMENT.Miss != n.Judge)
									{
										if (needJudgementRender)
										{
											if (EnableJudgement)
											{
												IngameRenderer.RenderJudgement(n, ComboCount, isFirst);
											}
										}

										if (isFirst || isJudgementChanged)
										{
											// CARD ENERGY
											if (isFirst)
											{
												if (EnableCardBonus)
												{
													IngameRenderer.RenderCardBonus(n, (uint)Score.CurrentCardBonus);
												}
											}

											// FEVER + LIFEGAGUE
											if (isFirst)
											{
												if (EnableRaveAndGauge)
												{
													CalcLifeAndFeverState(n.Judge);

													IngameRenderer.RenderFeverAndLifeGauge(CurrentFeverIndex, CurrentGaugeNormalized, false);
												}
											}
										}

										if (JUDGEMENT.Miss != n.Judge)
										{
											if (EnableCoolbomb)
											{
												IngameRenderer.RenderCoolbomb(n, isFirst);
												
											}

											// A later successful judgement clears the group's miss
											// flag, so a missed and recovered long group is drawn
											// normally again.
											if (n.IsLongNote && n.LongInfo.IsMiss)
											{
												n.LongInfo.IsMiss = false;
											}
										}
									}

									isScoreChanged = true;
								}
							}
							else
							{
								if (JUDGEMENT.None == n.Judge)
								{
									// render track
									{
										if (Note.NOTE_TYPE.Long != n.NoteType)
										{
											if(EnableNoteGuide)
												IngameRenderer.RenderNoteGuide(n);
										}
									}
								
									// Unjudged notes inside the touch area go into BottomNotes,
									// where ContainsTrack can aim at them next frame.
									if (TouchTrackArea.Contains(n.Pos2d))
									{
										BottomNotes.AddLast(n);
									}
								}
							}
						}
					}
					else
					{
						// Non-play events have no judgement. They count as missed once their
						// TickEnd is behind the current tick, which ends them and lets the scan
						// window move on.
						isMiss = (n.TickEnd < tick);
					}

					// The music starts once, when sequencer time reaches this event's SecOrigin.
					// It starts at the offset already passed, so a late frame or a seek begins
					// mid-clip. Example: event at 2.0 s, frame at 2.016 s, so the audio starts at
					// 0.016 s. It is paused at once when suspended or when a popup is open.
					if (1 == n.ObjectId)
					{
						if (!IsAudioPlayStart)
						{
							if (n.SecOrigin <= sec)
							{
								AudioStartSec = n.SecOrigin;
								IsAudioPlayStart = true;

								if (null != Audio)
								{
									float secAudio = sec - AudioStartSec;
									if (secAudio < Audio.Info.secTimeLength)
									{
										AudioHandle = Audio.Play(1.0f, 0.5f, secAudio, false);

										if (IsSuspended || PopupPanelObj.gameObject.activeSelf)
										{
											MiniAudio.Pause(AudioHandle);
										}
									}
								}
							}
						}
					}

					if (!n.IsLongNote)
					{
						if (isMiss)
						{
							n.End();

							if (BeforePlayStartEventId == n.Id)
							{
								BeforePlayStartEventId++;
							}
						}
					}
					else if (n.IsLongEnd)
					{
						if (JUDGEMENT.None != n.Judge)
						{
							// A judged long end lingers until Pos01 passes 1.025. An unjudged one
							// is missed and ended only after Pos01 passes 1.5, leaving extra time
							// to release.
							if (1.025f < n.Pos01)
							{
								n.End();
							}
						}
                        else
						{
                            if (1.5f < n.Pos01)
							{
								OnMiss(n, tick, !isSeek);
								n.End();
							}
						}
					}
				}
			}

			// For each long group: once its last note has ended, every remaining unjudged part
			// gets Miss if the group is marked missed, or Good at rate 0.1 otherwise. All parts
			// are ended and the group is removed. Until then, line segments are drawn from the
			// start for as long as parts are viewed and have a line. Null entries are dropped.
			LinkedListNode<LongNoteInfo> curLongNoteInfo = null;
			LinkedListNode<LongNoteInfo> nextLongNoteInfo = LongNotes.First;
			while (null != nextLongNoteInfo)
			{
				LongNoteInfo li = nextLongNoteInfo.Value;
				if (null != li)
				{
					Note n = li.Start;
					Note nn = li.Last;

					for (; null != n; n = n.LongNext)
					{
						if (nn.IsEnd)
						{
							if (JUDGEMENT.None == n.Judge)
							{
                                if (li.IsMiss)
                                {
                                    n.SetJudgement(this, 0.0f, JUDGEMENT.Miss, tick, false);
                                }
                                else
                                {
                                    n.SetJudgement(this, 0.1f, JUDGEMENT.Good, tick, false);

                                    LongExceptCount++;
                                }
							}

							n.End();

							if (BeforePlayStartEventId == n.Id)
							{
								BeforePlayStartEventId++;
							}

							// continue still runs the loop step n = n.LongNext, so every part of a
							// finished group is ended in one pass.
							continue;
						}

						if (n.IsView)
						{
							if (n.HasLongLine)
							{
								if(!isSeek)
									IngameRenderer.RenderLongLine(n, n.LongNext, beat01, li.IsMiss);
							}
							else
							{
								break;
							}							
						}
						else
						{
							break;
						}
					}

					if (nn.IsEnd)
					{
						curLongNoteInfo = nextLongNoteInfo;
						nextLongNoteInfo = nextLongNoteInfo.Next;

						LongNotes.Remove(curLongNoteInfo);
					}
					else
					{
						nextLongNoteInfo = nextLongNoteInfo.Next;
					}
				}
				else
				{
					curLongNoteInfo = nextLongNoteInfo;
					nextLongNoteInfo = nextLongNoteInfo.Next;

					LongNotes.Remove(curLongNoteInfo);
				}
			}

			for (int i = RenderNoteBuffer.Count - 1; 0 <= i; --i)
			{
				IngameRenderer.RenderNote(RenderNoteBuffer[i], beat01);
			}

			// During a seek, the long coolbomb and the top score are not updated.
			if (!isSeek)
			{
				if (EnableCoolbombLong)
				{
					IngameRenderer.RenderLongCoolbomb(isChanged, ((null != LongL && null != LongL.Touch) ? LongL.Touch.ChannelId : -1), ((null != LongR && null != LongR.Touch) ? LongR.Touch.ChannelId : -1));
				}			

				// 스코어 Update
				if (isScoreChanged && EnableTopScore)
				{
					IngameRenderer.RenderTopView(Score.CurrentScore);
				}
			}
		}
		
		/// <summary>
		/// First decides from the channel's TrackInfo whether input may judge this note. A plain
		/// note needs a fresh UseBegan. A long start also accepts UseMoved. Long parts follow miss,
		/// release and hold rules. The timing rate is then turned into a judgement, with long-note
		/// overrides and a possible SuperPerfect upgrade, and set on the note. Returns true only
		/// when a judgement was set.
		/// </summary>
		private bool UpdateNoteJudgement(int tick, float sec, Note note)
		{
			bool inputEnabled = false;
			IngameTouch inputTouch = null;
            TrackInfo station = TouchTrackInfo[note.ChannelId];
            switch (note.NoteType)
			{
				case Note.NOTE_TYPE.Default:
				default:
					inputEnabled = TrackInfo.TRACK_STATE.UseBegan == station.State;
					inputTouch = station.Touch;
					break;

				case Note.NOTE_TYPE.LongStart:
					inputEnabled = (TrackInfo.TRACK_STATE.UseBegan == station.State || TrackInfo.TRACK_STATE.UseMoved == station.State);
					inputTouch = station.Touch;
					break;

				case Note.NOTE_TYPE.Long:
				{
					if (note.LongInfo.IsMiss)
					{
						inputEnabled = false;
						inputTouch = station.Touch;
					}
					else if (note.LongInfo.IsReleased)
					{
						if(note.Judge == JUDGEMENT.None)
                        {
							if (TrackInfo.TRACK_STATE.End == station.State)
                            {
								if(note.IsLongEnd)
                                {
									// After a release, a long end accepts the End state only
									// within 0.75 of its front window. Example: with 0.3 s that is
									// 0.225 s, so a release 0.2 s early counts.
									inputEnabled = (SEC_JUDGEMENT_FRONT_LONGEND * 0.75f) >= (note.SecCali - sec);
								}
							}
							else
                            {
								inputEnabled = TrackInfo.TRACK_STATE.UseBegan == station.State || TrackInfo.TRACK_STATE.UseMoved == station.State || TrackInfo.TRACK_STATE.Use == station.State;
							}
						}

						inputTouch = station.Touch;
					}
					else
					{
						if (TrackInfo.TRACK_STATE.UseBegan == station.State || TrackInfo.TRACK_STATE.UseMoved == station.State || TrackInfo.TRACK_STATE.Use == station.State || TrackInfo.TRACK_STATE.Lost == station.State)
						{
							if (note.IsLongSlide)
							{
								inputEnabled = true;
							}
							else if (JUDGEMENT.None == note.Judge)
							{
								inputEnabled = ((note.SecCali - SEC_JUDGEMENT_FRONT_LONG) <= sec || (note.SecCali + SEC_JUDGEMENT_REAR_LONG) >= note.SecCali);
							}
							else
							{
								// A long part that already has a judgement keeps accepting input
								// only until its own time.
								inputEnabled = (note.SecCali >= sec);
							}
						}

						inputTouch = station.Touch;
					}
				}
				break;
			}

			// The rate is positive only inside the note kind's window. For held long parts it is
			// replaced: 0.1 with a forced Good once the group has ever been released or missed,
			// otherwise the previous part's JudgeRate. A release in the End state sets the release
			// flags and uses 0.1.
			if (inputEnabled && 0 == TouchTrackJudgement[note.ChannelId])
			{
				bool isLongJudgementRateChange = false;

				float rate = (note.IsLongEnd ? GetRateLongEnd(sec, note.SecCali) : (note.IsLongMiddle ? GetRateLong(sec, note.SecCali) : GetRate(sec, note.SecCali)));
				if (0.0f < rate)
				{
					if (Note.NOTE_TYPE.Long == note.NoteType || note.IsLongSlide)
					{
						if (TrackInfo.TRACK_STATE.End != station.State)
						{
							if (note.LongInfo.IsMissEvenOnce || note.LongInfo.IsReleasedEvenOnce)
							{
								rate = 0.1f;
								isLongJudgementRateChange = true;
							}
							else
							{
								if (null != note.LongPrev)
								{
									rate = note.LongPrev.JudgeRate;
								}
							}

							note.LongInfo.IsReleased = false;
						}
						else
						{
							note.LongInfo.IsReleased = note.LongInfo.IsReleasedEvenOnce = true;

							rate = 0.1f;
						}
					}
				}

				if (0.0f < rate)
				{
					// A forced long rate skips timing and gives Good directly.
					JUDGEMENT judge = (isLongJudgementRateChange ? JUDGEMENT.Good : CheckJudgementByTiming(rate));
					if (JUDGEMENT.None != judge)
					{
						if (note.IsLongNote)
						{
							note.LongInfo.Touch = inputTouch;
						}

						TouchTrackJudgement[note.ChannelId] = 1;

						// A long middle inherits the previous part's judgement unless the rate was
						// forced. A forced middle is pinned to Good at 0.1.
						if (note.IsLongMiddle && null != note.LongPrev)
						{
							if (!isLongJudgementRateChange && JUDGEMENT.None != note.LongPrev.Judge)
							{
								judge = note.LongPrev.Judge;
							}
							else if (judge != JUDGEMENT.Good)
							{
								judge = JUDGEMENT.Good;
								rate = 0.1f;
								isLongJudgementRateChange = true;
							}
						}
						else if (JUDGEMENT.Perfect == judge)
						{
							// Only Perfect is upgraded, and the rate becomes 1.0 to match
							// SuperPerfect.
							if (CheckJudgementByPosition(note.ChannelId, station))
							{
								judge = JUDGEMENT.SuperPerfect;
								rate = 1.0f;
							}
						}

						note.SetJudgement(this, rate, judge, tick, false);

						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns 1 at the note's time, falling linearly to 0 at the window edge and below 0
		/// outside it. Example: 0.1 s early with a 0.3 s front window gives 1 − 0.1/0.3 ≈ 0.667.
		/// </summary>
		public float GetRate(float sec, float noteSec, float frontSec, float rearSec)
		{
			return ((sec < noteSec) ?
				(1.0f - ((noteSec - sec) / frontSec)) :
				(1.0f - ((sec - noteSec) / rearSec)));
		}

		public float GetRate(float sec, float noteSec)
		{
			return GetRate(sec, noteSec, SEC_JUDGEMENT_FRONT, SEC_JUDGEMENT_REAR);
		}

		public float GetRateLong(float sec, float noteSec)
		{
			return GetRate(sec, noteSec, SEC_JUDGEMENT_FRONT_LONG, SEC_JUDGEMENT_REAR_LONG);
		}

		public float GetRateLongEnd(float sec, float noteSec)
		{
			return GetRate(sec, noteSec, SEC_JUDGEMENT_FRONT_LONGEND, SEC_JUDGEMENT_REAR_LONGEND);
		}

		/// <summary>
		/// Checks the thresholds from highest to lowest. A rate of at least 0.5 gives Perfect, at
		/// least 0.00001 gives Good, and anything lower gives None. It never returns Miss or
		/// SuperPerfect.
		/// </summary>
		public JUDGEMENT CheckJudgementByTiming(float rate)
		{
			JUDGEMENT judgement = JUDGEMENT.None;

			// 판정 검사
			for (int i = RATE_JUDGEMENTS.Length - 1; 0 <= i; --i)
			{
				if (RATE_JUDGEMENTS[i] <= rate)
				{
					judgement = (JUDGEMENT)((int)i + 1);

					break;
				}
			}

			return judgement;
		}

		/// <summary>
		/// Example: centre 100 and touch x 125 are 25 apart, which is under 31.8, so the result is
		/// true. A track with no touch never qualifies.
		/// </summary>
		public bool CheckJudgementByPosition(int channelId, TrackInfo trackInfo)
		{
			if(null != trackInfo.Touch)
            {
				float tp = trackInfo.Touch.Pos.x;
				float cp = TouchTrackCenter13Positions[channelId];
				float distance = Mathf.Abs(cp - tp);

				return (RATE_JUDGEMENT_SPERFECT_X_POS_DISTANCE > distance);
			}

			return false;
		}

		/// <summary>
		/// Every unjudged note whose tick has been reached gets a synthetic press: AutoL if free,
		/// otherwise AutoR. With both busy the note waits for a later frame. The channel is set to
		/// UseBegan directly, so the judgement that follows in UpdateViewNotes sees the press at
		/// once.
		/// </summary>
		private void UpdateAutoPlay(Note note, int tick)
		{
			bool isAutoPlay = false;
			TrackInfo.TRACK_STATE ist = TrackInfo.TRACK_STATE.UseBegan;

			switch (note.NoteType)
			{
				case Note.NOTE_TYPE.Default:
					if (JUDGEMENT.None == note.Judge && note.Tick <= tick)
					{
						isAutoPlay = true;
						ist = TrackInfo.TRACK_STATE.UseBegan;
					}
					break;

				case Note.NOTE_TYPE.LongStart:
				case Note.NOTE_TYPE.Long:
					if (JUDGEMENT.None == note.Judge && note.Tick <= tick)
					{
						isAutoPlay = true;
						ist = TrackInfo.TRACK_STATE.UseBegan;
					}
					break;
			}

			if (isAutoPlay)
			{
				IngameTouch it = ((-1 == AutoL.OriginChannelId) ? AutoL : ((-1 == AutoR.OriginChannelId) ? AutoR : null));
				if (null != it)
				{
					int channelId = note.ChannelId;

					it.OriginChannelId = channelId;
					it.Phase = (ist == TrackInfo.TRACK_STATE.UseBegan) ? TouchPhase.Began : TouchPhase.Moved;
					// The press sits at the 13-key rect's local position. In 13-key layouts that
					// is the lane centre CheckJudgementByPosition compares with.
					it.Pos = TouchTrackRects13Key[channelId].transform.localPosition;

					TouchTrackInfo[channelId].State = ist;
					TouchTrackInfo[channelId].Touch = it;
				}
			}
		}

		private LongNoteInfo LongL = null;
		private LongNoteInfo LongR = null;

		/// <summary>
		/// Counts as held when any touch sits on any channel in a Use, UseBegan or UseMoved state,
		/// not only the note's own channel. Held time builds up in units of ComboDivision, and
		/// whole units are returned while the fraction is kept. Example: 0.083 s units and a 0.1 s
		/// frame give 1.2, so 1 is returned and 0.2 kept. Returns 0 while held below one unit and
		/// -1 when nothing is held.
		/// </summary>
		private int UpdateLongTouch(int tick, float sec, float deltaSec, LongNoteInfo longInfo)
		{
			int judge = 0;

			// 터치 입력을 확인한다.
			bool hasInput = false;

			for (int i = 0, iend = Touches.Count; i < iend; ++i)
			{
				int channelId = Touches[i].ChannelId;

				if (0 <= channelId && channelId < TouchTrackInfo.Length)
				{
					TrackInfo.TRACK_STATE state = TouchTrackInfo[channelId].State;

					if (
							TrackInfo.TRACK_STATE.Use == state ||
							TrackInfo.TRACK_STATE.UseBegan == state ||
							TrackInfo.TRACK_STATE.UseMoved == state
						)
					{
						hasInput = true;
						break;
					}
				}
			}

			if (hasInput)
			{
				longInfo.ComboDuration += (deltaSec / ComboDivision);
				if (1.0f < longInfo.ComboDuration)
				{
					judge = (int)longInfo.ComboDuration;
					longInfo.ComboDuration -= judge;
				}
			}

			return hasInput ? judge : -1;
		}

		/// <summary>
		/// The position in the music clip that matches the sequencer's current time.
		/// </summary>
		public float AudioSyncSec { get { return (Sequencer.Sec - AudioStartSec); } }

		public static float DefaultNoteSyncSec { get { return 0.08f; } }
		/// <summary>
		/// Example: NoteSync 2 gives 0.08 + 2·0.04 = 0.16 s.
		/// </summary>
		public static float NoteSyncSec { get { return (DefaultNoteSyncSec + (GameControl.NoteSync * 0.04f)); } }
		public static float DefaultCalibrationSec { get { return 0.1f; } }
		public static float CalibrationSec { get { return (DefaultCalibrationSec + GameControl.Calibration); } }

		/// <summary>
		/// Does nothing unless both card action and card change are enabled. When the renderer
		/// reports that a change animation has ended, the cards are redrawn. During play, the index
		/// is measure / 4; for example, measure 9.5 gives card index 2. A new index starts the
		/// change animation and applies the new front card.
		/// </summary>
		private void UpdateCard(bool isPlaying, float measure, float sec)
		{
			if ((!EnableCardAction) || (!EnableCardChange)) return;

			if (null != Cards)
			{
				if (CardAnimation && IngameRenderer.IsPlayCardChangeEnd())
				{
					CardAnimation = false;

					ResetCardImage();
				}

				if (isPlaying)
				{
					CardIndexer = (int)(measure / 4.0f);

					if (CardIndexerPrev != CardIndexer)
					{
						CardIndexerPrev = CardIndexer;

						CardAnimation = true;

						SetCardInfo();

						IngameRenderer.PlayCardChange();
					}
				}
			}
		}

		/// <summary>
		/// The three indices read CardRandomList cyclically. Example: with four cards and
		/// CardIndexer 3, front, rear and temp read list entries 3, 0 and 1.
		/// </summary>
		public int CardFrontIndex { get { return CardRandomList[CardIndexer % CardRandomList.Count]; } }
		public int CardRearIndex { get { return CardRandomList[(CardIndexer + 1) % CardRandomList.Count]; } }
		public int CardTempIndex { get { return CardRandomList[(CardIndexer + 2) % CardRandomList.Count]; } }

		/// <summary>
		/// Any running change animation is stopped first, then the three slots are redrawn from
		/// their cards, using -1 and false for missing cards.
		/// </summary>
		private void ResetCardImage()
		{
			int cardIndexFront = CardFrontIndex;
			int cardIndexRear = CardRearIndex;
			int cardIndexTemp = CardTempIndex;

			IngameCard cardF = Cards[cardIndexFront];
			IngameCard cardR = Cards[cardIndexRear];
			IngameCard cardT = Cards[cardIndexTemp];

			int tierF = (null != cardF) ? cardF.Grade : -1;
			int tierR = (null != cardR) ? cardR.Grade : -1;
			int tierT = (null != cardT) ? cardT.Grade : -1;

			int levelF = (null != cardF) ? cardF.Level : -1;
			int levelR = (null != cardR) ? cardR.Level : -1;
			int levelT = (null != cardT) ? cardT.Level : -1;

			bool isPrismF = (null != cardF) ? cardF.IsPrism : false;
			bool isPrismR = (null != cardR) ? cardR.IsPrism : false;
			bool isPrismT = (null != cardT) ? cardT.IsPrism : false;

			bool isSignF = (null != cardF) ? cardF.IsSign : false;
			bool isSignR = (null != cardR) ? cardR.IsSign : false;
			bool isSignT = (null != cardT) ? cardT.IsSign : false;

			IngameRenderer.StopCardChange();

			IngameRenderer.CardFront.Refresh(IngameRenderer, cardIndexFront, tierF, isPrismF, isSignF, levelF);
			IngameRenderer.CardRear.Refresh(IngameRenderer, cardIndexRear, tierR, isPrismR, isSignR, levelR);
			IngameRenderer.CardTemp.Refresh(IngameRenderer, cardIndexTemp, tierT, isPrismT, isSignT, levelT);
		}

		/// <summary>
		/// The front card sets the tier colour and the card points that CalcLifeAndFeverState uses
		/// for penalties and recovery. Score is told the new card first, and the top view is
		/// refreshed afterwards so it shows the current score.
		/// </summary>
		private void SetCardInfo()
		{
			int cardIndexFront = CardFrontIndex;
			IngameCard card = Cards[cardIndexFront];

			int tier = (null != card) ? card.Grade : -1;
			CurrentCardTier = tier;

			Score.NextCard(CardFrontIndex);

			if (null != card)
			{
				CurrentCardPointValue = card.Score;
				CurrentLifeGaugeCardPoint = card.Energy;
			}
			else
			{
				CurrentCardPointValue = 0;
				CurrentLifeGaugeCardPoint = 0;
			}

			if (EnableCardAction)
			{
				IngameRenderer.SetCardTierColor(tier);
			}

			// TOP ORIGIN
			if (EnableTopScore)
			{
				IngameRenderer.RenderTopView(Score.CurrentScore);
			}
		}

		public static void WriteFatalLog(string log)
		{
		}

		private static void SetupFatalLog()
		{
		}

        /// <summary>
        /// The judgement and special-note count arrays are allocated before the enabled check, so
        /// Reset can still clear them when the component is disabled. The rest, including the touch
        /// pool and track arrays, is skipped in that case. The static judgement rate tables are
        /// refilled from GameControl on each Awake.
        /// </summary>
        protected void Awake()
        {
            BtnPause.gameObject.SetActive(!IsSyncMode);

            SetupFatalLog();
            JudgementCount = new int[(int)JUDGEMENT.MaxNum];
            SpecialNoteCount = new int[SpecialNoteMax];

			if (!enabled)
            {
                return; // platform not support.
            }

            Touches = new FixedPool<IngameTouch>(16, 16, (x) => { return new IngameTouch(); });

            TouchTrackInfo = new TrackInfo[TRACK_MAX_NUM];
            TouchTrackJudgement = new int[TRACK_MAX_NUM];

            JudgementScoreRate[(int)JUDGEMENT.Miss] = GameControl.JudgementScoreMiss;
            JudgementScoreRate[(int)JUDGEMENT.Good] = GameControl.JudgementScoreGood;
            JudgementScoreRate[(int)JUDGEMENT.Perfect] = GameControl.JudgementScorePerfect;
            JudgementScoreRate[(int)JUDGEMENT.SuperPerfect] = GameControl.JudgementScoreSuperPerfect;

            JudgementLifeRate[(int)JUDGEMENT.Miss] = 0.0f;
            JudgementLifeRate[(int)JUDGEMENT.Good] = GameControl.JudgementLifeGood;
            JudgementLifeRate[(int)JUDGEMENT.Perfect] = GameControl.JudgementLifePerfect;
            JudgementLifeRate[(int)JUDGEMENT.SuperPerfect] = GameControl.JudgementLifeSuperPerfect;
        }

		/// <summary>
		/// Awake only allocates TouchTrackInfo, so the TrackInfo objects are created here before
		/// any input is parsed. Test mode loads at once. Otherwise Load is left to a caller.
		/// </summary>
		private void Start()
		{
			IngameView.Instance = this;

			GameInit();

			for (int i = 0, iend = TRACK_MAX_NUM; i < iend; ++i)
            {
				TouchTrackInfo[i] = new TrackInfo();
				TouchTrackJudgement[i] = 0;
			}

			if (IsAutoPlay)
			{
				BtnAutoImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			else
			{
				BtnAutoImage.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
			}

			PopupPanelObj.Rebuild(PopupPanelObj.gameObject, false);
			PopupPause.Rebuild(PopupPause.gameObject, false);
			PopupPauseContinue.Rebuild(PopupPauseContinue.gameObject, false);
			PopupGameOver.Rebuild(PopupGameOver.gameObject, false);
            
            WaitCollider.gameObject.SetActive(false);

			Bluetooth.gameObject.SetActive(GameControl.IsBluetooth);

			if (IsTestMode)
			{
				Load();
			}
		}

        /// <summary>
        /// Update dispatches on this value each frame.
        /// </summary>
        public STATE State = STATE.Waiting;

        public void GameInit()
        {
			State = STATE.Waiting;

			testObj.transform.gameObject.SetActive(false); // TEST!
        }

        /// <summary>
        /// With a fade active, the game starts in the fade-in callback, and in custom mode it waits
        /// in Idle. Without a fade it becomes ReadyToStart, and custom mode leaves the start to a
        /// caller.
        /// </summary>
        public void GameReady()
        {
			State = STATE.Idle;

			Ext.Unity3D.UnityExtension.UnloadUnusedAndGC();

			if (Fade.IsActive)
			{
				Fade.In(UnityEngine.Color.black, 1.0f, ()=> 
				{
					if (!IsCustomMode)
					{
						State = STATE.ReadyToStart;

						GameStart();
					}
				}
				, -150.0f);
			}
			else
			{
				State = STATE.ReadyToStart;

				if (!IsCustomMode)
				{
					GameStart();
				}
			}
        }

        /// <summary>
        /// With the theme bonus on, the state becomes Intro, and Update calls GameFireRun once the
        /// popup closes.
        /// </summary>
        public void GameStart()
        {
			if (IsUsingThemeBonus)
			{
				State = STATE.Intro;
				PopupThemeBonus.Play();
			}
			else
            {
				GameFireRun();
			}
		}

		/// <summary>
		/// Starts play, at TestPlayTime in test mode, and forces garbage collection over the next
		/// ten Running frames. If the pause popup is already open or the app is suspended, play is
		/// paused straight away. The final Update call runs one UpdateGame at once, because State
		/// is already Running.
		/// </summary>
		public void GameFireRun()
		{
			Play(IsTestMode ? TestPlayTime : 0);
			
			State = STATE.Running;

			CheckFrame2 = CheckFrame2_Initial;

			if (!IsCustomMode)
			{
				this.IngameRenderer.PlayHighQualityAnim();
			}

			if (PopupPause.gameObject.activeSelf)
			{
				Pause();
			}
			else if (IsSuspended)
			{
				if (IsCustomMode)
				{
					Pause();
				}
				else
				{
					OpenPausePopup();
				}
			}

			Ext.Unity3D.UnityExtension.UnloadUnusedAndGC();

			Update();
		}

		public float TestPlayTime;

		/// <summary>
		/// Waiting moves to GameReady once Load has set IsLoaded. Intro and EndingRaveFinal only
		/// run an empty render pass. Running drives the game and, in streaming mode, suspends when
		/// the network is lost.
		/// </summary>
		private void Update()
		{
			UnityLogsViewer.ReporterData.DisableThisFrame = true;

			switch (State)
			{
				case STATE.Waiting:
					if (IsLoaded)
                    {
						GameReady();
					}
					break;

				case STATE.Intro:
					if (!PopupThemeBonus.IsOpened)
					{
						GameFireRun();
					}

					UpdateEmpty();
					break;

				case STATE.Running:
					if(LocalConfig.ENABLE_STREAMING_MODE && !IsNetworkConnected())
                    {
						AppSuspend();
                    }

					if (0 < CheckFrame2)
					{
						CheckFrame2--;

						System.GC.Collect();
					}

					UpdateGame();
					break;

				case STATE.EndingRaveFinal:
					UpdateEmpty();
					break;
			}
		}

		private const int CheckFrame1_Initial = 3;
		private const int CheckFrame2_Initial = 10;

		private int CheckFrame2 = 10;

		private bool IsLoaded;

		/// <summary>
		/// The previous frame's timing values. Frames without a sequencer reuse them, and
		/// UpdateGame derives deltaSec from secPrev.
		/// </summary>
		private int tickPrev;
		private float tickRealPrev;
		private int tickRoundPrev;

		private float secPrev;
		private float beat01Prev;
		private float measure01Prev;

		private float measurePrev; // ONLY

		/// <summary>
		/// Leftover time toward the next 1/30 s side render.
		/// </summary>
		private float remain_sec;

		private bool IsGameOver;
		private Wait.Data PauseContinueHandle;
		private bool IsSuspended;

		private int PauseContinueAudioHandle = -1;
		private int PauseContinueAudioHandleUniqueKey = -1;

		public enum STATE
		{
			Waiting = 0,
			Idle,
			ReadyToStart,
			Intro,
			Running,
			Stopped,
			EndingRaveFinal,
			Ending
		}

		/// <summary>
		/// An update result of 0 or below stops play. OnEnd runs only if the sequencer reports its
		/// end and the play is not in custom mode. Without a sequencer, beat01 cycles every 0.5 s
		/// and measure01 every 2 s from the clock. Long groups recorded last frame whose touch has
		/// ended are marked released, and their current part moves on before the notes are updated.
		/// </summary>
		private void UpdateGame()
		{
			const float UPDATE_FPS = 1.0f / 30.0f;

			int tick = tickPrev;
			float tickReal = tickRealPrev;
			int tickRound = tickRoundPrev;
			float sec = secPrev;
			float beat01 = beat01Prev;
			float measure01 = measure01Prev;

			float measure = measurePrev; // ONLY


			bool isPlaying = false;
			if (null != Sequencer)
			{
				isPlaying = Sequencer.IsPlaying();
				if (isPlaying)
				{
					int r = Sequencer.Update();
					if (0 == r || 0 > r)
					{
						if (STATE.Ending != State && STATE.EndingRaveFinal != State)
						{
							Stop();

							if (Sequencer.IsEnd())
							{
								if (!IsCustomMode)
								{
									OnEnd();
								}
							}
						}

						if (STATE.Ending == State)
						{
							return;
						}
					}
				}

				tick = Sequencer.Tick;
				tickReal = (float)Sequencer.TickReal;
				tickRound = (int)(tickReal + 0.5);

				sec = Sequencer.Sec;
				beat01 = Sequencer.Beat01;
				measure01 = Sequencer.Measure01;

				measure = Sequencer.Measure; // ONLY
			}
			else
			{
				float t = Time.time;

				beat01 = (t % 0.5f) / 0.5f;
				measure01 = (t % 2.0f) / 2.0f;
			}

			IngameRenderer.BeginRender();

			PreUpdateAutoAim(tick, tickReal, tickRound);
			UpdateInput(isPlaying, sec);

			if(null != LongL && null != LongL.Touch)
            {
				if(TouchPhase.Ended == LongL.Touch.Phase || TouchPhase.Canceled == LongL.Touch.Phase)
                {
					LongL.IsReleased = LongL.IsReleasedEvenOnce = true;
					if(null != LongL.Current)
                    {
						LongL.Current = LongL.Current.LongNext;
					}
				}
            }

			if(null != LongR && null != LongR.Touch)
            {
				if (TouchPhase.Ended == LongR.Touch.Phase || TouchPhase.Canceled == LongR.Touch.Phase)
				{
					LongR.IsReleased = LongR.IsReleasedEvenOnce = true;
					if (null != LongR.Current)
					{
						LongR.Current = LongR.Current.LongNext;
					}
				}
			}

			LongL = LongR = null;

			// deltaSec is 0 when time did not move forward, so pauses and rewinds add no hold
			// time.
			float deltaSec = ((sec > secPrev) ? (sec - secPrev) : 0.0f);
			UpdateViewNotes(tick, tickReal, tickRound, sec, deltaSec, beat01, false);

			// Example: 0.02 s leftover plus a 0.02 s frame gives 0.04, which is at least 0.0333,
			// so the side view renders and about 0.0067 s is carried over.
			float remainDeltaSec = (deltaSec + remain_sec);
			if (UPDATE_FPS <= remainDeltaSec)
			{
				IngameRenderer.RenderSide(beat01);

				remain_sec = (remainDeltaSec - UPDATE_FPS);
			}
			else
			{
				remain_sec = remainDeltaSec;
			}

			UpdateCard(isPlaying, measure, sec);
			
			IngameRenderer.EndRender(TouchTrackInfo);
			
			UpdateAudioSync();
			
			tickPrev = tick;
			tickRealPrev = tickReal;
			tickRoundPrev = tickRound;

			secPrev = sec;
			beat01Prev = beat01;
			measure01Prev = measure01;
			measurePrev = measure;
		}

		private void UpdateEmpty()
		{
			IngameRenderer.BeginRender();
			IngameRenderer.EndRender(TouchTrackInfo);
		}

		private int AudioSyncCheckFrame;

		/// <summary>
		/// When audio and sequencer differ by 0.05 s or more for more than 20 checks in a row, the
		/// audio is moved to the sequencer position. When the audio is behind, it is moved half the
		/// gap past that position. Example: sequencer 30.0 and audio 29.9 give a gap of 0.1, so the
		/// audio is set to 30.05. Any check within tolerance resets the count.
		/// </summary>
		private void UpdateAudioSync()
		{
			if (-1 != AudioHandle)
			{
				int state = MiniAudio.GetState(AudioHandle);
				if (101 == state || 104 == state || 105 == state)
				{
					float syncAudio = MiniAudio.GetSecTime(AudioHandle);
					float realSeqSec = AudioSyncSec;
					if (syncAudio != realSeqSec)
					{
						float d = ((realSeqSec > syncAudio) ? (realSeqSec - syncAudio) : (syncAudio - realSeqSec));
						if (0.05f <= d)
						{
							AudioSyncCheckFrame++;
							if (20 < AudioSyncCheckFrame)
							{
								AudioSyncCheckFrame = 0;

								float compensation = (realSeqSec > syncAudio) ? (d * 0.5f) : 0.0f;

								float setSyncSec = (realSeqSec + compensation);
								MiniAudio.SetSecTime(AudioHandle, setSyncSec);
							}
						}
						else
						{
							AudioSyncCheckFrame = 0;
						}
					}
					else
					{
						AudioSyncCheckFrame = 0;
					}
				}
				else
				{
					AudioSyncCheckFrame = 0;
				}
			}
			else
			{
				AudioSyncCheckFrame = 0;
			}
		}


		// 기 정산된 Acc로 판정
		public void ForceStageClear(int clearStarCount)
        {
			int backupCount = 0;
            if (GameControl.SelectedMusic != null)
            {
				if(clearStarCount == 1)
                {
					backupCount = (int)(PlayNoteCount * (GameControl.SelectedMusic.TwoStarMaxMiss * 0.01f)) + 2;
                }
                else if (clearStarCount == 2)
                {
					backupCount = (int)(PlayNoteCount * (GameControl.SelectedMusic.TwoStarMaxMiss * 0.01f)) - 1;
                }
                else if (clearStarCount == 3)
                {
					backupCount = GameControl.SelectedMusic.ThreeStarMaxMiss > 0 ? (int)(PlayNoteCount * (GameControl.SelectedMusic.ThreeStarMaxMiss * 0.01f)) : 0;
                }
            }
			for (int i = 0; i < Notes.Count; i++)
            {
                if (Notes[i].Judge != JUDGEMENT.None)
					continue;

				if(backupCount > 0)
                {
					Notes[i].SetJudgement(this, 0f, JUDGEMENT.Miss, (Sequencer != null ? Sequencer.Tick : 0), true);
					backupCount -= 1;
                }
                else
                {
					Notes[i].SetJudgement(this, 0f, JUDGEMENT.SuperPerfect, (Sequencer != null ? Sequencer.Tick : 0), false);
				}
            }

			Stop();
			OnEnd();
		}

		/// <summary>
		/// Only a touch that has just begun, landing on the active pause button, pauses the game.
		/// </summary>
		private void ContainsGUI(IngameTouch it)
		{
			if (it.Phase != TouchPhase.Began)
			{
				return;
			}

			if (BtnPauseCode.rect.Contains(it.Pos) && BtnPause.CachedGameObject.activeSelf)
			{
				BtnPause.PressColor(true);
				OnPauseButton();
			}
		}

		/// <summary>
		/// Ignored while ending or during auto-sync and sync tutorials. With no popup open, or
		/// during the resume countdown, it pauses. On the pause popup it continues, and on the
		/// game-over popup it leaves to song selection.
		/// </summary>
		public void PushedEscapeKey()
		{
			if (null == IngameView.Instance || State == STATE.Ending || State == STATE.EndingRaveFinal)
			{
				return;
			}

			if ((IsSyncMode && IsTutorialPlay) || IsGameSettingAutoSync)
            {
				return;
            }

			if (!PopupPanel.gameObject.activeSelf || PopupPauseContinue.gameObject.activeSelf)
			{
				OnPauseButton();
			}
			else if (PopupPause.gameObject.activeSelf)
			{
				OnClickContinue();
			}
			else if (PopupGameOver.gameObject.activeSelf)
			{
				OnClickSelectMusic();
			}
		}

		public void OnPauseButton()
		{
			if (PopupGameOver.gameObject.activeSelf)
				return;

			PlaySfx(INGAME_SFX.PAUSE);

			OpenPausePopup();
		}

		/// <summary>
		/// Opening during the resume countdown cancels the timer and stops the beep. The beep is
		/// stopped only while mina_is_valid still accepts its stored handle and unique key, so a
		/// handle slot reused by another sound is left alone. The network pause popup replaces the
		/// normal one when streaming has no connection.
		/// </summary>
		private void OpenPausePopup()
		{
			UICamera.EnableProcessTouch = true; // FIXED

			if (PopupPauseContinue.gameObject.activeSelf)
			{
				if(PauseContinueHandle != null)
                {
					Wait.Stop(PauseContinueHandle);
					PauseContinueHandle = null;
                }

				if (-1 != PauseContinueAudioHandle)
				{
                    if (0 <= MiniAudio.mina_is_valid(PauseContinueAudioHandle, PauseContinueAudioHandleUniqueKey))
                    {
                        MiniAudio.Stop(PauseContinueAudioHandle);
                    }

                    PauseContinueAudioHandle = PauseContinueAudioHandleUniqueKey = -1;
				}

				PopupPauseContinue.AnimationPlayAndShow(false, true);
			}

			PopupPanelObj.gameObject.SetActive(true);
            if(LocalConfig.ENABLE_STREAMING_MODE && !IsNetworkConnected())
            {
				PopupNetworkPause.gameObject.SetActive(true);
			}
			else
            {
				PopupPause.gameObject.SetActive(true);
			}

			Pause();
		}

		/// <summary>
		/// Shows the game-over popup with the given count and hides both pause popups so only one
		/// is visible.
		/// </summary>
		public void ShowGameOverPopup(int headphoneCount)
        {
			PlaySfx(INGAME_SFX.GAMEOVER);

			PopupPanelObj.gameObject.SetActive(true);
			PopupGameOver.AnimationPlayAndShow(true, true);
			HeadphoneNum.Value = (uint)headphoneCount;

			PopupPause.gameObject.SetActive(false);
			PopupPauseContinue.gameObject.SetActive(false);
		}

		/// <summary>
		/// IsGameOver makes this run once per play, even if later misses still find life at zero.
		/// </summary>
		private void OnGameOver()
		{
			if (PopupGameOver.gameObject.activeInHierarchy || IsGameOver)
			{
				return;
			}

			IsGameOver = true;

			UICamera.EnableProcessTouch = true; // FIXED

			BtnPause.isEnabled = false;

			Pause();

			DoEvent((LocalEvent.Value)EVENT.Gameover);
		}

		/// <summary>
		/// A pending rave bonus in fever is banked and shown, with State set to EndingRaveFinal so
		/// Update only renders, and the close follows three seconds later. Otherwise it closes at
		/// once.
		/// </summary>
		private void OnEnd()
		{
			if (0 < Score.CurrentRaveBonus && FEVER.Fever <= CurrentFeverState)
			{
				State = STATE.EndingRaveFinal;
				int bonus = Score.ApplyRaveBonus();
				IngameRenderer.RenderTopView(Score.CurrentScore);
				IngameRenderer.PlayRaveComplete(bonus);

				IngameRenderer.HideTopRaveBonus(false);

				Wait.Active(3.0f, true, (h) => { OnClose(); });
			}
			else
			{
				OnClose();
			}
		}

		/// <summary>
		/// Ending makes UpdateGame return early. The Clear event fires only after the 0.5 s
		/// fade-out finishes.
		/// </summary>
		private void OnClose()
		{
			State = STATE.Ending;

			Fade.Out(UnityEngine.Color.black, 0.5f, () => 
			{
				DoEvent((LocalEvent.Value)EVENT.Clear);
			}
			, -150.0f);
		}

		private void OnDestroy()
		{
			Unload();
		}

		/// <summary>
		/// Stop runs while Sequencer still exists, because it returns early without one. Clearing
		/// Instance first makes OnDestroy after an explicit Unload do nothing.
		/// </summary>
		public void Unload() 
		{
			if (!IngameView.Instance)
			{
				return;
			}

			IngameView.Instance = null;

			Stop();

			if (null != Sequencer)
			{
				Sequencer.Close();
				Sequencer = null;
			}

			if (null != Context)
			{
				Context.Close();
				Context = null;
			}

			if (null != PreloadedIngameSfxs)
			{
				for (int i = 0; i < PreloadedIngameSfxs.Count; ++i)
				{
					MiniAudio ma = PreloadedIngameSfxs[i];
					if (null != ma)
					{
						ma.Close();
					}
				}

				PreloadedIngameSfxs.Clear();
				PreloadedIngameSfxs = null;
			}

			if (null != Audio)
			{
				Audio.Close();
				Audio = null;
				AudioHandle = -1;
			}

			Notes = null;
			PlayNoteCount = 0;

			if (null != LoadingDatas)
			{
				LoadingDatas.Clear();
			}
		}

		/// <summary>
		/// UI touch handling is switched off during the three-second countdown. The beep's handle
		/// and unique key are kept so OpenPausePopup can cancel it. When the wait completes, the
		/// popups close and play resumes.
		/// </summary>
		public void OnClickContinue()
		{
			BtnPause.PressColor(false);

			UICamera.EnableProcessTouch = false;

			PauseContinueAudioHandle = PlaySfx(INGAME_SFX.RESUMEBEEP);
			PauseContinueAudioHandleUniqueKey = MiniAudio.GetUniqueKey(PauseContinueAudioHandle);

			PopupPause.gameObject.SetActive(false);
			PopupNetworkPause.gameObject.SetActive(false);
			PopupPauseContinue.AnimationPlayAndShow(true, true);

			PauseContinueHandle = Wait.Active(3.0f, true, (_) =>
			{
				PauseContinueAudioHandle = PauseContinueAudioHandleUniqueKey =-1;

				PauseContinueHandle = null;

				PopupPauseContinue.AnimationPlayAndShow(false, true);
				PopupPanel.gameObject.SetActive(false);

				Resume();
			});
		}

		private void OnClickLeave()
		{
			PlaySfx(INGAME_SFX.SELECT);

			DoEvent((LocalEvent.Value)EVENT.Leave);
		}

		private void OnClickRetry()
		{
			DoEvent((LocalEvent.Value)EVENT.Retry);
		}

		private void OnClickSelectMusic()
		{
			DoEvent((LocalEvent.Value)EVENT.SelectMusic);
		}

		/// <summary>
		/// In custom mode play just pauses. Otherwise the pause popup opens, unless game over is
		/// showing.
		/// </summary>
		public void AppSuspend()
        {
			IsSuspended = true;
			if (IsCustomMode)
			{
				if (STATE.Running == State)
				{
					Pause();
				}
			}
			else
			{
				if (STATE.Running == State && !PopupGameOver.gameObject.activeSelf)
				{
					OpenPausePopup();
				}
			}
		}

		/// <summary>
		/// Outside custom mode it calls Pause, so play stays stopped until the player continues
		/// from the pause popup. Custom mode resumes directly unless the pause popup is open.
		/// </summary>
		public void AppResume()
        {
			IsSuspended = false;
			if (IsCustomMode)
			{
				if (STATE.Running == State && !PopupPause.gameObject.activeSelf)
				{
					Resume();
				}
			}
			else
			{
				if (STATE.Running == State)
				{
					Pause();
				}
			}
		}

		public class TempoInfo
        {
			public int TempoId;
			public double TickEnd;
			public double BeatPerMinute;
			public double CalculatedStartTick;

			public TempoInfo(int tempoId, double tickEnd, double bpm)
            {
				TempoId = tempoId;
				TickEnd = tickEnd;
				BeatPerMinute = bpm;
            }
        }

		/// <summary>
		/// Ids outside 0 to Count − 1 return null. Otherwise the first entry whose TempoId matches
		/// is returned, and when none matches, the entry at position aId is returned instead.
		/// </summary>
		public TempoInfo GetDynamicTempo(int aId)
		{
            if (aId < 0 || DynamicTempos.Count <= aId)
            {
				return null;
            }

			for(int i = 0; i < DynamicTempos.Count; i++)
            {
                if (DynamicTempos[i].TempoId == aId)
                {
					return DynamicTempos[i];
                }
            }

			return DynamicTempos[aId];
        }
    }
}

using System.Collections.Generic;
using com.quaretra.project.ngui;
using Ext.Collection.AntiGC;
using UnityEngine;

namespace Quaretra
{
	/// <summary>
	/// Draws the play for IngameView through NGUI widgets set in the scene: the notes and long-note
	/// lines, the lane effects (note guides, judgements, coolbombs), the top view (score, mission,
	/// rave bonus), the fever and life gauges with their FeverFx, the three cards and the
	/// background. Each frame is drawn between BeginRender and EndRender; what it draws is kept in
	/// its properties.
	/// </summary>
	public class IngameRenderer : MonoBehaviour
	{
		public struct LongLine
		{
			public Note From;
			public Note To;
			public bool IsMiss;
		}

		// BACKGROUND
		public UITexture BG;
		/// <summary>Animations played only on high quality (GameControl.IsLowQuality off).</summary>
		public Animation[] HighQualityAnimations = new Animation[0];

		// FEVER
		public UICache FeverText = new UICache();
		public UICache FeverBg = new UICache();
		public Animation TopRaveTextAnimation;
		public AnimationClip TopRaveTextLoopClip;
		public AnimationState TopRaveTextLoopAnimState { get; private set; }

		/// <summary>Effects per fever level, indexed by IngameView.FEVER; a level may have none.</summary>
		public FeverFx[] FeverFxs = new FeverFx[0];
		public float FeverFadeTime = 0.5f;

		/// <summary>The gauge shown on levels without a FeverFx.</summary>
		public UIFrameAnimationGauge LifeGauge;
		public UIGaugeNormalizedAction LifeGaugeAction;

		// CARDS
		public IngameCardObject CardFront;
		public IngameCardObject CardRear;
		public IngameCardObject CardTemp;
		public float CardChangeTime = 0.5f;

		/// <summary>Atlas with the placeholder sprites used when nothing was loaded ("a00", "c00", "g00", "s00", "p00", ...).</summary>
		public UIAtlas CardAtlas;

		public FastArray<UIAtlas.Sprite> ArtistAtlasSprites = new FastArray<UIAtlas.Sprite>(64);
		public FastArray<UIAtlas.Sprite> CardAtlasSprites = new FastArray<UIAtlas.Sprite>(64);
		public FastArray<UIAtlas.Sprite> TierAtlasSprites = new FastArray<UIAtlas.Sprite>(64);
		public FastArray<UIAtlas.Sprite> SignAtlasSprites = new FastArray<UIAtlas.Sprite>(64);
		public FastArray<UIAtlas.Sprite> PrismAtlasSprites = new FastArray<UIAtlas.Sprite>(64);

		// NOTES
		/// <summary>Width factor of the notes (GameControl.NoteScale).</summary>
		public float NoteScale = 1.0f;
		/// <summary>Height where notes appear and of the judge line, in NGUI local units.</summary>
		public float NoteStartY = 260.0f;
		public float JudgeLineY = -220.0f;
		/// <summary>Size of a note's touch area at NoteScale 1.</summary>
		public Vector2 NoteSize = new Vector2(110.0f, 80.0f);

		public float MissShakeTime = 0.3f;

		// WHAT IS DRAWN
		public bool IsRendering { get; private set; }
		public int RenderedFrameCount { get; private set; }

		/// <summary>Notes drawn this frame, in drawing order.</summary>
		public FastArray<Note> VisibleNotes { get; private set; }
		/// <summary>Long-note lines drawn this frame.</summary>
		public FastValueArray<LongLine> LongLines { get; private set; }

		public bool[] NoteGuides { get; private set; }
		public bool[] TrackPressed { get; private set; }
		/// <summary>Time each lane's coolbomb (hit effect) started, negative when none.</summary>
		public float[] CoolbombTimes { get; private set; }
		public int LongCoolbombChannelL { get; private set; }
		public int LongCoolbombChannelR { get; private set; }

		public IngameView.JUDGEMENT LastJudgement { get; private set; }
		public int LastJudgementChannel { get; private set; }
		public float LastJudgementTime { get; private set; }
		public uint Combo { get; private set; }

		public uint CardBonus { get; private set; }
		public int CardBonusChannel { get; private set; }

		public float MissShakeStartTime { get; private set; }
		public bool IsMissShaking { get { return 0.0f <= MissShakeStartTime && (Time.time - MissShakeStartTime) < MissShakeTime; } }

		public int TopScore { get; private set; }
		public uint TopMission { get; private set; }
		public uint TopRaveBonus { get; private set; }
		public bool IsTopRaveBonusShown { get; private set; }
		public int RaveCompleteBonus { get; private set; }

		public int FeverIndex { get; private set; }
		public float GaugeNormalized { get; private set; }

		public float SideBeat01 { get; private set; }

		public int CardTier { get; private set; }
		public bool IsCardChanging { get; private set; }
		private float cardChangeStartTime;

		public bool IsHighQualityAnimPlaying { get; private set; }

		/// <summary>Special note animation names per slot (left members 0..7, right members 0..3), once applied.</summary>
		public Dictionary<int, string[]> SpecialNoteAnimations { get; private set; }
		private Dictionary<int, string[]> specialNoteAnimationSetups = new Dictionary<int, string[]>();

		private void Awake()
		{
			VisibleNotes = new FastArray<Note>(1024);
			LongLines = new FastValueArray<LongLine>(256);

			NoteGuides = new bool[IngameView.TRACK_MAX_NUM];
			TrackPressed = new bool[IngameView.TRACK_MAX_NUM];
			CoolbombTimes = new float[IngameView.TRACK_MAX_NUM];

			SpecialNoteAnimations = new Dictionary<int, string[]>();

			if (TopRaveTextAnimation && TopRaveTextLoopClip)
			{
				TopRaveTextLoopAnimState = TopRaveTextAnimation[TopRaveTextLoopClip.name];
			}

			Clear();
		}

		#region Sprites
		private void LoadSprites(FastArray<UIAtlas.Sprite> sprites, char prefix, int count)
		{
			sprites.Clear();
			for (int i = 0; i < count; ++i)
			{
				sprites.Add(CardAtlas.GetSprite(prefix + i.ToString("D2")));
			}
		}

		private static void LoadSprites(FastArray<UIAtlas.Sprite> sprites, FastArray<UIAtlas.Sprite> loaded)
		{
			sprites.Clear();
			for (int i = 0; i < loaded.Count; ++i)
			{
				sprites.Add(loaded[i]);
			}
		}

		public void LoadArtistSprites(int count) { LoadSprites(ArtistAtlasSprites, 'a', count); }
		public void LoadCardSprites(int count) { LoadSprites(CardAtlasSprites, 'c', count); }
		public void LoadTierSprites(int count) { LoadSprites(TierAtlasSprites, 'g', count); }
		public void LoadSignSprites(int count) { LoadSprites(SignAtlasSprites, 's', count); }
		public void LoadPrismSprites(int count) { LoadSprites(PrismAtlasSprites, 'p', count); }

		public void LoadArtistSprites_FromLoadedData(FastArray<UIAtlas.Sprite> sprites) { LoadSprites(ArtistAtlasSprites, sprites); }
		public void LoadCardSprites_FromLoadedData(FastArray<UIAtlas.Sprite> sprites) { LoadSprites(CardAtlasSprites, sprites); }
		public void LoadTierSprites_FromLoadedData(FastArray<UIAtlas.Sprite> sprites) { LoadSprites(TierAtlasSprites, sprites); }
		public void LoadSignSprites_FromLoadedData(FastArray<UIAtlas.Sprite> sprites) { LoadSprites(SignAtlasSprites, sprites); }
		public void LoadPrismSprites_FromLoadedData(FastArray<UIAtlas.Sprite> sprites) { LoadSprites(PrismAtlasSprites, sprites); }

		/// <summary>Keeps the animation names of a slot until ApplySpecialNoteAnimations.</summary>
		public void SetupSpecialNoteAnimations(int slot,
			string leftRapMonster, string leftJungKook, string leftSuga, string leftJimin,
			string leftJHope, string leftV, string leftJin, string leftBTS,
			string rightRapMonster, string rightJungKook, string rightSuga, string rightJimin)
		{
			specialNoteAnimationSetups[slot] = new string[]
			{
				leftRapMonster, leftJungKook, leftSuga, leftJimin, leftJHope, leftV, leftJin, leftBTS,
				rightRapMonster, rightJungKook, rightSuga, rightJimin
			};
		}

		public void ApplySpecialNoteAnimations()
		{
			foreach (KeyValuePair<int, string[]> setup in specialNoteAnimationSetups)
			{
				SpecialNoteAnimations[setup.Key] = setup.Value;
			}
			specialNoteAnimationSetups.Clear();
		}
		#endregion

		#region Frame
		public void BeginRender()
		{
			IsRendering = true;

			VisibleNotes.Clear();
			LongLines.Clear();
		}

		/// <summary>Ends the frame: lanes in use show pressed and the fever effects fade on.</summary>
		public void EndRender(IngameView.TrackInfo[] trackInfos)
		{
			for (int i = 0; i < trackInfos.Length && i < TrackPressed.Length; ++i)
			{
				IngameView.TrackInfo.TRACK_STATE state = (null != trackInfos[i]) ? trackInfos[i].State : IngameView.TrackInfo.TRACK_STATE.None;
				TrackPressed[i] =
					IngameView.TrackInfo.TRACK_STATE.UseBegan == state ||
					IngameView.TrackInfo.TRACK_STATE.UseMoved == state ||
					IngameView.TrackInfo.TRACK_STATE.Use == state ||
					IngameView.TrackInfo.TRACK_STATE.UseOnetime == state;
			}

			for (int i = 0; i < FeverFxs.Length; ++i)
			{
				FeverFx fx = FeverFxs[i];
				if (null != fx && fx.IsFade)
				{
					fx.Fade(this);
				}
			}

			IsRendering = false;
			++RenderedFrameCount;
		}

		/// <summary>Everything drawn back to the start of a play; the loaded sprites, the note scale and the mission stay.</summary>
		public void Clear()
		{
			VisibleNotes.Clear();
			LongLines.Clear();

			for (int i = 0; i < IngameView.TRACK_MAX_NUM; ++i)
			{
				NoteGuides[i] = false;
				TrackPressed[i] = false;
				CoolbombTimes[i] = -1.0f;
			}
			LongCoolbombChannelL = LongCoolbombChannelR = -1;

			LastJudgement = IngameView.JUDGEMENT.None;
			LastJudgementChannel = -1;
			LastJudgementTime = -1.0f;
			Combo = 0;

			CardBonus = 0;
			CardBonusChannel = -1;

			MissShakeStartTime = -1.0f;

			TopScore = 0;
			TopRaveBonus = 0;
			IsTopRaveBonusShown = false;
			RaveCompleteBonus = 0;

			FeverIndex = -1;
			GaugeNormalized = 0.0f;
			for (int i = 0; i < FeverFxs.Length; ++i)
			{
				if (null != FeverFxs[i])
				{
					FeverFxs[i].Init(this, 0.0f);
				}
			}
			SetGauge(LifeGauge, LifeGaugeAction, 0.0f, true);

			SideBeat01 = 0.0f;

			IsCardChanging = false;
		}

		public void PlayHighQualityAnim()
		{
			IsHighQualityAnimPlaying = !GameControl.IsLowQuality;

			for (int i = 0; i < HighQualityAnimations.Length; ++i)
			{
				Animation anim = HighQualityAnimations[i];
				if (anim)
				{
					if (IsHighQualityAnimPlaying)
					{
						anim.Play();
					}
					else
					{
						anim.Stop();
					}
				}
			}
		}
		#endregion

		#region Notes
		/// <summary>
		/// Places the note: Pos01 and PosCali01 run from 0 (ViewDuration ticks ahead) to 1 on the
		/// judge line, and the note is drawn by its calibrated position on its lane. With tempos
		/// (tempoId not -1) the ticks to go are measured in the note's tempo and turned into ticks
		/// of beatPerMinute, the tempo ViewDuration was made from, so notes move at one speed.
		/// </summary>
		public void UpdateNotePosition(Note note, float viewDurationReal, int viewDuration, double beatPerMinute, double noteBeatPerMinute, int tempoId)
		{
			float tickReal = viewDurationReal - viewDuration;

			double tickRate = 1.0;
			if (-1 != tempoId && 0.0 < beatPerMinute && 0.0 < noteBeatPerMinute)
			{
				tickRate = beatPerMinute / noteBeatPerMinute;
			}

			note.Pos01 = 1.0f - (float)(((note.Tick - tickReal) * tickRate) / viewDuration);
			note.PosCali01 = 1.0f - (float)(((note.TickCali - tickReal) * tickRate) / viewDuration);

			float x = IngameView.Instance.TouchTrackCenter13Positions[note.ChannelId];
			float y = NoteStartY + ((JudgeLineY - NoteStartY) * note.PosCali01);
			note.Pos2d = new Vector2(x, y);

			float w = NoteSize.x * NoteScale;
			float h = NoteSize.y;
			note.TouchRect2d = new Rect(x - (w * 0.5f), y - (h * 0.5f), w, h);
		}

		public void RenderNote(Note note, float beat01)
		{
			VisibleNotes.Add(note);
		}

		public void RenderLongLine(Note from, Note to, float beat01, bool isMiss)
		{
			LongLine line = new LongLine();
			line.From = from;
			line.To = to;
			line.IsMiss = isMiss;

			LongLines.Add(line);
		}

		/// <summary>The guide on the note's lane shows until HideNoteGuide.</summary>
		public void RenderNoteGuide(Note note)
		{
			NoteGuides[note.ChannelId] = true;
		}

		public void HideNoteGuide(Note note)
		{
			NoteGuides[note.ChannelId] = false;
		}

		/// <summary>Shows the note's judgement with the combo; isNew starts its animation again.</summary>
		public void RenderJudgement(Note note, uint combo, bool isNew)
		{
			LastJudgement = note.Judge;
			LastJudgementChannel = note.ChannelId;
			Combo = combo;

			if (isNew)
			{
				LastJudgementTime = Time.time;
			}
		}

		public void PlayMissShake()
		{
			MissShakeStartTime = Time.time;
		}

		public void RenderCardBonus(Note note, uint bonus)
		{
			CardBonus = bonus;
			CardBonusChannel = note.ChannelId;
		}

		/// <summary>Starts the hit effect on the note's lane (isFirst: the note's first judgement).</summary>
		public void RenderCoolbomb(Note note, bool isFirst)
		{
			CoolbombTimes[note.ChannelId] = Time.time;
		}

		/// <summary>The hold effects of the two long notes held (by lane, -1 for none); none when nothing is held.</summary>
		public void RenderLongCoolbomb(bool isHeld, int channelL, int channelR)
		{
			LongCoolbombChannelL = isHeld ? channelL : -1;
			LongCoolbombChannelR = isHeld ? channelR : -1;
		}

		public void RenderSide(float beat01)
		{
			SideBeat01 = beat01;
		}
		#endregion

		#region Top view, gauges
		public void RenderTopView(int score)
		{
			TopScore = score;
		}

		public void SetTopMission(uint mission)
		{
			TopMission = mission;
		}

		public void SetTopRaveBonus(uint bonus)
		{
			TopRaveBonus = bonus;
			IsTopRaveBonusShown = true;
		}

		public void HideTopRaveBonus(bool isImmediate)
		{
			IsTopRaveBonusShown = false;
		}

		/// <summary>The rave bonus was cashed: its counter gives way to the completion effect with the bonus.</summary>
		public void PlayRaveComplete(int bonus)
		{
			RaveCompleteBonus = bonus;
			IsTopRaveBonusShown = false;
		}

		/// <summary>
		/// Shows the fever level and its gauge (the life gauge below the fever levels). On a level
		/// change the old level's effect goes up (a higher level) or hides (a lower one) and the new
		/// one takes the focus; isForce also refocuses the same level.
		/// </summary>
		public void RenderFeverAndLifeGauge(int feverIndex, float gaugeNormalized, bool isForce)
		{
			if (feverIndex != FeverIndex || isForce)
			{
				FeverFx oldFx = GetFeverFx(FeverIndex);
				FeverFx newFx = GetFeverFx(feverIndex);

				if (null != oldFx && oldFx != newFx)
				{
					if (feverIndex > FeverIndex)
					{
						oldFx.Up(FeverFadeTime);
					}
					else
					{
						oldFx.Hide(FeverFadeTime);
					}
				}

				if (null != newFx)
				{
					newFx.SetFocus(this, FeverFadeTime);
				}

				FeverIndex = feverIndex;
			}

			GaugeNormalized = gaugeNormalized;

			FeverFx fx = GetFeverFx(FeverIndex);
			if (null != fx)
			{
				SetGauge(fx.Gauge, fx.GaugeAction, gaugeNormalized, isForce);
			}
			else
			{
				SetGauge(LifeGauge, LifeGaugeAction, gaugeNormalized, isForce);
			}
		}

		private FeverFx GetFeverFx(int feverIndex)
		{
			return (0 <= feverIndex && feverIndex < FeverFxs.Length) ? FeverFxs[feverIndex] : null;
		}

		/// <summary>
		/// Sets a gauge's fill (0..1): the normalized action's object is the fill's pivot, scaled on
		/// x. A hidden gauge keeps its fill until it shows again, unless isForce. The frame
		/// animation of the gauge is played and stopped by its owner.
		/// </summary>
		public static void SetGauge(UIFrameAnimationGauge gauge, UIGaugeNormalizedAction action, float value, bool isForce)
		{
			if (!action)
			{
				return;
			}

			if (!isForce && !action.gameObject.activeInHierarchy)
			{
				return;
			}

			Transform pivot = action.transform;
			Vector3 scale = pivot.localScale;
			scale.x = Mathf.Clamp01(value);
			pivot.localScale = scale;
		}
		#endregion

		#region Cards
		/// <summary>Card grade of the front card, -1 for an empty slot.</summary>
		public void SetCardTierColor(int tier)
		{
			CardTier = tier;
		}

		public void PlayCardChange()
		{
			IsCardChanging = true;
			cardChangeStartTime = Time.time;
		}

		public void StopCardChange()
		{
			IsCardChanging = false;
		}

		public bool IsPlayCardChangeEnd()
		{
			return !IsCardChanging || CardChangeTime <= (Time.time - cardChangeStartTime);
		}
		#endregion
	}
}

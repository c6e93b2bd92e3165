/*
 * Runs a timing calibration routine as a state machine, advanced by Update and by the touch
 * handlers. It waits for the shared IngameView, then plays a chart with calibration reset to zero.
 * Each played note head is paired with a SyncNote marker that slides in over the last eighth of
 * the note's approach and shows the hit's signed offset once judged. When play stops, the markers
 * slide to a center line, and CalculateTotalSyncSec drops outlying gaps, derives one offset and
 * shows it. The handlers then apply that offset and replay, reset it to zero, or fade out and
 * raise the next view event.
 */
using System;
using Ext.Unity3D;
using Ext.Collection.AntiGC;
using UnityEngine;
using com.quaretra.project.ngui;

namespace Quaretra
{
    public class IngameAutoSync : NGUIView
	{
        //fix: [DG-749] 
        //클라이언트 튜토리얼
        private Boolean IsTutorialNotRequestLeague = true;

        /// <summary>
        /// Steps of the routine. SetStep maps Nice and Bad to view steps 41 and 42, and
        /// Step3_WaitFinally keeps the step 3 view on screen.
        /// </summary>
        public enum STATE
		{
			Step0_Initial,
			Step1_CheckYourRhythm,
			Step1_CheckYourRhythmReady,
			Step2_DefaultPlay,
			Step3_Wait,
			Step3_WaitFinally,
			Step4_1_Nice,
			Step4_2_Bad,
			Step6_SyncPlay,
			Step7_SyncWait,
			Step8_Great,
		}
		/// <summary>
		/// One on-screen marker per played note. Base holds the animation and position; Note, Stop
		/// and Check are shown one at a time; TimingPos and TimingNeg show the whole and hundredth
		/// parts of the offset.
		/// </summary>
		[Serializable]
		public class SyncNote
		{
			public UICache Base;
			public UICache Note;
			public UICache Stop;
			public UICache Check;
			public AnimationClip TimingAppear;
			public AnimationClip TimingDisappear;
			private AnimationState TimingAppearState;
			private AnimationState TimingDisappearState;
			public UINumber TimingPos;
			public UINumber TimingNeg;

			[HideInInspector]
			public bool IsTimingAppear;
			[HideInInspector]
			public float DeltaSec;
			[HideInInspector]
			public bool IsValid;
			
			/// <summary>
			/// Caches the animation states by clip name. This has to run before PlayTimingAppear or
			/// PlayTimingDisappear, and Awake calls it for every marker.
			/// </summary>
			public void Open()
			{
				TimingAppearState = Base.animation[TimingAppear.name];
				TimingDisappearState = Base.animation[TimingDisappear.name];
			}
			
			public void Hide()
			{
				Note.gameObject.SetActive(false);
				Stop.gameObject.SetActive(false);
				Check.gameObject.SetActive(false);
			}

			public void ShowNote()
			{
				Note.gameObject.SetActive(true);
				Stop.gameObject.SetActive(false);
				Check.gameObject.SetActive(false);
			}

			public void ShowStop()
			{
				Note.gameObject.SetActive(false);
				Stop.gameObject.SetActive(true);
				Check.gameObject.SetActive(false);
			}

			public void ShowCheck()
			{
				Note.gameObject.SetActive(false);
				Stop.gameObject.SetActive(false);
				Check.gameObject.SetActive(true);
			}

			/// <summary>
			/// Moves linearly from SyncStart at 0 to SyncCenter at 1, using the statics that Start
			/// fills. For example, start -200, center 0 and t01 0.5 give y -100.
			/// </summary>
			public void SetPos(float t01)
			{
				Vector3 pos = Base.transform.localPosition;
				pos.y = SyncStart + ((SyncCenter - SyncStart) * t01);
				Base.transform.localPosition = pos;
			}

			public void Invalid()
			{
				IsValid = false;
			}

			/// <summary>
			/// Splits the absolute offset into whole seconds and hundredths, so -0.07 s shows a
			/// negative sign, 0 and 7. DeltaSec is kept for sorting, and the marker is flagged
			/// valid.
			/// </summary>
			public void PlayTimingAppear(float deltaSec)
			{
				TimingPos.SelectedSign = (0.0f <= deltaSec) ? UINumber.Sign.POS : UINumber.Sign.NEG;
				float deltaSecAbs = Mathf.Abs(deltaSec);

				uint deltaSecAbsInt = (uint)deltaSecAbs;
				uint deltaSecAbsPoint = (uint)((deltaSecAbs - deltaSecAbsInt) * 100.0f);

				TimingPos.ForceSetValue(deltaSecAbsInt);
				TimingNeg.ForceSetValue(deltaSecAbsPoint);

				Base.ChangeAnimByClipAndState(TimingAppear, TimingAppearState);
				Base.animation.ForcePlay(true);

				DeltaSec = deltaSec;
				IsValid = true;
				IsTimingAppear = true;
			}

			public void PlayTimingDisappear()
			{
				Base.ChangeAnimByClipAndState(TimingDisappear, TimingDisappearState);
				Base.animation.ForcePlay(true);

				IsTimingAppear = false;
			}
		}

		#region SortSyncNote
		/// <summary>
		/// Cached delegate ordering markers by ascending DeltaSec, so Sort does not build a new
		/// delegate on each call.
		/// </summary>
		private static Comparison<SyncNote> SyncNoteSortComparison = new Comparison<SyncNote>(SyncNoteSortComparer);
		private static int SyncNoteSortComparer(SyncNote l, SyncNote r)
		{
			return (l.DeltaSec > r.DeltaSec) ? 1 :
				   (l.DeltaSec < r.DeltaSec) ? -1 : 0;
		}
		#endregion

		/// <summary>
		/// Sorts the markers by offset, takes the gaps between neighbours and removes the two
		/// largest, then measures from the first remaining gap's start to the last one's end.
		/// Success needs that span under 0.2 s; the result is its midpoint clamped to ±0.2 s,
		/// otherwise 0. At least four markers are needed so a gap remains. With offsets -0.30,
		/// -0.05, -0.02, 0, 0.01, 0.03, 0.05 and 0.25, the end gaps 0.25 and 0.20 go, leaving a
		/// span from -0.05 to 0.05 that is 0.10 wide, so the result is 0.0.
		/// </summary>
		private void CalculateTotalSyncSec()
		{
			// 유효한 수
			int validCount = 8;
			for (int i = 0; i < SyncNotes.Length; ++i)
			{
				if (SyncNotes[i].IsValid)
				{
					--validCount;
				}
			}

			//////////////////////////////////////////////////////////////////////////
			//	정렬
			SortedSyncNotes.Clear();
			for (int i = 0; i < SyncNotes.Length; ++i)
			{
				SortedSyncNotes.Add(SyncNotes[i]);
			}
			SortedSyncNotes.Sort(SyncNoteSortComparison);


			//////////////////////////////////////////////////////////////////////////
			//	간격
			Distances.Clear();
			for (int i = 0; i < SyncNotes.Length - 1; ++i)
			{
				DistanceInfo dif = new DistanceInfo();
				dif.Start = SortedSyncNotes[i].DeltaSec;
				dif.End = SortedSyncNotes[i + 1].DeltaSec;
				dif.Distance = dif.End - dif.Start;
				Distances.Add(dif);
			}


			//////////////////////////////////////////////////////////////////////////
			//	간격이 가장 큰 부분 제거
			for (int i = 0; i < 2; ++i)
			{
				// A gap removed from the middle still lies inside the measured span, so only gaps
				// at the ends actually trim outliers.
				float maxDistance = 0.0f;
				int maxDistanceIndex = 0;
				for (int m = 0; m < Distances.Count; ++m)
				{
					DistanceInfo dif = Distances[m];
					if (dif.Distance > maxDistance)
					{
						maxDistance = dif.Distance;
						maxDistanceIndex = m;
					}
				}

				Distances.RemoveAt(maxDistanceIndex);
			}


			//////////////////////////////////////////////////////////////////////////
			//	싱크 시간 계산
			DistanceInfo lastInfo = Distances[Distances.Count - 1];
			float goodDistance = lastInfo.End - Distances[0].Start;
			IsAutoSyncSucceed = (0.2f > goodDistance);
			if (IsAutoSyncSucceed)
			{
				float t = Distances[0].Start + (goodDistance * 0.5f);
				TotalSyncSec = Mathf.Clamp(t, -0.2f, 0.2f);
			}
			else
			{
				TotalSyncSec = 0.0f;
			}
		}

		/// <summary>
		/// Shows the computed offset on the total panel, with the same sign, whole and hundredth
		/// split as a marker.
		/// </summary>
		private void AppearTotalSync(bool isGood)
		{
			UICache sync = TotalSync;
			UINumber posSync = TotalSyncPos;
			UINumber negSync = TotalSyncNeg;

			posSync.SelectedSign = (0.0f <= TotalSyncSec) ? UINumber.Sign.POS : UINumber.Sign.NEG;
			float deltaSecAbs = Mathf.Abs(TotalSyncSec);

			uint deltaSecAbsInt = (uint)deltaSecAbs;
			uint deltaSecAbsPoint = (uint)((deltaSecAbs - deltaSecAbsInt) * 100.0f);

			posSync.ForceSetValue(deltaSecAbsInt);
			negSync.ForceSetValue(deltaSecAbsPoint);
			
			sync.AnimationPlayAndShow(true, true);
		}

		#region Inspector Interface
		public UIPanel Panel;
		public UICache Step1;
        public UICache Step1TouchSync;
        public UICache Step1TouchSync_Kr;

		public UICache Step3;

		public UICache Step8;
        public UICache Step8Text;
        public UICache Step8Text_Kr;
        public UnityEngine.BoxCollider Step8BoxCollider;

		public float SyncStart_;
		public float SyncCenter_;

		public SyncNote[] SyncNotes;
		/// <summary>
		/// Reusable buffers sized in Awake and refilled by each CalculateTotalSyncSec.
		/// </summary>
		private FastArray<SyncNote> SortedSyncNotes;
		private FastValueArray<DistanceInfo> Distances;

		public UICache TotalSync;
		public UINumber TotalSyncPos;
		public UINumber TotalSyncNeg;

		#endregion Inspector Interface ----
		
		[HideInInspector]
		public float TotalSyncSec;
		private float AutoSyncWaitingStartSec;
		private int AutoSyncWaitingStep;
		private bool IsAutoSyncSucceed;

		private struct DistanceInfo
		{
			public float Start;
			public float End;
			public float Distance;
		}

		/// <summary>
		/// Clears IsTutorialNext so OnNext waits for it to be set again. It also hides the
		/// localized texts, sizes the buffers and caches each marker's animation states.
		/// </summary>
		private void Awake()
		{
			IngameView.IsTutorialNext = false;

			Step1TouchSync.gameObject.SetActive(false);
            Step1TouchSync_Kr.gameObject.SetActive(false);

            Step8Text.gameObject.SetActive(false);
            Step8Text_Kr.gameObject.SetActive(false);

			SortedSyncNotes = new FastArray<SyncNote>(SyncNotes.Length);
			Distances = new FastValueArray<DistanceInfo>(SyncNotes.Length - 1);

			for (int i = 0; i < SyncNotes.Length; i++)
			{
				SyncNote note = SyncNotes[i];
				note.Open();
			}
		}


		private void Start()
		{

			// Copied into statics because the nested SyncNote reads them without an outer
			// instance.
			IngameAutoSync.SyncStart	= SyncStart_;
			IngameAutoSync.SyncCenter	= SyncCenter_;

			SetState(STATE.Step0_Initial);
		}

        public void SetLanguage(bool isKorean)
        {
        }

		#region Sync notes

		private void ClearSyncNotes()
		{
			for (int i = 0; i < SyncNotes.Length; i++)
			{
				SyncNote note = SyncNotes[i];
				note.SetPos(0.0f);
				note.Hide();
			}
		}

		private void DisappearSyncNoteTimings()
		{
			for (int i = 0; i < SyncNotes.Length; i++)
			{
				SyncNote note = SyncNotes[i];
				note.PlayTimingDisappear();
			}
		}

		#endregion

		#region Sync routine

		/// <summary>
		/// Shows the panel for a step and enables touch processing only on steps that wait for a
		/// press: 1, 41, 42 and 8. Step 3's panel also serves step 7.
		/// </summary>
		private void SetStep(int step)
		{
			Step1.gameObject.SetActive(1 == step);

			Step3.gameObject.SetActive((3 == step) || (7 == step));

			Step8.gameObject.SetActive(8 == step);
			UICamera.EnableProcessTouch = ((1 == step) || (41 == step) || (42 == step) || (8 == step));
		}

		public static float SyncStart;
		public static float SyncCenter;

		[HideInInspector] public STATE State;
		private void SetState(STATE state)
		{
			State = state;
			switch (State)
			{
				// Resets calibration to 0 and resyncs the notes so the first run measures raw
				// timing.
				case STATE.Step1_CheckYourRhythm:
					{
						SetStep(1);
						TotalSync.AnimationPlayAndShow(false, true);
                        ClearSyncNotes();

						GameControl.Calibration = 0.0f;
						IngameView view = IngameView.Instance;
						if (view)
						{
							view.ResyncNotes();
						}

                        IngameCanvasControl.instance.ChangeTouchSyncTextVisible(true);
					}
					break;
				case STATE.Step2_DefaultPlay: 
				case STATE.Step6_SyncPlay:
					{
						SetStep((STATE.Step2_DefaultPlay == state) ? 2 : 6);
						IngameView view = IngameView.Instance;
						if (view)
						{
							view.GameFireRun();
						}
					}
					break;
				case STATE.Step3_Wait:
				case STATE.Step7_SyncWait:
					{
						SetStep((STATE.Step3_Wait == state) ? 3 : 7);
						DisappearSyncNoteTimings();
					}
					break;
				case STATE.Step3_WaitFinally:
					{
						// Only records the timer here; the step 3 view stays up while Update
						// waits.
						AutoSyncWaitingStartSec = Time.time;
						AutoSyncWaitingStep = 0;
					}
					break;
				case STATE.Step4_1_Nice:
					{
						SetStep(41);
						AppearTotalSync(true);
					}
					break;
				case STATE.Step4_2_Bad: 
				case STATE.Step8_Great:
					{
						SetStep((STATE.Step4_2_Bad == state) ? 42 : 8);
                        //fix: [DG-749] 
                        //클라이언트 튜토리얼
                        if (IngameView.IsTutorialPlay && IsTutorialNotRequestLeague)
                        {
                            // The flag makes event 5 fire only once per instance, even if Bad or
                            // Great is entered again.
                            IsTutorialNotRequestLeague = false;
                            IngameView view = IngameView.Instance;
                            if (view)
                            {
                                view.DoEvent(5);
                            }
                        }
					}
					break;
			}
		}

		private void Update()
		{
			switch (State)
			{
				case STATE.Step0_Initial:
					{
						IngameView view = IngameView.Instance;
						if (view)
						{
							// Assigning a parent keeps the world position, so the local position
							// is saved and restored, and the scale reset, after moving under the
							// view root.
							Vector3 savePos = CachedTransform.localPosition;

							CachedTransform.parent = view.Root.transform;
							CachedTransform.localScale = Vector3.one;
							CachedTransform.localPosition = savePos;
							Panel.ResetRoot();
							
							SetState(STATE.Step1_CheckYourRhythm);
						}
					}
					break;
				case STATE.Step1_CheckYourRhythm:
					{
						IngameView view = IngameView.Instance;
						if (view && 
                            (view.State == IngameView.STATE.ReadyToStart))
						{
							SetState(STATE.Step1_CheckYourRhythmReady);
						}
					}
					break;
				case STATE.Step1_CheckYourRhythmReady:
					break;
				case STATE.Step2_DefaultPlay: 
				case STATE.Step6_SyncPlay:
					{
						IngameView view = IngameView.Instance;
						if (view)
						{
							if (view.State == IngameView.STATE.Stopped)	
							{	//////////////////////////////////////////////////////////////////////
								//	" 자 이정도면 알겠지?? 하고 있어 "
								view.Reset();
								SetState((STATE.Step2_DefaultPlay == State) ? STATE.Step3_Wait : STATE.Step7_SyncWait);
							}
							else if (view.State == IngameView.STATE.Running)
							{	
								//////////////////////////////////////////////////////////////////////
								//	" 캬 완벽 삘인데 ㅎㅎ "
								FastArray<Note> notes = view.Notes;
								// Index of the marker for the current note. Only play notes count,
								// and a long note counts once at its start, so the k-th such note
								// uses SyncNotes[k]. The chart must not have more such notes than
								// there are markers.
								int syncNoteIndex = -1;
								for (int i = 0; i < notes.Count; ++i)
								{
									Note note = notes[i];

									if (false == note.IsPlayNote) continue;
									if (note.IsLongNote && (false == note.IsLongStart)) continue;

									SyncNote syncNote = SyncNotes[++syncNoteIndex];
									// A marker that is already stopped keeps its result.
									if (syncNote.Stop.gameObject.activeSelf) continue;

									float playCali01 = note.PosCali01;
									
									const float startScreenPercentage = (1.0f - (1.0f / 8.0f));

									// Only the last eighth of the approach is shown, stretched to
									// 0..1: PosCali01 0.9375 gives (0.9375 - 0.875) * 8 = 0.5.
									float startScreen01 = (startScreenPercentage <= playCali01) ? (playCali01 - startScreenPercentage) * 8.0f : 0.0f;
									if (0.0f < startScreen01)
									{
										if (!syncNote.Note.gameObject.activeSelf)
										{
											syncNote.ShowNote();
										}
										syncNote.SetPos(startScreen01);

										if (IngameView.JUDGEMENT.None != note.Judge)
										{
											syncNote.ShowStop();

											// The tick difference is converted as an absolute
											// value, and the sign is restored when it is passed
											// on. Offsets beyond 0.2 s invalidate the marker.
											int timingTickDelta = note.JudgeTick - note.TickCali;
											float timingSecDelta = view.Context.TickToSec((0 < timingTickDelta) ? timingTickDelta : -timingTickDelta);
											if ((IngameView.JUDGEMENT.None == note.Judge) ||
											    (0.2f < timingSecDelta) ||
											    (-0.2f > timingSecDelta))
											{
												syncNote.Invalid();
											}
											else
											{
												syncNote.PlayTimingAppear((0 < timingTickDelta) ? timingSecDelta : -timingSecDelta);
											}
											// Hide any other visible timing so only the latest
											// hit's offset shows.
											for (int syncIndex = 0; syncIndex < SyncNotes.Length; ++syncIndex)
											{
												if (syncIndex == syncNoteIndex) continue;
												if (SyncNotes[syncIndex].IsTimingAppear)
												{
													SyncNotes[syncIndex].PlayTimingDisappear();
												}
											}
										}
									}
								}
							}
						}
					}
					break;
				case STATE.Step3_Wait: 
				case STATE.Step7_SyncWait:
					{
						// Moves each unchecked marker 0.5 units per frame toward SyncCenter,
						// snapping it there and showing Check when it arrives. Once every marker
						// is checked, the next state follows.
						bool allActived = true;
						for (int i = 0; i < SyncNotes.Length; ++i)
						{
							SyncNote syncNote = SyncNotes[i];
							if (syncNote.Check.gameObject.activeSelf) continue;
							
							allActived = false;
							Vector3 pos = syncNote.Base.transform.localPosition;
							if (pos.y < SyncCenter)
							{
								pos.y += 0.5f;
								if (pos.y >= SyncCenter)
								{
									pos.y = SyncCenter;
									syncNote.ShowCheck();
								}
							}
							else
							{
								pos.y -= 0.5f;
								if (pos.y <= SyncCenter)
								{
									pos.y = SyncCenter;
									syncNote.ShowCheck();
								}
							}

							syncNote.Base.transform.localPosition = pos;
						}

						if (allActived)
						{
							SetState((STATE.Step3_Wait == State) ? STATE.Step3_WaitFinally : STATE.Step8_Great);
						}
					}
					break;
				case STATE.Step3_WaitFinally:
					{
						float remainSec = Time.time - AutoSyncWaitingStartSec;

						// After 0.25 s the total offset is computed and shown, and the routine
						// moves on to Step8_Great.
						if ((0 == AutoSyncWaitingStep) && (0.25f <= remainSec))
						{
							++AutoSyncWaitingStep;

							CalculateTotalSyncSec();
							AppearTotalSync(true);

							SetState(STATE.Step8_Great);
						}
						else if ((1 == AutoSyncWaitingStep) && (0.5f <= remainSec))
						{
							++AutoSyncWaitingStep;

							if (IsAutoSyncSucceed)
							{
								SetState(STATE.Step8_Great);
							}
							else
							{
								SetState(STATE.Step4_2_Bad);
							}
						}
					}
					break;
				case STATE.Step8_Great:
					{
						// Once the Step8 animation has finished, shows the sync-again text one
						// time; isChangedVisible blocks repeats until a handler clears it.
						if (isChangedVisible == false && 
						    IngameCanvasControl.instance.isSyncAgainTextVisible == false)
						{
							Animation anim = Step8.gameObject.GetComponent<Animation>();

							if (anim.isPlaying == false)
							{
								IngameCanvasControl.instance.ChangeSyncAgainTextVisible(true);
								isChangedVisible = true;
							}
						}
					}
					break;
			}
		}

		private bool isChangedVisible = false;
		
		/// <summary>
		/// Hides the prompt, plays the select sound and starts the first run, but only if the view
		/// exists.
		/// </summary>
		private void OnTouchToStart(GameObject go)
		{
            IngameCanvasControl.instance.ChangeTouchSyncTextVisible(false);

			IngameView view = IngameView.Instance;
			if (view)
			{
				view.PlaySfx(IngameView.INGAME_SFX.SELECT);
				SetState(STATE.Step2_DefaultPlay);
			}
		}
		
		
		/// <summary>
		/// Applies the measured offset and resyncs the notes so the replay uses it, then runs the
		/// check again as Step6_SyncPlay.
		/// </summary>
		private void OnReplayAndSyncApply(GameObject go)
		{
            IngameCanvasControl.instance.ChangeSyncAgainTextVisible(false);
            isChangedVisible = false;

			GameControl.Calibration = TotalSyncSec;

			IngameView view = IngameView.Instance;
			if (view)
			{
				view.ResyncNotes();
				view.PlaySfx(IngameView.INGAME_SFX.SELECT);
			}

			ClearSyncNotes();
			SetState(STATE.Step6_SyncPlay);
		}
		
		/// <summary>
		/// Sets both the measured and the applied offset to 0, resyncs and starts over from
		/// Step2_DefaultPlay.
		/// </summary>
		private void OnReset(GameObject go)
		{
            IngameCanvasControl.instance.ChangeSyncAgainTextVisible(false);
            isChangedVisible = false;

			TotalSyncSec = GameControl.Calibration = 0.0f;

			IngameView view = IngameView.Instance;
			if (view)
			{
				view.ResyncNotes();
				view.PlaySfx(IngameView.INGAME_SFX.CANCEL);
			}

			TotalSync.AnimationPlayAndShow(false, true);
			ClearSyncNotes();
			SetState(STATE.Step2_DefaultPlay);
		}
		
		/// <summary>
		/// Stores the offset, disables the Step8 collider against repeat presses, and fades to
		/// black before raising event 6.
		/// </summary>
		private void OnNext(GameObject go)
		{
            IngameCanvasControl.instance.ChangeSyncAgainTextVisible(false);

            IngameView mainView = IngameView.Instance;
			if (null == mainView) return;

			GameControl.Calibration = TotalSyncSec;
            if (State == STATE.Step8_Great)
            {
                Step8BoxCollider.enabled = false;
            }

			mainView.PlaySfx(IngameView.INGAME_SFX.SELECT);
			
            Fade.Out(Color.black, 0.6f, delegate() {

				// In tutorial play, the event waits under a loading indicator until IsTutorialNext
				// turns true; otherwise it is raised at once.
				if (IngameView.IsTutorialPlay && 
				    IngameView.IsTutorialNext == false)
				{
					Wait.ActiveWithProgress(100000000,
					                        true,
					                        delegate(Wait.Data data) {

						if (false == LoadingIndicator.IsActive)
						{
							LoadingIndicator.Active(5012);
						}

						if (IngameView.IsTutorialNext)
						{
							LoadingIndicator.Complete();
							Wait.Complete(data);

							mainView.DoEvent(6);
						}
					});
				}
				else 
				{
					mainView.DoEvent(6);
				}
			}, -150.0f);
		}

		#endregion
	}
}

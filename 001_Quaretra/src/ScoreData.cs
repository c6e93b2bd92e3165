using System.Collections.Generic;

namespace Quaretra
{
	/// <summary>
	/// The score of one play, built note by note.
	/// Each judged note scores (NoteBalanceValue + front card score * CardBalanceValue) times the
	/// judgement's score rate (IngameView.JudgementScoreRate: Miss 0, Good 0.5, Perfect 1,
	/// SuperPerfect 2) times the difficulty bonus (DifficultyBonusEasy/Normal/Hard); the card part
	/// is the card bonus shown with the note. A long note scores each of its points like a single
	/// note. The whole note score goes to the member whose card is in front (NextCard).
	/// While a fever level is reached (IngameView.CurrentRaveBonusRate above 0) each note also adds
	/// its score times that rate to the rave bonus, which ApplyRaveBonus cashes into the score.
	/// The album's grade and theme bonus (startGradeValue) is added only to the total score.
	/// </summary>
	public class ScoreData
	{
		/// <summary>Play notes of the chart.</summary>
		public int NoteCount { get; private set; }
		public Difficult Difficult { get; private set; }
		public double DifficultyBonus { get; private set; }
		public int StartGradeValue { get; private set; }

		/// <summary>Score per member (album slot), unrounded; they add up to the score.</summary>
		public List<double> MemberScores { get; private set; }

		/// <summary>Member whose card is in front.</summary>
		public int CurrentMemberIndex { get; private set; }

		/// <summary>Card part of the last note's score.</summary>
		public int CurrentCardBonus { get; private set; }

		private double score;
		private double raveBonus;

		public ScoreData(int noteCount, int memberCount, Difficult difficult, int startGradeValue)
		{
			NoteCount = noteCount;
			Difficult = difficult;
			StartGradeValue = startGradeValue;

			switch (difficult)
			{
				case Difficult.EASY:
					DifficultyBonus = GameControl.DifficultyBonusEasy;
					break;
				case Difficult.NORMAL:
					DifficultyBonus = GameControl.DifficultyBonusNormal;
					break;
				default:
					DifficultyBonus = GameControl.DifficultyBonusHard;
					break;
			}

			MemberScores = new List<double>(memberCount);
			for (int i = 0; i < memberCount; ++i)
			{
				MemberScores.Add(0.0);
			}

			Reset();
		}

		/// <summary>The score so far, rounded to whole points.</summary>
		public int CurrentScore
		{
			get { return (int)(score + 0.5); }
		}

		/// <summary>Rave bonus gathered and not cashed yet, in whole points.</summary>
		public int CurrentRaveBonus
		{
			get { return (int)raveBonus; }
		}

		public void Reset()
		{
			score = 0.0;
			raveBonus = 0.0;

			CurrentCardBonus = 0;
			CurrentMemberIndex = 0;

			for (int i = 0; i < MemberScores.Count; ++i)
			{
				MemberScores[i] = 0.0;
			}
		}

		/// <summary>The card of memberIndex comes to the front: the following notes score for that member.</summary>
		public void NextCard(int memberIndex)
		{
			CurrentMemberIndex = memberIndex;
		}

		public void AddScore(IngameView.JUDGEMENT judge, Note.NOTE_TYPE noteType)
		{
			double rate = IngameView.JudgementScoreRate[(int)judge] * DifficultyBonus;

			double noteScore = GameControl.NoteBalanceValue * rate;
			double cardScore = IngameView.CurrentCardPointValue * GameControl.CardBalanceValue * rate;

			CurrentCardBonus = (int)(cardScore + 0.5);

			double total = noteScore + cardScore;

			score += total;
			MemberScores[CurrentMemberIndex] += total;

			raveBonus += total * IngameView.CurrentRaveBonusRate;
		}

		/// <summary>Cashes the rave bonus into the score (for the member in front) and returns it.</summary>
		public int ApplyRaveBonus()
		{
			int bonus = CurrentRaveBonus;

			score += bonus;
			MemberScores[CurrentMemberIndex] += bonus;

			raveBonus = 0.0;

			return bonus;
		}

		/// <summary>
		/// allNoteCount: the chart's play notes; ingameScore: the score of the play (CurrentScore);
		/// totalScore: the play's score plus the album's grade and theme bonus.
		/// </summary>
		public void CalcIngameScore(out int allNoteCount, out int ingameScore, out int totalScore)
		{
			allNoteCount = NoteCount;
			ingameScore = CurrentScore;
			totalScore = ingameScore + StartGradeValue;
		}
	}
}

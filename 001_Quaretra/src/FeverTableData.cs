/*
 * Scales the fever entry thresholds and count to a chart's note count relative to
 * IngameView.BaseFeverNoteCount; the bonus values stay unscaled.
 */
using UnityEngine;

namespace Quaretra
{
    public class FeverTableData
	{
		public int FeverCount = GameControl.FeverLevelEnterCount;
		public float[] FeverLevelPoint = { 0.0f, 
                                           GameControl.FeverLevel_1_Enter, 
									       GameControl.FeverLevel_2_Enter, 
									       GameControl.FeverLevel_3_Enter, 
									       GameControl.FeverLevel_4_Enter, 
									       GameControl.FeverLevel_5_Enter };
        public double[] FeverLevelBonus = {0,
                                           0, //< instant는 외부에서 별도 계산
                                           GameControl.FeverLevel_1_Score, 
                                           GameControl.FeverLevel_2_Score, 
                                           GameControl.FeverLevel_3_Score, 
                                           GameControl.FeverLevel_4_Score};

        /// <summary>
        /// Field initializers run first, so each instance scales its own fresh copies. With 500
        /// notes against a base of 1000, deltaValue is 0.5 and every threshold halves. FeverCount
        /// becomes the ceiling of half its default, and index 0 stays 0.
        /// </summary>
        public FeverTableData(int noteCount)
		{
			var deltaValue = (noteCount / (float)IngameView.BaseFeverNoteCount);

			FeverCount = (int)(Mathf.Ceil(FeverCount * deltaValue));
			for (int i = 0; i < FeverLevelPoint.Length; i++) 
				FeverLevelPoint[i] = FeverLevelPoint[i] * deltaValue;
		}
	}
}

/*
 * Holds one snapshot of timing values that compare real time, sequence time and the audio clock,
 * and formats them as a "name:value, " line. Print writes into any builder the caller supplies.
 * ToString reuses one shared static builder instead of allocating a new one for each call.
 */
using System.Text;

namespace Ext.Unity3D
{
	public class AudioSyncInfo
	{
		// StringBuilder
		public static StringBuilder SBAudioSync = new StringBuilder(512);

		//realSec
		public float realSec;

		//真シーケンス時間
		public float seqSec;

		//差分値
		public float deltaSec;

		//オーディオ側の真時間
		public float audioRealSec;

		//オーディオ側の同期済み時刻
		public float audioSyncSec;

		//追加オフセット
		public float addedOffsetSec;

		public float seekSec;

		/// <summary>
		/// The parameter order differs from the field layout: the fifth argument is deltaSec, and
		/// the sync time comes before it.
		/// </summary>
		public AudioSyncInfo(float rel, float seq, float arl, float asy, float dlt, float add, float sek)
		{
			this.realSec = rel;
			this.seqSec = seq;
			this.audioRealSec = arl;
			this.audioSyncSec = asy;
			this.deltaSec = dlt;
			this.addedOffsetSec = add;
			this.seekSec = sek;
		}

		/// <summary>
		/// Appends to the caller's builder and returns it for chaining. Every entry, including the
		/// last, ends with ", ".
		/// </summary>
		public StringBuilder Print(StringBuilder sb)
		{
			return sb
					.Append("sec:").Append(this.realSec).Append(',').Append(' ')
					.Append("seqSec:").Append(this.seqSec).Append(',').Append(' ')
					.Append("real:").Append(this.audioRealSec).Append(',').Append(' ')
					.Append("sync:").Append(this.audioSyncSec).Append(',').Append(' ')
					.Append("delta:").Append(this.deltaSec).Append(',').Append(' ')
					.Append("off:").Append(this.addedOffsetSec).Append(',').Append(' ')
					.Append("seek:").Append(this.seekSec).Append(',').Append(' ')
					;
		}

		public override string ToString()
		{
			// Setting Length to 0 empties the shared builder before it is reused.
			SBAudioSync.Length = 0;
			return Print(SBAudioSync).ToString();
		}
	}
}

/*
 * Gathers diagnostic state into a text report. Open makes sure LogCallback is subscribed once to
 * Unity's log event. The first Open in a process also runs OpenOnetime, which records the start
 * time, builds a timestamped file path under a Log folder, and creates the shared report buffer
 * with a budget of 200 reports. Each GetErrorComment call clears that buffer, formats one report
 * and uses up one unit of the budget. CaptureWWWFileRamUsage builds its own cache listing and
 * sends it through Debug.Log.
 */
using System;
using System.IO;
using System.Text;
using Ext.Debugging;
using UnityEngine;
namespace Quaretra{
public static class DebugControl{
	static bool IsFirstOpen = true;
	public static bool IsOpened{ get; private set; }

	public static void Open(){
		// Closing first keeps at most one LogCallback subscription, even when Open is called twice
		// in a row. Close only unsubscribes while IsOpened is true.
		Close();

		IsOpened = true;
		// IsFirstOpen is never set back to true, so the start time, file path and buffer are
		// created only once per process, even across Close/Open cycles.
		if(IsFirstOpen){ IsFirstOpen = false;
			OpenOnetime();
		}

		Application.logMessageReceived += LogCallback;
	}
	public static void Close(){
		if(IsOpened){
			IsOpened = false;
			Application.logMessageReceived -= LogCallback;
		}
	}

	private static ulong LogPlayTime;
	private static string ErrorLogFilePath = string.Empty;
	private static StringBuilder ErrorLogSB;
	private static int ErrorLogLimit = 200; // 로그의 최대 레코드수
	public static void OpenOnetime(){
		LogPlayTime = SEQ.seq.seq_platform_time_ms();

		var now = DateTime.UtcNow;
		// Each date part is written without zero padding, and the parts are joined with dots.
		var timestamp = string.Format(".{0}.{1}.{2}.{3}.{4}.{5}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

		var dirPath = string.Format("{0}/Log", UnityPath.TempPath);
		if(!Directory.Exists(dirPath)){
			Directory.CreateDirectory(dirPath);
		}
		ErrorLogFilePath = string.Format("{0}/ss_error{1}.txt", dirPath, timestamp);

		ErrorLogSB = new StringBuilder(1024);
		ErrorLogLimit = 200;
	}
	private static void LogCallback(string condition, string stackTrace, LogType type)
	{
		// Messages raised while the player is not running are ignored.
		if(!Application.isPlaying){
			return;
		}

		switch(type){
		case LogType.Error:
		case LogType.Exception:
		case LogType.Warning:
			break;
		case LogType.Assert:
		case LogType.Log:
			break;
		}
	}
	/// <summary>
	/// Returns an empty string once the budget that OpenOnetime set has been used up. ErrorLogSB
	/// exists only after OpenOnetime, so Open must have run before this. The buffer is cleared and
	/// reused on every call.
	/// </summary>
	private static string GetErrorComment(string log, string stackTrace, LogType type)
	{
		if(0 >= ErrorLogLimit){ return string.Empty; }
		--ErrorLogLimit;

		ErrorLogSB.Length = 0;
// Each section has its own try/catch, so a property that throws drops only that section and the
// rest of the report is still written.
try{ ErrorLogSB.Append("\r\n----------"); }catch(Exception){}
try{ ErrorLogSB.Append("\r\n* state:"); ErrorLogSB.Append(type); }catch(Exception){}
try{ ErrorLogSB.Append("\r\n* log:"); ErrorLogSB.Append(log); }catch(Exception){}
try{
try{ ErrorLogSB.Append("\r\n* callstack:"); }catch(Exception){}
		// Lines are split on '\n'. Skipped empty lines keep their index slot, so "a\n\nb" prints
		// [0] a and [2] b. A null stackTrace throws into the outer catch and drops only the
		// callstack lines.
		var stackTraceLines = stackTrace.Split('\n');
		for(int i=0 ; i<stackTraceLines.Length ; i++){
			var stackTraceLine = stackTraceLines[i];
			if(string.IsNullOrEmpty(stackTraceLine)){ continue; }
try{ ErrorLogSB.Append("\r\n    ["); ErrorLogSB.Append(i); ErrorLogSB.Append("] "); ErrorLogSB.Append(stackTraceLine); }catch(Exception){}
		}
}catch(Exception){}
try{ ErrorLogSB.Append("\r\n* date(utc):"); ErrorLogSB.Append(DateTime.UtcNow); }catch(Exception){}
try{ ErrorLogSB.Append("\r\n* version:"); ErrorLogSB.Append(VersionControl.VersionStringDevelopment);
ErrorLogSB.Append(", os:"); ErrorLogSB.Append(Application.platform);
ErrorLogSB.Append(", device:"); ErrorLogSB.Append(UnityEngine.SystemInfo.deviceModel);
ErrorLogSB.Append(", type:"); ErrorLogSB.Append(UnityEngine.SystemInfo.deviceType);
ErrorLogSB.Append(", name:"); ErrorLogSB.Append(UnityEngine.SystemInfo.deviceName); }catch(Exception){}

try{ ErrorLogSB.Append("\r\n* asset:"); ErrorLogSB.Append(VersionControl.VersionServer);
ErrorLogSB.Append(", i:"); ErrorLogSB.Append(AssetControl.InstalledAssetVersion); }catch(Exception){}

try{ ErrorLogSB.Append("\r\n* scene:"); ErrorLogSB.Append(SceneControl.SceneId); }catch(Exception){}

try{
	// The user is written as "null" when no last-logged-in id exists.
	var loginedUserId = LoginControl.IsExistLastLoginedObjectId? string.Format("{0}", LoginControl.LastLoginedObjectId) : string.Empty;
	try{ ErrorLogSB.Append("\r\n* user:"); ErrorLogSB.Append(!string.IsNullOrEmpty(loginedUserId)? loginedUserId : "null"); }catch(Exception){}
}catch(Exception){}

// Elapsed milliseconds since OpenOnetime are multiplied by 0.001 to give seconds; for example,
// 1500 becomes 1.5 sec.
try{ ErrorLogSB.Append("\r\n* playtime:"); ErrorLogSB.Append((float)(SEQ.seq.seq_platform_time_ms() - LogPlayTime) * 0.001f); ErrorLogSB.Append(" sec"); }catch(Exception){}

try{ ErrorLogSB.Append("\r\n* restart:"); ErrorLogSB.Append(Restart.Generation); }catch(Exception){}

try{
if(Ext.Unity3D.Cdn.WWWFile.RamCacheMap != null){
	// The current weight is divided by 1024 twice and labelled MB; for example, 3145728 prints as
	// 3.
	try{ ErrorLogSB.Append("\r\n* wwwfile.ramcache size:"); ErrorLogSB.Append(Ext.Unity3D.Cdn.WWWFile.RamCacheMap.WeightCurrent / 1024f / 1024f);
	ErrorLogSB.Append(" MB, count:"); ErrorLogSB.Append(Ext.Unity3D.Cdn.WWWFile.RamCacheMap.Count);
	ErrorLogSB.Append(", commited:"); ErrorLogSB.Append(Ext.Unity3D.Cdn.WWWFile.RamCacheMap.CommitCount); }catch(Exception){}
}
else{
	// A missing cache still prints the line, with zeros, so every report has the same fields.
	try{ ErrorLogSB.Append("\r\n* wwwfile.ramcache size:0 MB, count:0, commited:0"); }catch(Exception){}
}
}catch(Exception){}

try{
if(Ext.Unity3D.Cdn.WWWFile.LoadList != null){
	// Prints one line per worker slot with its state and list count. A null list prints "0" and an
	// empty slot prints "null". A failure in one slot skips only that slot.
	for(int i=0 ; i<Ext.Unity3D.Cdn.WWWFile.LoadList.Length ; ++i){
		try{
		ErrorLogSB.Append("\r\n* wwwfile.worker["); ErrorLogSB.Append(i); ErrorLogSB.Append("]:");
		if(Ext.Unity3D.Cdn.WWWFile.LoadList[i] != null){
			var worker = Ext.Unity3D.Cdn.WWWFile.LoadList[i];
			ErrorLogSB.Append(worker.state);
			ErrorLogSB.Append(", count:");
			if(worker.list != null){
				ErrorLogSB.Append(worker.list.Count);
			}
			else{
				ErrorLogSB.Append('0');
			}
		}
		else{
			ErrorLogSB.Append("null");
		}
		}catch(Exception){}
	}
}
if(Ext.Unity3D.Cdn.WWWFile.SoloList != null){
	try{ ErrorLogSB.Append("\r\n* wwwfile.worker(solo):"); ErrorLogSB.Append(Ext.Unity3D.Cdn.WWWFile.SoloList.Count); }catch(Exception){}
}
}catch(Exception){}

try{ ErrorLogSB.Append("\r\n"); }catch(Exception){}

	return ErrorLogSB.ToString();
}

	public static void CaptureWWWFileRamUsage(){
		// Builds a separate one-off report and does not touch ErrorLogSB. The first line holds the
		// totals, followed by one line per entry.
		var sb = new StringBuilder(1024);
		// The index is shared by both loops, so background entries continue the numbering: two "c"
		// lines [0] and [1], then "u" lines from [2].
		var index = 0;

		var cache = Ext.Unity3D.Cdn.WWWFile.RamCacheMap;
		if(cache != null){
			sb.Append("count:"); sb.Append(cache.Count); sb.Append("/"); sb.Append(cache.Capacity); sb.Append(", weight:"); sb.Append(cache.WeightCurrent / 1024f / 1024f); sb.Append('/'); sb.Append(cache.WeightCapacity / 1024f / 1024f); sb.Append(" MB\n");

			if(cache.Foreground != null){
				// Foreground is walked as key/value pairs and Background entry by entry. Both
				// print RefCount and Key.
				foreach(var item in cache.Foreground){
					var data = item.Value;
					sb.Append("c["); sb.Append(index++); sb.Append(", r:"); sb.Append(data.RefCount); sb.Append("]:"); sb.Append(data.Key); sb.Append("\n");
				}
			}
			if(cache.Background != null){
				foreach(var data in cache.Background){
					sb.Append("u["); sb.Append(index++); sb.Append(", r:"); sb.Append(data.RefCount); sb.Append("]:"); sb.Append(data.Key); sb.Append("\n");
				}
			}
		}
		var text = sb.ToString();
		// The text goes out through Debug.Log, so LogCallback also receives it while DebugControl
		// is open.
		Debug.Log(text);
	}
}
}

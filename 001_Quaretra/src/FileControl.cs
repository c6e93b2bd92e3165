/*
 * Provides UTF-8 text file helpers and coroutine-based JSON save and load using Newtonsoft.Json.
 * The coroutines yield one frame between steps and stop quietly once the signal is canceled.
 * Failures in serialising, reading, writing or parsing are logged as warnings, not thrown.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Ext.Async;
using Ext.Debugging;
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra{
public static class FileControl{ // 파일 시스템 (임시)
	public static void WriteAllText(string path, string text){
		// Creates missing parent folders first, so writing to a new path does not fail.
		var path_parent = Path.GetDirectoryName(path);
		if(!Directory.Exists(path_parent)){
			Directory.CreateDirectory(path_parent);
		}

		File.WriteAllText(path, text, Encoding.UTF8);
	}
	public static string ReadAllText(string path){
		return File.ReadAllText(path, Encoding.UTF8);
	}
	public static bool Exists(string path){
		return File.Exists(path);
	}

	public static IEnumerator OnSaveTask(CancellableSignal signal, string path, object obj, Action callback){
		string jsonString = null;
		try{ jsonString = JsonConvert.SerializeObject(obj); }catch(Exception e){ DebugX.LogWarning(e); }
		yield return null; if(CancellableSignal.IsCanceled(signal)){ yield break; }

		// A null or empty JSON string skips the write, but the callback still runs. The callback
		// therefore means the task finished, not that the file was saved.
		if(!string.IsNullOrEmpty(jsonString)){
			try{ WriteAllText(path, jsonString); }catch(Exception e){ DebugX.LogWarning(e); }
		}
		yield return null; if(CancellableSignal.IsCanceled(signal)){ yield break; }

		if(callback != null){ callback(); }
	}
	public static IEnumerator OnLoadTask<T>(CancellableSignal signal, string path, Action<T> callback) where T : class{
		// A missing file reports null at once, without yielding.
		if(!Exists(path)){
			if(callback != null){ callback(null); }
			yield break;
		}

		string jsonString = null;
		try{ jsonString = ReadAllText(path); }catch(Exception e){ DebugX.LogWarning(e); }
		// A cancel after the read means the callback is never called. A read or parse failure
		// instead passes null to it.
		yield return null; if(CancellableSignal.IsCanceled(signal)){ yield break; }

		var map = (T)null;
		if(!string.IsNullOrEmpty(jsonString)){
			try{ map = JsonConvert.DeserializeObject<T>(jsonString); }catch(Exception e){ DebugX.LogWarning(e); }
		}

		if(callback != null){ callback(map); }
	}
}
}

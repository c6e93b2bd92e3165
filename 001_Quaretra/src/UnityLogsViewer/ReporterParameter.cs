/*
 * Holds the log viewer settings asset and loads it lazily from Resources, caching it in a static
 * field; its Images supply the textures that CustomGUIStyle and CustomGUIContents use.
 */
using System.IO;

using UnityEngine;

namespace UnityLogsViewer
{
	public class ReporterParameter : ScriptableObject
	{
		[SerializeField] public Images Images;
		public string BuildInfo;
		public string Symbols;
		
		private static ReporterParameter instance;
		
		public static ReporterParameter Instance {
			get {
				if (instance == null) {
					// Resources.Load takes the name without extension, so ScriptPath yields
					// "ReporterParameter"; on failure instance stays null, and each later access
					// retries and logs again.
					instance = Resources.Load (Path.GetFileNameWithoutExtension (ScriptPath)) as ReporterParameter;
					if (instance == null) {
						Debug.Log ("ReporterParameter not found.");
					}
				}
				return instance;
			}
		}
		
		public static string ScriptPath =  "Assets/UnityLogsViewer/Resources/ReporterParameter.asset";
	}
}

/*
 * Builds the log viewer's shared icon contents: each static GUIContent pairs an empty label with
 * an image from ReporterParameter.Instance.Images and a hover tooltip. Every field stays null
 * until Initialize runs, so it must be called before any of them is read. Unlike CustomGUIStyle,
 * each call rebuilds every field rather than keeping ones already created.
 */
using UnityEngine;

namespace UnityLogsViewer
{
	public static class CustomGUIContents
	{
		public static GUIContent clearContent;
		public static GUIContent collapseContent;
		public static GUIContent clearOnNewSceneContent;
		public static GUIContent latestLineContent;
		public static GUIContent showTimeContent;
		public static GUIContent showSceneContent;
		public static GUIContent showMemoryContent;
		public static GUIContent softwareContent;
		public static GUIContent dateContent;
		public static GUIContent showFpsContent;
		public static GUIContent infoContent;
		public static GUIContent customContent;
		public static GUIContent searchContent;
        public static GUIContent closeContent;

        public static GUIContent buildFromContent;
		public static GUIContent systemInfoContent;
		public static GUIContent graphicsInfoContent;
		public static GUIContent logContent;
		public static GUIContent warningContent;
		public static GUIContent errorContent;

		/// <summary>
		/// If the settings asset fails to load, Instance returns null and reading Images throws a
		/// NullReferenceException before any field is set.
		/// </summary>
		public static void Initialize() {
			Images images = ReporterParameter.Instance.Images;

			// The empty text leaves the image as the only visible content; the third argument
			// becomes the tooltip shown on hover.
			clearContent = new GUIContent(string.Empty, images.clearImage, "Clear logs");
			collapseContent = new GUIContent(string.Empty, images.collapseImage, "Collapse logs");
			clearOnNewSceneContent = new GUIContent(string.Empty, images.clearOnNewSceneImage, "Clear logs on new scene loaded");
			latestLineContent = new GUIContent(string.Empty, images.latestLineImage, "Move to latest line");
			showTimeContent = new GUIContent(string.Empty, images.showTimeImage, "Show Hide Time");
			showSceneContent = new GUIContent(string.Empty, images.showSceneImage, "Show Hide Scene");
			showMemoryContent = new GUIContent(string.Empty, images.showMemoryImage, "Show Hide Memory");
			softwareContent = new GUIContent(string.Empty, images.softwareImage, "Software");
			dateContent = new GUIContent(string.Empty, images.dateImage, "Date");
			showFpsContent = new GUIContent(string.Empty, images.showFpsImage, "Show Hide fps");
			infoContent = new GUIContent(string.Empty, images.infoImage, "Information about application");
			// customContent reuses the Android app icon image rather than an image of its own.
			customContent = new GUIContent(string.Empty, images.androidAppIconImage, "Custom information about application");
			searchContent = new GUIContent(string.Empty, images.searchImage, "Search for logs");
			closeContent = new GUIContent(string.Empty, images.closeImage, "Hide logs");

			// A second group; per their tooltips, the log, warning and error contents act as show
			// or hide toggles for each log type.
			buildFromContent = new GUIContent(string.Empty, images.buildFromImage, "Build From");
			systemInfoContent = new GUIContent(string.Empty, images.systemInfoImage, "System Info");
			graphicsInfoContent = new GUIContent(string.Empty, images.graphicsInfoImage, "Graphics Info");
			logContent = new GUIContent(string.Empty, images.logImage, "show or hide logs");
			warningContent = new GUIContent(string.Empty, images.warningImage, "show or hide warnings");
			errorContent = new GUIContent(string.Empty, images.errorImage, "show or hide errors");
		}
	}
}

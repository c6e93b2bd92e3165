namespace Quaretra
{
	public static class LABEL
	{
		/// <summary>
		/// LoadingIndicator codes of the in-game link actions (UriExecuteControl), in the series of
		/// the literal codes: requests, image load, scene changes, and the timed URL open.
		/// </summary>
		public static class ID
		{
			public const int messagelist = 6;
			public const int login = 7;
			public const int user_info = 8;
			public const int webview = 9;
			public const int full_popup = 1000;
			public const int uri_store = 2002;
			public const int selectmusic = 2003;
			public const int inventory = 2004;
			public const int uri_lobby = 2005;
			public const int uri_relogin = 2006;
			public const int achievement = 2007;
			public const int profile = 2008;
			public const int url_open = 10000;
		}
	}
}

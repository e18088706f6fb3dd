// Stand-in for the video-ad service: it shows no ads, only prints what it is asked to do.
namespace UnityEngine.Advertisements {
	public class ShowOptions { }

	public static class Advertisement {
		public static bool isSupported = true;
		public static bool isInitialized;

		public static void Initialize(string gameId, bool testMode) {
			Engine.Print("Video ads: initialize " + gameId);
			isInitialized = true;
		}

		public static bool IsReady(string placement) { return isInitialized; }

		public static void Show(string placement, ShowOptions options) {
			Engine.Print("Video ads: show " + (placement ?? "default video"));
		}
	}
}

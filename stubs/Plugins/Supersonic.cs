// Stand-in for the Supersonic (ironSource) rewarded video plugin: no video is ever
// available unless a test says so.
namespace Supersonic
{
	public static class Agent
	{
		// Host/test side: whether a rewarded video is ready to show (default false).
		public static bool rewardedVideoAvailable;

		public static bool isRewardedVideoAvailable ()
		{
			return rewardedVideoAvailable;
		}
	}
}

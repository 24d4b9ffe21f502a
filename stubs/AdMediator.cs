// Stand-in for the ad mediation service: shows no ad, only counts the interstitials asked for.
public static class AdMediator {
	public static int interstitialsShown;
	public static void showInterstitial () => interstitialsShown++;
}

// Stand-in for the loading screen asset: draws nothing, only counts the times it is shown.
public static class LoadingScreen46 {
	public static int shown;
	public static void show () => shown++;
}

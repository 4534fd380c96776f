// PLACEHOLDER until the multiplayer start is written (W-net replaces this file).
public static class Match
{
	public static int Run(string[] args) { return 1; }
}

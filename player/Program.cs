// The player's entry: boot the first scene, then run each line of standard input as a command; end of input ends.
public static class Program
{
	public static void Main()
	{
		Player.Boot();
		string line;
		while ((line = System.Console.ReadLine()) != null) Player.Execute(line, System.Console.Out);
	}
}

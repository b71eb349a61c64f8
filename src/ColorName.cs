/// <summary>
/// Colour tone names as TASK.killMons receives them (the same names as GC.attackColor).
/// </summary>
public static class ColorName
{
	public const string red = "red";
}

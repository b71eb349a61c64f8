/// <summary>
/// Elements as tile colours: tile["color"] 1 is fire, 2 water, 3 earth (0 is no colour).
/// </summary>
public enum ElementEnum
{
	fire = 1,
	water = 2,
	earth = 3
}

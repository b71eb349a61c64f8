/// <summary>
/// Battle tile kinds as stored in tile["type"]; the values are those of iTILETYPE (normal 2,
/// monster 3, trap 8), which the code also compares as literals.
/// </summary>
public enum TILETYPE
{
	NORMAL = 2,
	MONSTER = 3,
	TRAP = 8
}

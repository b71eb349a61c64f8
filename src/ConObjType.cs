/// <summary>
/// Tile types as GameTilesLayer writes and compares them: normal is a plain floor tile (type 2),
/// grass a cell with no tile (type 4, iTILETYPE.notile), where the ground shows through.
/// </summary>
public enum ConObjType
{
	normal = 2,
	grass = 4
}

/// <summary>
/// The hero's speech lines for one skin. A line is the L text "skin_type", e.g. "monk_behurt";
/// the types asked for are useskill, killboss, skill2monsters, behurt, armorbroken, meetelite.
/// </summary>
public class Words
{
	private string _skin;

	public Words(string skin)
	{
		_skin = skin;
	}

	public string getWords(string type)
	{
		return L.getText(_skin + "_" + type);
	}
}

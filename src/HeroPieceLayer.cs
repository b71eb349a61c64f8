/*
 * Fills a scrolling grid with one HeroPiece per skin of every hero in I.HERO. showLayer builds the
 * list and opens the layer. closeLayer destroys the pieces and scrolls back to the top, so
 * reopening starts from an empty grid.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class HeroPieceLayer : MonoBehaviour{
	public GameObject context;
	
	void Start() {
	}
	
	
	void Update() {
	}
	
	public void showLayer(){
		JsonData heroArray = getHeros();
		init(heroArray);
		gameObject.SetActive(true);
	}
	public void init(JsonData heroArray){
		// Content height is 160 per row of 6 plus 20: 7 heroes make 2 rows, giving 340.
		context.GetComponent<RectTransform>().sizeDelta = new Vector2(0,Mathf.Ceil(heroArray.Count/6f)*160+20);
		GameObject heropiece = (GameObject)Resources.Load("Prefabs/HeroPiece");
		for (int i = 0; i < heroArray.Count; i++) {
			GameObject hp = Instantiate(heropiece,context.transform);
			hp.GetComponent<HeroPiece>().init(heroArray[i]["info"],heroArray[i]["class"].ToString());
			// Column is i%6 and row is i/6, so i=7 sits at x 204.6 and y -245.6.
			hp.transform.localPosition = new Vector3(101+(i%6)*103.6f,-85.6f-160*Mathf.Floor(i/6) ,0);
		}
	}
	
	public void closeLayer(){
		clearContext();
		gameObject.SetActive(false);
	}
	public void toTop(){
		context.transform.localPosition = new Vector3(0,0,0);
	}
	
	public void clearContext()
	{
	    for (int i = 0; i < context.transform.childCount; i++) {
			// Destroy takes effect after the frame ends, so childCount stays fixed while this loop
			// runs.
			Destroy(context.transform.GetChild(i).gameObject);
		}
	    toTop();
	}
	
	JsonData getHeros(){
		JsonData re = JsonMapper.ToObject("[]");
		// Flattens the data into one entry per skin, each tagged with its class key.
		foreach (string c in I.HERO.Keys) {
			JsonData skinArray = I.HERO[c].getSkinArray();
			for (int i = 0; i < skinArray.Count; i++) {
				JsonData each = new JsonData();
				each["info"] = skinArray[i];
				each["class"] = c;
				re.Add(each);
			}
		}
		return re;
	}
}

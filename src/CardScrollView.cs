/*
 * Fills a scroll view's content object with one Card1 prefab per record, six to a row, and sizes
 * the content to fit; clearContext removes them and scrolls back to the top.
 */
using UnityEngine;
using LitJson;

public class CardScrollView : MonoBehaviour {

    public GameObject context;

    private bool _created = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void init(JsonData cardlist)
    {
        // 修改contentSize
        context.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Mathf.Ceil(cardlist.Count/6f) * 160 + 20);

        GameObject prefab = (GameObject)Resources.Load("Prefabs/Card1");

        for (int i = 0; i < cardlist.Count;i ++)
        {
            GameObject g = Instantiate(prefab, context.transform) as GameObject;
            g.GetComponent<Card>().init(cardlist[i]);
            // i / 6 is integer division, so card 7 lands in column 1, row 1, at x 204.6, y -245.6.
            g.transform.localPosition = new Vector3(i % 6 * 103.6f + 101, -85.6f - 160 * Mathf.Floor(i / 6), 0);
        }

        _created = true;
    }

    public bool isCreated()
    {
        return _created;
    }
    
    public void toTop()
    {
        context.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void clearContext()
    {
        for (int i = 0; i < context.transform.childCount;i ++)
        {
            Destroy(context.transform.GetChild(i).gameObject);
        }

        toTop();

        _created = false;
    }
}

using UnityEngine;

public class HintLayer : MonoBehaviour {
	// Use this for initialization
	void Start () {
        for (var i = 0; i < transform.childCount; i++)
        {
            // Every direct child must carry a HintSpr, or this call throws. The check runs once,
            // in Start.
            transform.GetChild(i).GetComponent<HintSpr>().checkYourSelf();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}

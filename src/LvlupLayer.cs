/*
 * Builds and drives a level-up tree screen from the "attrbutemap" array in the JsonData returned
 * by SM.getStatus(). Each column i of that array holds nodes with grid "x"/"y" values and "next"
 * indices into column i+1. initLayer instantiates a point per node and a line per "next" link, and
 * keeps them in _points and _lines under the same indices as the JSON. clickPoint relies on those
 * lists, so initLayer must have run first. clickPoint spends one attribute point, applies the
 * node's stat gain, locks its column, greys unchosen incoming lines, opens the linked nodes, then
 * sends "updateMapUI" and "saveGame" upwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class LvlupLayer : MonoBehaviour
{

    /// <summary>
    /// Points are parented here, and this node's parent is the container that initLayer shifts
    /// sideways and exit resets.
    /// </summary>
    public GameObject _pointnode; 
    public GameObject _linenode;

    public Text _attrPoint;
    public Text _skillDesc;

    /// <summary>
    /// _points[i][j] mirrors attrbutemap[i][j], and _lines[i][j][n] is the line from that node to
    /// the node at its n-th "next" index in column i+1.
    /// </summary>
    List<List<LvlPoint>> _points;
    List<List<List<Image>>> _lines;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Clears both nodes' children and rebuilds the whole tree from the current status, so it can
    /// be called again after changes.
    /// </summary>
    public void initLayer(){
        this.gameObject.SetActive(true);
        _pointnode.removeAllChildren();
        _linenode.removeAllChildren();
        JsonData attrbutemap = SM.getStatus()["attrbutemap"];
        GameObject pointprefab = (GameObject)Resources.Load("Prefabs/LvlupPoint");
        GameObject lineprefab = (GameObject)Resources.Load("Prefabs/LvlupLine");
        GameObject skillprefab = (GameObject)Resources.Load("Prefabs/LvlupSkillPoint");
        _points = new List<List<LvlPoint>>();
        _lines = new List<List<List<Image>>>();
        float offsetX = 0;
        bool hasSkillSelected = false;
        for(int i=0; i<attrbutemap.Count; i++){
            List<LvlPoint> currentpoints = new List<LvlPoint>();
            List<List<Image>> currentlines = new List<List<Image>>();
            for(int j=0; j<attrbutemap[i].Count; j++){
                GameObject newpoint;
                // The last column is built from the skill prefab, and other columns use the plain
                // point prefab.
                if(i == attrbutemap.Count - 1){
                    newpoint = Instantiate(skillprefab,_pointnode.transform);
                    if(attrbutemap[i][j].isTrue("isselected")){
                        hasSkillSelected = true;
                        // The selected skill point sets the text that is shown.
                        _skillDesc.text = L.getText("lvlupskill_"+attrbutemap[i][j]["value"]);
                    }
                }else{
                    newpoint = Instantiate(pointprefab,_pointnode.transform);
                }

                int x = attrbutemap[i][j]["x"].ToInt();
                int y = attrbutemap[i][j]["y"].ToInt();
                newpoint.transform.localPosition = getPosition(x,y);
                if(attrbutemap[i][j].isTrue("isselected")){
                    // offsetX keeps the local x of the last selected node met, so the view scrolls
                    // toward the player's latest choice.
                    offsetX = newpoint.transform.localPosition.x;
                }
                newpoint.GetComponent<LvlPoint>().init(i,j,attrbutemap[i][j],SM.getStatus()["attrbutepoint"].ToInt());
                currentpoints.Add(newpoint.GetComponent<LvlPoint>());
                List<Image> chilelines = new List<Image>();
                JsonData next = attrbutemap[i][j]["next"];
                for(int n=0; n<next.Count; n++){
                    // Each "next" entry is an index within column i+1, and the target's grid
                    // position is read from that node.
                    int tox = attrbutemap[i+1][next[n].ToInt()]["x"].ToInt();
                    int toy = attrbutemap[i+1][next[n].ToInt()]["y"].ToInt();
                    GameObject newline = Instantiate(lineprefab,_linenode.transform);
                    // The line sits at the midpoint and is stretched along x to the distance
                    // divided by 10. For two same-row nodes in adjacent columns, the distance is
                    // 90, which gives a scale of 9.
                    newline.transform.localPosition = (getPosition(x,y) + getPosition(tox,toy)) / 2;
                    float scaleX = Vector3.Distance(getPosition(x,y),getPosition(tox,toy));
                    newline.transform.localScale = new Vector3(scaleX /10,1,1);
                    float angle = angle_360(getPosition(x,y),getPosition(tox,toy));
                    newline.transform.localEulerAngles = new Vector3(0,0,angle);
                    // A line from an unselected node is grey. A line from a selected node to an
                    // unselected one is grey when the target can't be selected or no points
                    // remain. Otherwise it keeps the prefab's colour.
                    if(!attrbutemap[i][j].isTrue("isselected")){
                        newline.GetComponent<Image>().color = new Color32(150,150,150,255);
                    }else if(!attrbutemap[i+1][next[n].ToInt()].isTrue("isselected")){
                        if(!attrbutemap[i+1][next[n].ToInt()].isTrue("canselect") ||
                            SM.getStatus()["attrbutepoint"].ToInt() <=0){
                            newline.GetComponent<Image>().color = new Color32(150,150,150,255);
                        }
                    }
                    chilelines.Add(newline.GetComponent<Image>());
                }
                currentlines.Add(chilelines);
            }
            // The scroll offset is clamped to 0..700 and applied on every column pass, so the last
            // column's value wins. For example, a selected node at local x 750 gives a container x
            // of -700.
            if(offsetX< 0){
                offsetX = 0;
            }else if(offsetX > 700){
                offsetX = 700;
            }
            _pointnode.transform.parent.localPosition = new Vector3(-offsetX,0,0);
            _points.Add(currentpoints);
            _lines.Add(currentlines);
        }
        _skillDesc.transform.parent.gameObject.SetActive(hasSkillSelected);
        _attrPoint.text = SM.getStatus()["attrbutepoint"].ToString();
    }

    /// <summary>
    /// Columns are 90 apart starting at -330 and rows are 45 apart going down from 160, and column
    /// 14 gets an extra 45. For example, (0,0) maps to (-330,160) and (14,2) maps to (975,70).
    /// </summary>
    Vector3 getPosition(int x,int y){
        int extraX = 0;
        if(x==14){
            extraX = 45;
        }
        return new Vector3(-330+90*x+extraX,160-45*y,0);
    }

    /// <summary>
    /// Here x is the column index and y is the node index within it, not the "x"/"y" grid fields.
    /// </summary>
    public void clickPoint(string json){
        JsonData jd = JsonMapper.ToObject(json);
        int x = jd["x"].ToInt();
        int y = jd["y"].ToInt();
        SM.getStatus()["attrbutepoint"] = SM.getStatus()["attrbutepoint"].ToInt() -1;
        _attrPoint.text = SM.getStatus()["attrbutepoint"].ToString();
        JsonData attrbutemap = SM.getStatus()["attrbutemap"];
        attrbutemap[x][y]["isselected"] = true;
        // hp and mp raise both the current and max values, armor raises only maxarmor, and mov
        // raises mov. Each of these also adds to "attrMax" where present and takes one from the
        // matching "attrup" counter.
        if(attrbutemap[x][y]["type"].ToString() == "hp"){
            SM.getStatus()["hp"] = SM.getStatus()["hp"].ToInt() + attrbutemap[x][y]["value"].ToInt();
            SM.getStatus()["maxhp"] = SM.getStatus()["maxhp"].ToInt() + attrbutemap[x][y]["value"].ToInt();
            SM.getStatus()["attrMax"]["hp"] = SM.getStatus()["attrMax"]["hp"].ToInt() + attrbutemap[x][y]["value"].ToInt();
            SM.getStatus()["attrup"]["hp"] = SM.getStatus()["attrup"]["hp"].ToInt() - 1;
        }else if(attrbutemap[x][y]["type"].ToString() == "mp"){
            SM.getStatus()["mp"] = SM.getStatus()["mp"].ToInt() + attrbutemap[x][y]["value"].ToInt();
            SM.getStatus()["maxmp"] = SM.getStatus()["maxmp"].ToInt() + attrbutemap[x][y]["value"].ToInt();
            SM.getStatus()["attrMax"]["mp"] = SM.getStatus()["attrMax"]["mp"].ToInt() + attrbutemap[x][y]["value"].ToInt();
            SM.getStatus()["attrup"]["mp"] = SM.getStatus()["attrup"]["mp"].ToInt() - 1;
        }else if(attrbutemap[x][y]["type"].ToString() == "armor"){
            SM.getStatus()["maxarmor"] = SM.getStatus()["maxarmor"].ToInt() + attrbutemap[x][y]["value"].ToInt();
            SM.getStatus()["attrMax"]["armor"] = SM.getStatus()["attrMax"]["armor"].ToInt() + attrbutemap[x][y]["value"].ToInt();
            SM.getStatus()["attrup"]["armor"] = SM.getStatus()["attrup"]["armor"].ToInt() -1;
        }else if(attrbutemap[x][y]["type"].ToString() == "mov"){
            SM.getStatus()["mov"] = SM.getStatus()["mov"].ToInt() + attrbutemap[x][y]["value"].ToInt();
            SM.getStatus()["attrup"]["mov"] = SM.getStatus()["attrup"]["mov"].ToInt() - 1;
        }else if(attrbutemap[x][y]["type"].ToString() == "skill"){
            // A skill node stores its "value" as the chosen skill string and sets lvlskillnum to
            // 1.
            SM.getStatus()["lvlskillnum"] = 1;
            SM.getStatus()["lvlskill"] = attrbutemap[x][y]["value"].ToString();
        }

        // Every node in the clicked column, the clicked one included, loses canselect and is
        // re-initialised with the new point count.
        for(int i=0; i<attrbutemap[x].Count;i++){
            attrbutemap[x][i]["canselect"] = false;
            _points[x][i].init(x,i,attrbutemap[x][i],SM.getStatus()["attrbutepoint"].ToInt());
        }
        // Lines from the previous column that don't lead to node y are greyed, leaving only the
        // chosen path lit.
        if(x>0){
            for(int i=0; i < attrbutemap[x-1].Count;i++){
                for(int j=0; j<attrbutemap[x-1][i]["next"].Count;j++){
                    if(y != attrbutemap[x-1][i]["next"][j].ToInt()){
                        _lines[x-1][i][j].GetComponent<Image>().color = new Color32(150,150,150,255);
                    }
                }
            }
        }
        // Column 14 is treated as the last one, where there are no links to open and the skill
        // text is shown instead.
        if(x<14){
            for(int j=0; j<attrbutemap[x][y]["next"].Count;j++){
                attrbutemap[x+1][attrbutemap[x][y]["next"][j].ToInt()]["canselect"] = true;
                _points[x+1][attrbutemap[x][y]["next"][j].ToInt()].init(x+1,attrbutemap[x][y]["next"][j].ToInt(),attrbutemap[x+1][attrbutemap[x][y]["next"][j].ToInt()],SM.getStatus()["attrbutepoint"].ToInt());
                // Outgoing lines turn white only while points remain. With zero points they keep
                // their earlier colour.
                if(SM.getStatus()["attrbutepoint"].ToInt() > 0)
                    _lines[x][y][j].GetComponent<Image>().color = Color.white;
            }
        }else{
            _skillDesc.text = L.getText("lvlupskill_"+attrbutemap[x][y]["value"]);
            _skillDesc.transform.parent.gameObject.SetActive(true);
        }
        // Both messages are sent by name to this object and its ancestors, with the UI refresh
        // sent before the save.
        this.gameObject.SendMessageUpwards("updateMapUI");
        this.gameObject.SendMessageUpwards("saveGame");
        return;
    }

    /// <summary>
    /// Returns the angle in degrees of the vector from_ - to_, which lies in -180..180. The value
    /// 180/(π/a) equals a·180/π, and the sign follows y. For example, from (0,0) to (90,0) the
    /// vector is (-90,0), acos(-1)=π, and the result is 180.
    /// </summary>
    float angle_360(Vector3 from_, Vector3 to_){
         // 计算出向量
        Vector3 v2 = from_ - to_;
     
        float angle1 = v2.x;
        float angle2 = v2.y;
        float angle3 = Mathf.Sqrt(Mathf.Pow(angle1, 2) + Mathf.Pow(angle2, 2));
        float angle4 = Mathf.Acos(angle1 / angle3);
 
        float angle5 = 180 / (Mathf.PI / angle4);
        if (angle2 < 0)
         {
            angle5 = -angle5;
        }
        else if (angle2 == 0 && angle1 < 0)
        {
            angle5 = 180;
        }
        return (angle5);
}
 
    /// <summary>
    /// Hides the layer and returns the scrolled container to the origin, undoing initLayer's
    /// offset.
    /// </summary>
    public void exit(){
        this.gameObject.SetActive(false);
        _pointnode.transform.parent.localPosition = new Vector3(0,0,0);
    }
}

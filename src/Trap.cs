using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// On-screen piece for one trap or obstacle. Its picture is trapPng[form] of the trap's status, so
/// it changes as the form cycles. A tomb also carries a Tomb, which shows its countdown.
/// </summary>
public class Trap : MonoBehaviour {
    public SpriteRenderer _png;

    bool _isTomb;

    // Stays empty on an object that carries a Trap without setInfo, such as the gunner's bomb.
    List<Color32> _pieces = new List<Color32>();

    public void setInfo(JsonData info) {
        _isTomb = info["name"].ToString() == "tomb";
        // The debris colours are fixed when the trap is made; a stone's depend on its stoneType.
        _pieces = I.TRAP[info["name"].ToString()].getPieces(info);
        setPng(info);
        if (_isTomb) {
            GetComponent<Tomb>().setInfo(info);
        }
    }

    public void updateTrap(JsonData info) {
        setPng(info);
        if (_isTomb) {
            GetComponent<Tomb>().updateTrap(info);
        }
    }

    void setPng(JsonData info) {
        Sprite sp = Resources.Load("Image/object/" + info["trapPng"][info["form"].ToInt()], typeof(Sprite)) as Sprite;
        _png.sprite = sp;
    }

    public void setLocalZOrder(int z) {
        _png.sortingOrder = z;
        // The tomb's countdown draws one order above the tomb.
        if (_isTomb) {
            GetComponent<Tomb>().setLocalZOrder(z, 1);
        }
    }

    public List<Color32> getPieces() {
        return _pieces;
    }
}

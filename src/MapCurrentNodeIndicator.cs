using UnityEngine;
using UnityEngine.UI;

// Marks the node the ship stands on and names its kind.
public class MapCurrentNodeIndicator : MonoBehaviour {

    public void Show(MapNode node, Vector3 dir) {
        gameObject.SetActive(true);
        transform.position = node.transform.position;
        transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        GetComponent<Text>().text = GM.L._("Map.Node." + node.type);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}

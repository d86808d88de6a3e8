using UnityEngine;
using UnityEngine.UI;

// Points at the object a tutorial line is about; its Text names the target.
public class TutorialArrow : MonoBehaviour {

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Focus(string objectName, Vector3 direction) {
        GameObject target = GameObject.Find(objectName);
        if (target == null) {
            Hide();
            return;
        }
        gameObject.SetActive(true);
        transform.position = target.transform.position - direction;
        transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        GetComponent<Text>().text = (direction.y < 0 ? "v " : "^ ") + objectName;
    }
}

using UnityEngine;

// The map camera: keeps the follow target centred; ZoomFactor scales the view.
public class MapCameraFollow : MonoBehaviour {

    public Transform followTarget;

    public float ZoomFactor {
        get { return transform.localScale.x; }
        set { transform.localScale = Vector3.one * value; }
    }

    public void Update() {
        if (followTarget != null) {
            Vector3 p = followTarget.position;
            p.z = transform.position.z;
            transform.position = p;
        }
    }
}

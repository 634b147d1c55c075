/*
 * Each frame snaps this object to Target plus Offset, putting it at z zero.
 */
using UnityEngine;

public class Follow : MonoBehaviour {
    public Transform Target;

    public Vector2 Offset;

	void Update () {
        transform.position = new Vector2(Target.position.x + Offset.x, Target.position.y + Offset.y);
	}
}

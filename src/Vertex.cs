/*
 * An empty marker that PlayerController spawns at each clicked point.
 */
using UnityEngine;

public class Vertex : MonoBehaviour {

    
	void Start () {
		
	}

    void Update () {
		
	}
}

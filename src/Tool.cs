using UnityEngine;

/// <summary>
/// Gets its body on start but has no collision behaviour.
/// </summary>
public class Tool : MonoBehaviour {

    private Rigidbody2D rbody;

	// Use this for initialization
	void Start () {
        rbody = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnCollisionEnter2D(Collision2D collision)
    {
    }
}

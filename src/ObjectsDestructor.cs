/*
 * Removes the whole game object it sits on when DestroyMe is called.
 */
using UnityEngine;

public class ObjectsDestructor : MonoBehaviour {
    public void DestroyMe()
    {
        Destroy(gameObject);
    }
}

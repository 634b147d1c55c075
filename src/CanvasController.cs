/*
 * Declares an Animator field; its Start and FadeOut methods are empty.
 */
using UnityEngine;

public class CanvasController : MonoBehaviour
{
    private Animator anim;
    void Start()
    {
        
    }

    void FadeOut()
    {

    }
}

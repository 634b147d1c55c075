/*
 * Feeds the player once on touch: the first trigger from a Player-tagged collider passes this
 * food's values to PlayerController.Feed and fires the Destroy animation trigger.
 */
using UnityEngine;

public class Food : MonoBehaviour {

    public float Calories;
    public float StomachFill;
    public float Caffiene;

    private bool isConsumed;
    private Animator anim;

	void Start () {
        anim = GetComponent<Animator>();
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player" && !isConsumed)
        {
            isConsumed = true;
            PlayerController.instance.Feed(Calories, StomachFill, Caffiene);
            anim.SetTrigger("Destroy");
        }
    }

}

/*
 * Once the game has run unpaused for StartAfter seconds, lowers the text's alpha by alphaSpeed
 * every frame and destroys the object when alpha reaches zero; with alphaSpeed 0.02, full alpha
 * fades in 50 frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFader : MonoBehaviour {

    Text text;
    public float alphaSpeed;
    public float StartAfter;

	void Start () {
        text = GetComponent<Text>();
	}
	

	void Update () {

        if(GameMgr.instance.GamePaused)
            return;

        StartAfter -= Time.deltaTime;
        if(StartAfter <= 0)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a - alphaSpeed);
        }
        if(text.color.a <= 0)
        {
            Destroy(gameObject);
        }
	}
}

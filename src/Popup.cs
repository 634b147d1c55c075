/*
 * Plays the Show and Hide animator triggers: Show pauses the game at once, while Hide resumes it
 * 0.5 seconds after the hide trigger fires.
 */
using UnityEngine;

public class Popup : MonoBehaviour {

    private Animator anim;
    public bool ShowAtBeginning;
    
	void Start () {
        anim = GetComponent<Animator>();
        if(ShowAtBeginning)
        {
            Show();
        }
	}
	
	void Update () {
		
	}

    public void Hide() {
        Invoke("ResumeInvoker", 0.5f);
        anim.SetTrigger("Hide");
    }

    void ResumeInvoker()
    {
        GameMgr.instance.Resume();
    }


    public void Show()
    {
        GameMgr.instance.Pause();
        anim.SetTrigger("Show");
    }
}

/*
 * Blinks one sprite renderer, UI image or UI text between its starting colour and FlickeringColor,
 * with the target chosen by Type. Start records the starting colour. While the flicker is active
 * and the game is unpaused, Update counts Interval down in seconds and then swaps the colour.
 * Other components drive it through Activate, ActivateWithAttributes and Deactivate.
 */
using UnityEngine;
using UnityEngine.UI;

public class Flickering : MonoBehaviour {
    public float Interval;
    public Color FlickeringColor;
    /// <summary>
    /// The colour the target had in Start; Deactivate restores it.
    /// </summary>
    private Color defaultColor;
    private float timer;
    private bool isActive;
    public bool StartAutomatically;
    public FlickeringType Type;

    private Image Image;
    private Text Text;
    private SpriteRenderer sRenderer;

    public enum FlickeringType
    {
        UI_Image,
        UI_Text,
        SpriteRenderer,
    }


	void Start () {
        sRenderer = GetComponent<SpriteRenderer>();
        Image = GetComponent<Image>();
        Text = GetComponent<Text>();
        
        // Only the component matching Type is read, here and in Update and Deactivate.
        if(Type == FlickeringType.SpriteRenderer)
        {
            defaultColor = sRenderer.color;
        }else if (Type == FlickeringType.UI_Image)
        {
            defaultColor = Image.color;
        }else if (Type == FlickeringType.UI_Text)
        {
            defaultColor = Text.color;
        }

        if (StartAutomatically)
        {
            Activate();
        }
	}

    private void Update()
    {
        // GameMgr.instance must exist by the first active frame; while the game is paused the
        // timer stops and the colour holds.
        if (!isActive || GameMgr.instance.GamePaused) return;

        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            // With Interval 0.2 the colour swaps every 0.2 seconds, so one full blink cycle takes
            // 0.4 seconds.
            timer = Interval;

            if(Type == FlickeringType.UI_Image)
            {
                // Any colour other than defaultColor, including one set from outside, is replaced
                // by defaultColor on the next swap.
                if(Image.color == defaultColor)
                {
                    Image.color = FlickeringColor;
                }
                else
                {
                    Image.color = defaultColor;
                }
            }else if(Type == FlickeringType.SpriteRenderer)
            {
                if(sRenderer.color == defaultColor)
                {
                    sRenderer.color = FlickeringColor;
                }
                else
                {
                    sRenderer.color = defaultColor;
                }
            }else if(Type == FlickeringType.UI_Text)
            {
                if (Text.color == defaultColor)
                {
                    Text.color = FlickeringColor;
                }
                else
                {
                    Text.color = defaultColor;
                }
            }
        }
    }

    public void Activate()
    {
        isActive = true;
    }

    /// <summary>
    /// Neither the timer nor the current colour is reset, so a new interval takes effect only after
    /// the running countdown ends.
    /// </summary>
    public void ActivateWithAttributes(Color color, float Interval)
    {
        isActive = true;
        FlickeringColor = color;
        this.Interval = Interval;
    }

    public void Deactivate()
    {
        isActive = false;
        if(Type == FlickeringType.SpriteRenderer)
        {
            sRenderer.color = defaultColor;
        }
        if(Type == FlickeringType.UI_Image)
        {
            Image.color = defaultColor;
        }
        if (Type == FlickeringType.UI_Text)
        {
            Text.color = defaultColor;
        }
    }
	
}

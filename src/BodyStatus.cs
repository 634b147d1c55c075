/*
 * Shows the player's body state as an icon, a two-line message and two flickers, and records it in
 * Status. Each frame PlayerController's calorie bar calls one of Obesity, Normal or Starve, and
 * its bed collision reads Status to decide a win.
 */
using UnityEngine;
using UnityEngine.UI;

public class BodyStatus : MonoBehaviour
{

    public Sprite ObeseIcon, NormalIcon, StravingIcon;
    public Flickering StatusFlicker;
    public Color ObeseColor, NormalColor, StarvingColor;
    public Text StatusText;
    public Flickering TextFlicker;
    private Image statusIcon;
    /// <summary>
    /// Set in Start by the first BodyStatus to run; later ones leave it unchanged.
    /// </summary>
    public static BodyStatus instance;

    public StatusType Status { get; private set; }

    public enum StatusType
    {
        Obese,
        Normal,
        Starving
    }

    void Start()
    {
        statusIcon = GetComponent<Image>();
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Obesity()
    {
        statusIcon.sprite = ObeseIcon;
        StatusText.text = "You're Good..\nGo To Bed!";
        // The flicker interval shrinks as calories fall: 1.1 here, 0.7 for Normal and 0.2 for
        // Starving, so lower calories blink faster.
        TextFlicker.ActivateWithAttributes(ObeseColor, 1.1f);
        StatusFlicker.ActivateWithAttributes(ObeseColor, 1.1f);
        Status = StatusType.Obese;
    }

    public void Normal()
    {
        statusIcon.sprite = NormalIcon;
        StatusText.text = "Losing Weight!\nHURRY UP!!";
        TextFlicker.ActivateWithAttributes(NormalColor, 0.7f);
        StatusFlicker.ActivateWithAttributes(NormalColor, 0.7f);
        Status = StatusType.Normal;
    }

    public void Starve()
    {
        statusIcon.sprite = StravingIcon;
        StatusText.text = "YOU ARE\nSTARVING!!!!!";
        TextFlicker.ActivateWithAttributes(StarvingColor, 0.2f);
        StatusFlicker.ActivateWithAttributes(StarvingColor, 0.2f);
        Status = StatusType.Starving;
    }

}

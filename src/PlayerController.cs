/*
 * Drives the player. A mouse click drops a Vertex marker, and the rigidbody walks toward it,
 * facing it, until it is within 0.2 units or hits something. Each unpaused frame, calories and
 * caffeine drain by fixed amounts, walking burns extra calories, and Feed adds to both. The
 * calorie fraction colours the bar and sets BodyStatus, which the bed collision reads to decide a
 * win; starving or overeating calls Lose, which shows the game-over popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {
    private Rigidbody2D rbody;
    public Animator canvasAnim;
    public RectTransform CaloriesBar, InsomniaBar;
    public Flickering InsomniaFlicker;
    public Text GameOverText;
    public Popup GameOverPopup;
    /// <summary>
    /// The current click target; at most one exists, since a new click or StopMoving destroys the
    /// old one.
    /// </summary>
    private Vertex pathPoint;
    public float DefaultSpeed;
    public Vertex vertex;
    /// <summary>
    /// When true, Update skips clamping, losing and bar updates after the drain.
    /// </summary>
    public bool FinalPlayer;
    private float speed;
    private List<Vertex> PathPoints = new List<Vertex>();
    public float MaxCaffiene;
    public float InitialCalories;
    public float MaxCalories;
    private float calories;
    private float caffieneLevel;
    private float caffieneLossPerFrame = 0.1f;
    private float calorieLossPerFrame = 0.05f;
    private float stomachLossPerFrame = 0.0001f;
    private float stomach;
    public float MaxStomach;
    

    private bool isMoving, isCollided;
    private Vector2 mousePosition;

    public static PlayerController instance;
    

	void Awake () {

        if (instance == null)
        {
            instance = this;
        }
        calories = InitialCalories;

        // Overrides the field default; with MaxCalories 1000, the idle drain is 0.2 per frame,
        // which empties a full bar in 5000 frames.
        calorieLossPerFrame = MaxCalories / 5000f;
        rbody = GetComponent<Rigidbody2D>();


    }
	void Update () {

        // The body keeps its velocity, so it is stopped here or a pause mid-walk would let it drift.
        if(GameMgr.instance.GamePaused)
        {
            rbody.velocity = Vector2.zero;
            return;
        }

		if(Input.GetMouseButtonUp(0))
        {
            // ScreenToWorldPoint keeps the camera's z, but storing the result in a Vector2 drops
            // it, so the marker spawns at z zero.
            mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if(pathPoint != null)
            {
                Destroy(pathPoint.gameObject);
            }
            pathPoint = Instantiate(vertex, mousePosition, Quaternion.identity);
            StartMoving();

            
        }

        if(isMoving)
        {
            // Vector3 equality is approximate; this branch also keeps LookAt from being called
            // with a zero offset.
            if(transform.position == pathPoint.transform.position)
            {
                CheckMovement();
            }
            else
            {
                LookAt(pathPoint.transform.position);
            }

            if (Vector3.Distance(transform.position, pathPoint.transform.position) > 0.2f)
            {

                var difference = (Vector2)(pathPoint.transform.position - transform.position);
                difference.Normalize();

                rbody.velocity = difference * speed;

                // Walking burns an extra calorieLossPerFrame times speed times 4: with a loss of
                // 0.2 and a speed of 5, that is 4 more calories per frame.
                calories -= calorieLossPerFrame * speed * 4;
            }
            else
            {
                StopMoving();
            }


        }

        if (stomach > 0)
        {
            stomach -= stomachLossPerFrame;
        }


        calories -= calorieLossPerFrame;
        caffieneLevel -= caffieneLossPerFrame;

        if (FinalPlayer)
            return;

        // After the drain, calories and caffeine are clamped between 0 and their maxima, so any
        // overfill from Feed is trimmed on the next frame.
        if(calories >= MaxCalories)
        {
            calories = MaxCalories;
        }
        else if(calories <= 0)
        {
            calories = 0;
            // Lose pauses the game through the popup, so from the next frame on Update returns
            // early.
            Lose("You Starved To Death!");
        }

        if(caffieneLevel >= MaxCaffiene)
        {
            caffieneLevel = MaxCaffiene;
        }else if(caffieneLevel <= 0)
        {
            caffieneLevel = 0;
            InsomniaFlicker.Deactivate(); 
        }


        UpdateInsomniaBar();
        UpdateCaloriesBar();
    }

    void UpdateInsomniaBar()
    {
        InsomniaBar.transform.parent.gameObject.SetActive(caffieneLevel > 0);
        InsomniaBar.localScale = new Vector3(caffieneLevel/ MaxCaffiene, 1);
    }

    void UpdateCaloriesBar()
    {
        CaloriesBar.localScale = new Vector3(calories / MaxCalories, 1);
        Image CaloriesImage = CaloriesBar.GetComponent<Image>();
        var scale = CaloriesBar.localScale;
        // The calorie fraction sets the band: with MaxCalories 1000, 700 calories gives 0.7 and
        // Obese, 500 gives Normal and 200 gives Starve.
        if (scale.x >= 0.666f)
        {
            CaloriesImage.color = new Color(0,0.43f,0.156f);
            BodyStatus.instance.Obesity();
        }
        else if(scale.x >= 0.333f)
        {
            CaloriesImage.color = new Color(1,0.474f,0);
            BodyStatus.instance.Normal();
        }
        else
        {
            CaloriesImage.color = Color.red;
            BodyStatus.instance.Starve();
        }
    }

	public void StartMoving()
    {
        if (isMoving)
            return;

        speed = DefaultSpeed;
        isMoving = true;
    }

    public void StopMoving()
    {
        speed = 0;
        rbody.velocity = Vector2.zero;
        isMoving = false;
        if(pathPoint != null)
            Destroy(pathPoint.gameObject);
    }

    public void Win()
    {
        canvasAnim.SetTrigger("Fade");
        Invoke("NextLevel", 0.8f);
    }

    public void Lose( string text = "Game Over!"  )
    {
        GameOverText.text = text;
        GameOverPopup.Show();
    }

    void NextLevel()
    {
        GameMgr.instance.NextLevel();
    }

    public void CheckMovement()
    {
        StopMoving();
    }

    public void Feed(float Calories, float StomachFill, float Caffiene)
    {
        calories += Calories;
        caffieneLevel += Caffiene;

        // This check runs before the next frame's clamp: with MaxCalories 1000, eating up to 1060
        // loses the game, while 1040 is trimmed back to 1000.
        if(calories > MaxCalories + 50)
        {
            Lose("You Ate Too Much\nAnd Suffocated ..");
        }

        if(caffieneLevel > 0)
        {
            InsomniaFlicker.Activate();
        }

        stomach += StomachFill;

        if(stomach > MaxStomach)
        {
            stomach = MaxStomach;
        }
    }

    void LookAt(Vector2 p2)
    {
        float Angle = 0;
        
        Vector2 Point1 = transform.position;
        float dy = p2.y - Point1.y;
        float dx = p2.x - Point1.x;
        // Atan only covers minus to plus a quarter turn, so targets to the left get half a turn
        // added: dx -1 and dy 1 give -PI/4 + PI, which is 135 degrees.
        float Angle2 = Mathf.Atan(dy / dx);
        if(dx < 0)
        {
            Angle2 += Mathf.PI;
        }

        Quaternion Target = Quaternion.Euler(0, 0, 180 / Mathf.PI * Angle2);
        transform.rotation = Target;
        transform.Rotate(0, 0, -Angle);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Any collision ends the walk and removes the marker before the tags are checked.
        StopMoving();

        if(collision.gameObject.tag == "Ball")
        {
            calories -= 50;
        }

        if(collision.gameObject.tag == "Bed")
        {
            // Status is the value set by the latest bar update; any caffeine above zero blocks the
            // win regardless of Status.
            if(caffieneLevel > 0)
            {
                Debug.Log("You Can't Sleep Now!");
            }else if(BodyStatus.instance.Status == BodyStatus.StatusType.Obese || BodyStatus.instance.Status == BodyStatus.StatusType.Normal)
            {
                Win();
            }
            else
            {
                Debug.Log("You should eat more");
            }
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "GravityFood")
        {
            // Each GravityFood trigger grows the player by 0.1 on x and on y.
            transform.localScale = new Vector2(transform.localScale.x + 0.1f, transform.localScale.y + 0.1f);
        }
    }
}

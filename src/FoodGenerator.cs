/*
 * Every genTime seconds, spawns a random prefab from foodList at the generator's height and at a
 * random x between MinX and MaxX.
 */
using UnityEngine;

public class FoodGenerator : MonoBehaviour {

    public GameObject[] foodList;
    public float genTime;
    private float timer;
    public float MaxX, MinX;
	void Start () {
        timer = genTime;
	}
	
    void Update()
    {
        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            Generate();
        }
    }

    void Generate()
    {
        timer = genTime;
        // Integer Random.Range excludes its upper bound, so the index stays in range.
        Instantiate(foodList[Random.Range(0, foodList.Length)], new Vector2(Random.Range(MinX,MaxX), transform.position.y), Quaternion.identity);
    }
}

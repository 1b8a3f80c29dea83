/*
 * Moves timer back and forth between 0 and 1 at speed units per second and colours the Image with
 * the gradient at that point. At the default 0.2, each sweep across the gradient takes 5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradientImageMy : MonoBehaviour {

    public Gradient grad;
    public float timer;
    private Image myImg;
    public float speed = 0.2f;
    private bool positive;

    void Awake()
    {
        myImg = GetComponent<Image>();
    }

    // Use this for initialization
    void Start () {
		
	}

    private void FixedUpdate()
    {
        // While positive is set, timer is falling toward 0. The first sweep rises from whatever
        // value timer was given in the Inspector.
        if (positive)
        {
            timer -= Time.deltaTime * speed;

            if (timer <= 0f)
            {
                timer = 0f;
                positive = false;
            }
        }
        else
        {
            timer += Time.deltaTime * speed;

            if (timer >= 1f)
            {
                timer = 1f;
                positive = true;
            }
        }

        myImg.color = grad.Evaluate(timer);
    }
}

/*
 * Makes a UI Text pulse by repeatedly fading its alpha up by 0.2 above its starting value, clamped
 * to 1, and back down again.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaLerpText : MonoBehaviour
{
	Color color;
	Color tempColor;
	private Text text;
	private float upperLimit;
	private float lowerLimit;
	private float elapsedTime;
	private bool up = true;
	

    // Start is called before the first frame update
    void Start()
	{
		text = GetComponent<Text>();
		color = text.color;
		lowerLimit = color.a;
		upperLimit = color.a + 0.2f;
		upperLimit = Mathf.Clamp(upperLimit, 0f, 1f);
	}

    // Update is called once per frame
    void Update()
    {
		if (up)
			{
				elapsedTime += Time.deltaTime;
				// Lerps from the current colour with t equal to the elapsed time, and Lerp clamps
				// t to 1. The target is therefore reached exactly within about one second, which
				// the equality test below relies on.
				tempColor = Color.Lerp(color, new Color(color.r, color.g, color.b, upperLimit), elapsedTime);
				color = tempColor;
				text.color = color;
				
				// For a start alpha of 0.5, the text swings between 0.5 and 0.7.
				if (color.a == upperLimit)
					{
						up = false;
						elapsedTime = 0.0f;
					}
			}
		else
			{
				elapsedTime += Time.deltaTime;
				tempColor = Color.Lerp(color, new Color(color.r, color.g, color.b, lowerLimit), elapsedTime);
				color = tempColor;
				text.color = color;
				if (color.a == lowerLimit)
					{
						up = true;
						elapsedTime = 0.0f;
					}
			}
    }
}

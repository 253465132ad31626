/*
 * Each frame, scales the ship's vertical speed by the freeway modifier and a constant, rounds it,
 * and shows it zero-padded to eight digits on the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class KilometersPerHour : MonoBehaviour {

    private const float modifier = 282.32f;
    private const int digits = 8;

    private UILabel label;
    private string speed;
    private string trueSpeed = string.Empty;

    // Use this for initialization
    void Start () {

        label = GetComponent<UILabel>();

    }
	
	// Update is called once per frame
	void Update () {

        speed = Mathf.RoundToInt(GameManager.StarShip.VertSpeed * (1 + GameManager.StarShip.CurrentFreewayModifier) * modifier).ToString();

        if (speed.Length < digits)
        {
            // A speed of 1234 gets four zeros, giving 00001234; longer values are not cut.
            for (int i = 0; i < digits - speed.Length; i++)
            {
                trueSpeed += "0";
            }
        }
        trueSpeed += speed;

        label.text = trueSpeed;
        // Cleared so the next frame pads from empty.
        trueSpeed = string.Empty;

    }
}

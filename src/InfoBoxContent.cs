/*
 * One info message with its timing and overwrite settings, a value shown as money or as
 * minutes:seconds, and one decorative widget picked at random. AssignValues sets both the value
 * and the time mode, then redraws the label. The Value setter redraws using the mode already
 * stored, so AssignValues must run first to pick that mode.
 */
using UnityEngine;

public class InfoBoxContent : MonoBehaviour {

	public float normalTime = 3f;
	public float fastTime = 1f;
	public string label;
	public bool refreshable;
	public bool overwriteImmediateOnSame;
	public bool overwriteable = true;
	public bool overwriteImmediate;
	public float overwriteTime = 0.5f;
	public string[] overwriteImmediateLabels;
	public bool isAmbient;
	public bool gainMoneyOnReport;
	public bool doNotQueue;
	public string sfx = string.Empty;

	public UILabel valueLabel;
	public UIWidget[] randomWidgets;
	private int intValue;
	private bool isTime;

	// Use this for initialization
	void Start () {

		if(randomWidgets != null)
		{
			// Turns on exactly one randomly chosen widget and turns the rest off. With an empty
			// array, Random.Range(0, 0) returns 0 and the loop never runs.
			int active = Random.Range(0, randomWidgets.Length);
			for(int i = 0; i < randomWidgets.Length; i++)
			{
				if(i == active)
				{
					randomWidgets[i].gameObject.SetActive(true);
				}
				else if(randomWidgets[i].gameObject.activeSelf)
				{
					randomWidgets[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void AssignValues(int thisValue, bool isThisTime)
	{
		intValue = thisValue;
		
		isTime = isThisTime;
		
		
		
		if(isTime)
		{
			// Seconds are not zero-padded: 125 shows as "2:5".
			int minutes = Mathf.FloorToInt(intValue / 60f);
			int seconds = intValue % 60;
			if(valueLabel != null)
			{
				valueLabel.text = string.Empty + minutes.ToString() + ":" + seconds.ToString();
			}
		}
		else
		{
			string formattedString = string.Empty;
			// Zero counts as positive: 0 shows "+$0" and -7 shows "-$7".
			if(intValue >= 0)
			{
				formattedString = "+";
			}
			else
			{
				formattedString = "-";
			}
			
			if(valueLabel != null)
			{
				valueLabel.text = formattedString + "$" + Mathf.Abs(intValue).ToString();
			}
		}
	}
	
	
	/// <summary>
	/// IntValue and Value read the same field; only Value can be set, and setting it redraws the
	/// label.
	/// </summary>
	public int IntValue
	{
		get{return intValue;}
	}
	
	public bool IsTime
	{
		get{ return isTime;}
	}
	
	public int Value
	{
		get { return intValue; }
		set 
		{ 
			intValue = value;
			if(isTime)
			{
				int minutes = Mathf.FloorToInt(intValue / 60f);
				int seconds = intValue % 60;
				if(valueLabel != null)
				{
					valueLabel.text = string.Empty + minutes.ToString() + ":" + seconds.ToString();
				}
			}
			else
			{
				string formattedString = string.Empty;
				if(intValue >= 0)
				{
					formattedString = "+";
				}
				else
				{
					formattedString = "-";
				}
				
				if(valueLabel != null)
				{
					valueLabel.text = formattedString + "$" + Mathf.Abs(intValue).ToString();
				}
			}
		}
	}
}

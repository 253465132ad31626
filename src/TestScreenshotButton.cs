/*
 * On click, asks the menu's screenshot component to take a screenshot, passing true for the
 * twitter type and false for facebook.
 */
using UnityEngine;

public class TestScreenshotButton : Button 
{
	public enum TYPE
	{
		facebook,
		twitter
	}

	public TYPE type;

	private TakeScreenshot _screenshotClassRef;
	
	public override void Start () 
	{
		base.Start ();
		_screenshotClassRef = MenuManager.Instance.takeScreenshotRef;
	}
	
	public override void OnClick () 
	{
		bool tweet = false;

		if(type == TYPE.twitter)
		{
			tweet = true;
		}

		_screenshotClassRef.Screenshot(tweet);
	}
}

/*
 * Captures the screen region framed by three corner widgets, saves it as a numbered PNG and builds
 * a share message. Screenshot measures the region and sets a flag. The camera's next OnPostRender
 * then starts a coroutine that waits for the end of the frame, reads the pixels, saves them and
 * clears the flag, so this component must sit on a rendering camera. The file counter is kept in
 * player prefs across sessions.
 */
using UnityEngine;
using System.Collections;


public class TakeScreenshot : MonoBehaviour 
{
	public UIWidget upperLeft;
	public UIWidget upperRight;
	public UIWidget lowerLeft;

	public GameObject shareView;
	public GameObject adView;

	private int currentNum;

	private bool _capture;

	bool _isTwitter;

	Rect _widgetRect;

	public string[] messages = 
	{
		"Behold, %m, the greatest pizza creation in the universe. #PITS",
		"New from %p: our featured pizza, %n #PITS",
		"%n: it’s what’s for dinner. #PITS",
		"This pizza tastes better when it’s flung at your house at 1/4 the speed of light. #PITS",
		"This is, without exaggeration, the greatest pizza in the history of the cosmos. #PITS",
		"My pizza will blow you away. No, seriously, it may explode. #PITS",
		"This pizza... no words to describe it... they should have sent a poet... #PITS",
		"He who controls the sauce, controls the universe. #PITS"
	};

	private void Start()
	{
		// Without a saved key the counter starts at 0.
		if (PlayerPrefs.HasKey("ScreenshotNum")) { currentNum = PlayerPrefs.GetInt("ScreenshotNum"); }
	}

    public void ImageAssetSaved()
    {
        shareView.SetActive(true);
        adView.SetActive(false);
        AppLauncher.AndroidAppLauncher.LaunchGallery();
    }

	public void Screenshot(bool isTwitter)
	{
		_isTwitter = isTwitter;

		Vector3 upperLeftPos = GameManager.UICamera.WorldToScreenPoint(upperLeft.transform.position); 
		Vector3 upperRightPos = GameManager.UICamera.WorldToScreenPoint(upperRight.transform.position);
		Vector3 lowerLeftPos = GameManager.UICamera.WorldToScreenPoint(lowerLeft.transform.position);

		//create a new Rect so we can cut out from the screen. Because of the Rect format, Y starts at the bottom
		float width = upperRightPos.x - upperLeftPos.x;
		float height = upperLeftPos.y - lowerLeftPos.y;

		// Screen points count y from the bottom, so Screen.height minus the upper-left y gives its
		// distance from the top.
		_widgetRect = new Rect(upperLeftPos.x, Screen.height - upperLeftPos.y, width, height);

		shareView.SetActive(false);
		adView.SetActive(true);
		_capture = true;
	}

	private void OnPostRender()
	{
		if (_capture) { StartCoroutine(EndOfFrame()); }
	}

	private IEnumerator EndOfFrame()
	{
		// Waits until the frame is fully rendered before reading its pixels.
		yield return new WaitForEndOfFrame();

		Texture2D screenshot = new Texture2D(Mathf.FloorToInt(_widgetRect.width), Mathf.FloorToInt(_widgetRect.height), TextureFormat.RGB24, false);

		screenshot.ReadPixels(new Rect(_widgetRect.x, _widgetRect.y + Screen.height * .1333333f, _widgetRect.width, _widgetRect.height), 0, 0, false);
		screenshot.Apply();

        StartCoroutine(ScreenshotManager.SaveExisting(screenshot.EncodeToPNG(), "PieInTheSky_Share_" + currentNum, false, this));
        // Incremented and stored after each save so the next capture gets a new file name.
        currentNum++;
        PlayerPrefs.SetInt("ScreenshotNum", currentNum);

		string choice = messages[Random.Range(0, messages.Length)];
		choice = choice.Replace("%m", GameManager.PizzaName.ToProperName());
		choice = choice.Replace("%p", GameManager.ShopName.ToProperName());
		
		// %n gets a "The " prefix unless the name is longer than three letters and already starts
		// with "the" in any case: "The Works" stays, "Supreme" becomes "The Supreme".
		if (GameManager.PizzaName.Length > 3) 
		{ 
			if (GameManager.PizzaName.ToUpper().Substring(0, 3) == "THE") { choice = choice.Replace("%n", GameManager.PizzaName.ToProperName()); }
			else { choice = choice.Replace("%n", "The " + GameManager.PizzaName.ToProperName()); }
		}
		else { choice = choice.Replace("%n", "The " + GameManager.PizzaName.ToProperName()); }

		_capture = false;
	}
}

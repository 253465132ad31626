/*
 * Shows a head sprite in a UI2DSprite with a scale and static animation, then hides it after
 * timeToStay seconds. SetRandomHead and SetHeadFromRenderer both pass a sprite, mood and tint to
 * SetHead. SetHead resets the timer and sets _on, and Update counts time while _on is set. When
 * the time is up, Update calls AnimateOut, which reverses the scale tween and starts DisableAll to
 * hide the mood containers once that tween has run. Reset hides everything at once.
 */
using UnityEngine;
using System.Collections;

public class HeadSelector : MonoBehaviour {

	public int maxWidth = 65;
	public int maxHeight = 75;
	public Sprite[] randomHeadsSingleColor;
	public Sprite[] randomHeadsMultiColor;
	public Color[] randomHeadColors;
	public GameObject angryContainer;
	public GameObject happyContainer;
	public float timeToStay = 4f;

	private float _elapsed;

	private bool _on = false;
	private int totalHeads;
	private UI2DSprite _sprite;

	public TweenAlpha staticTween;
	public UISprite staticSprite;

	public TweenScale scaleTween;

	// Use this for initialization
	void Start () {
		_sprite = GetComponent<UI2DSprite>();
		totalHeads = randomHeadsMultiColor.Length + randomHeadsSingleColor.Length;
	}
	
	// Update is called once per frame
	void Update () {
		if(_on)
		{
			_elapsed += Time.deltaTime;

			if(_elapsed >= timeToStay)
			{
				// if the time on showing a head is exceeded, send out
				AnimateOut();

				_elapsed = 0;
				_on = false;
			}
		}
	}

	public void Reset()
	{
		angryContainer.SetActive(false);
		happyContainer.SetActive(false);
		
		staticTween.ResetToBeginning();
		staticSprite.alpha = staticTween.from;
		
		if(_sprite == null)
		{
			_sprite = GetComponent<UI2DSprite>();
		}
		
		_sprite.enabled = false;
		_on = false;
	}
	
	public void SetRandomHead(bool angry)
	{
		// Picks a head with odds set by the two array sizes. For example, with 3 single-colour
		// heads and 2 multi-colour heads, totalHeads is 5: rolls 0–2 give a white single-colour
		// head and rolls 3–4 give a multi-colour head with a random tint.
		int randomHeadType = Random.Range(0, totalHeads);
		Sprite headSelect = null;
		Color tint = Color.white;
		if(randomHeadType < randomHeadsSingleColor.Length)
		{
			headSelect = randomHeadsSingleColor[Random.Range(0, randomHeadsSingleColor.Length)];
		}
		else
		{
			headSelect = randomHeadsMultiColor[Random.Range(0, randomHeadsMultiColor.Length)];
			tint = randomHeadColors[Random.Range(0, randomHeadColors.Length)];
		}
		
		SetHead(headSelect, angry, tint);
	}
	
	public void SetHeadFromRenderer(SpriteRenderer rend, bool angry)
	{
		SetHead(rend.sprite, angry, rend.color);
	}
	
	public void SetHead(Sprite head, bool angry, Color myColor)
	{
		if(_sprite == null)
		{
			_sprite = GetComponent<UI2DSprite>();
		}
		
		_sprite.enabled = true;
		
		// Cancels any DisableAll still pending from the previous head, so it can't hide the new
		// head's mood container.
		this.StopAllCoroutines();
		_on = true;
		_elapsed = 0f;
		
		// The scale tween is rewound only when it is idle, so a head set while the tween is
		// playing carries on from its current scale.
		if(!scaleTween.enabled)
		{
			scaleTween.ResetToBeginning();
		}
		
		scaleTween.PlayForward();
		
		_sprite.color = myColor;
		_sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		_sprite.sprite2D = head;
		// The sprite starts at its native pixel size. If it is wider than maxWidth, the width is
		// clamped and the height follows the aspect ratio, so 130×100 becomes 65×50. A sprite that
		// is still taller than wide and over maxHeight then has its height clamped instead.
		_sprite.MakePixelPerfect();
		if(_sprite.width > maxWidth)
		{
			_sprite.MakePixelPerfect();
			_sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			_sprite.width = maxWidth;
		}
		if(_sprite.height > _sprite.width && _sprite.height > maxHeight)
		{
			_sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			_sprite.height = maxHeight;
		}
		
		// do animation
		staticTween.PlayForward();
		
		
		angryContainer.SetActive(angry);
		happyContainer.SetActive(!angry);
	}
	
	private void AnimateOut()
	{
		scaleTween.PlayReverse();
		// Waits as long as the shrink tween lasts, so the containers are hidden only after the
		// head has finished shrinking.
		StartCoroutine(DisableAll(scaleTween.duration));
	}
	
	private IEnumerator DisableAll(float timeToGo)
	{
		yield return new WaitForSeconds(timeToGo);
		
		angryContainer.SetActive(false);
		happyContainer.SetActive(false);
		staticTween.PlayReverse();
	}
}

/*
 * Shows a pickup popup that rises from its spawn point. It stays fully visible for
 * onScreenBeforeFade seconds, fades every child label and sprite over fadeTime, then destroys
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CratePopUp : InterfaceElement
{
	private const string prefix = "ingredient_";
	public bool isIngredient;
	public UILabel cashLabel;
	private UISprite[] sprites;
	private UILabel[] labels;
	private TweenPosition positionTween;
	public float onScreenBeforeFade = 3f;
	public float fadeTime = 1f;

	public override void Start()
	{
		sprites = GetComponentsInChildren<UISprite>();
		labels = GetComponentsInChildren<UILabel>();
		positionTween = GetComponent<TweenPosition>();

		StartCoroutine(Delay());
	}

	private IEnumerator Delay()
	{
		yield return new WaitForSeconds(onScreenBeforeFade);
		StartCoroutine(Fade());
	}

	private IEnumerator Fade()
	{
		float elapsed = 0f;
		while(elapsed < fadeTime)
		{
			elapsed += Time.deltaTime;
			if(labels != null)
			{
				for(int i = 0; i < labels.Length; i++)
				{
					// Alpha falls in a straight line: with fadeTime 1 and 0.25 s elapsed it is
					// 0.75, and it reaches 0 once elapsed passes fadeTime.
					labels[i].alpha = Mathf.Lerp(1f, 0f, elapsed / fadeTime);
				}
			}
			if(sprites != null)
			{
				for(int i = 0; i < sprites.Length; i++)
				{
					sprites[i].alpha = Mathf.Lerp(1f, 0f, elapsed / fadeTime);
				}
			}
			yield return 0;
		}
		NGUITools.Destroy(gameObject);
	}

	public void Contents(int id, Vector3 spawnPos)
	{
		transform.position = spawnPos;
		StartCoroutine(FrameDelay(spawnPos));

		if(!isIngredient)
		{
			cashLabel.text = "$" + id;
		}
	}

	private IEnumerator FrameDelay(Vector3 spawnPos)
	{
		// One frame later, the tween's path is set to run from the spawn point to 50 units above
		// it.
		yield return 1;
		positionTween.from = spawnPos;
		positionTween.to = new Vector3(spawnPos.x, spawnPos.y + 50, spawnPos.z);
	}
}

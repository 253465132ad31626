/*
 * Runs the fade sprites at level start. Awake caches the UISprite of each alpha tween, Reset shows
 * the sprites and rewinds the tweens, StartRun plays the tweens forward, and DisableAll hides the
 * sprites.
 */
using UnityEngine;

public class QuickLevelStartHandler : MonoBehaviour
{

    public TweenAlpha[] alphaTweens;

    UISprite[] _sprites;

    void Awake()
    {
        // Filled index for index with alphaTweens, so both arrays always have the same length.
        _sprites = new UISprite[alphaTweens.Length];
        for (int i = 0; i < alphaTweens.Length; i++)
        {
            _sprites[i] = alphaTweens[i].GetComponent<UISprite>();
        }
    }

    public void Reset()
    {
        foreach(UISprite s in _sprites)
        {
            s.enabled = true;
        }
		
		foreach(TweenAlpha t in alphaTweens)
		{
			t.ResetToBeginning();
		}
    }

    public void StartRun()
	{
		foreach(TweenAlpha t in alphaTweens)
		{
			t.PlayForward();
		}
	}
	
	public void DisableAll()
	{
		foreach(UISprite s in _sprites)
		{
			s.enabled = false;
		}
	}
}

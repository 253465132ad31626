/*
 * Plays a sprite-swap eye animation: Open steps through five eyeball frames, Pulse cycles
 * innerShots a set number of times, and Close hides the inner shots and steps the eyeball frames
 * back before raising an optional tutorial event. Each frame lasts frameRate seconds, shown by
 * setting one sprite's alpha to 1 and the previous one's to 0.
 */
using UnityEngine;
using System.Collections;

public class Eyeball : MonoBehaviour
{
  public bool         debug;

  public UISprite[]   eyeballs;
  public UISprite[]   innerShots;

  public int          innerPauseNum;
  public int          innerStartNum;

  public int          numCyclesBeforePause;

  public float        innerPauseTime = -1.0f;

  private const float frameRate = 0.07f;

  public int          tutorialEndTrigger = -1;

	private void Start ()
	{
    if(debug && Time.time == 0.0f)
    {
      Trigger();
    }
	}

  public void Trigger()
  {
    StartCoroutine(Open());
  }

  IEnumerator Open()
  {
    int n = 0;

    while(n < 5)
    {
      if(n > 0)
        eyeballs[n - 1].alpha = 0.0f;
      eyeballs[n].alpha = 1.0f;
      n++;
      if(n == 5)
        StartCoroutine(Pulse());
      yield return new WaitForSeconds(frameRate);
    }
  }

  IEnumerator Pulse()
  {
    int n = innerStartNum;
    // With 2 cycles, 4 shots, pause frame 1 and start 0, total is 9, so ten frames run and the
    // last one shown is index 1.
    int total = numCyclesBeforePause * innerShots.Length + innerPauseNum - innerStartNum;
    int c = n;
    // With no cycles, c is pinned at -9 each step, so the pulse repeats until Untrigger stops it.
    if(numCyclesBeforePause <= 0)
    {
      total = -1;
      c = -9;
    }

    while(c <= total)
    {
      if(n == 0)
        innerShots[innerShots.Length - 1].alpha = 0.0f;
      else
        innerShots[n - 1].alpha = 0.0f;
      innerShots[n].alpha = 1.0f;
      c++;
      if(total <= 0)
        c = -9;
      n++;
      if(n >= innerShots.Length)
        n = 0;

      // A positive innerPauseTime holds before closing, zero closes at once, and a negative value
      // starts neither.
      if(c > total && innerPauseTime > 0.0f)
      {
        StartCoroutine(Pause());
      }
      else if(c > total && innerPauseTime == 0.0f)
      {
        StartCoroutine(Close());
      }
        yield return new WaitForSeconds(frameRate);
    }
  }

  IEnumerator Pause()
  {
    yield return new WaitForSeconds(innerPauseTime);
    StartCoroutine(Close());
  }

  IEnumerator Close()
  {
    foreach(UISprite s in innerShots)
    {
      s.alpha = 0.0f;
    }

    int n = 3;

    while(n >= 0)
    {
      eyeballs[n + 1].alpha = 0.0f;
      eyeballs[n].alpha = 1.0f;
      n--;
      yield return new WaitForSeconds(frameRate);
    }
    eyeballs[0].alpha = 0.0f;
    if(tutorialEndTrigger > 0)
      GameManager.TutorialManagerRef.RunEvent(tutorialEndTrigger);
  }

  public void Untrigger()
  {
    StopAllCoroutines();
    for(int i = 0; i < 4; i++)
    {
      eyeballs[i].alpha = 0.0f;
    }
    eyeballs[4].alpha = 1.0f;
    StartCoroutine(Close());
  }
}

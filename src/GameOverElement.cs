/*
 * Shows a failure or level-complete label, then after delayToButtonActive seconds fades in the
 * tap-to-continue label over fadeUpTime, and only then shows the restart button. Activate starts
 * the sequence and FullReset cancels it.
 */
using UnityEngine;
using System.Collections;

public class GameOverElement : InterfaceElement
{
  public enum REASONS:int
  {
    failure,
    complete
  }

  public REASONS      reason;
  public UILabel      failureLabel;
  public UILabel      levelCompleteLabel;
  public UILabel      tapToContinueLabel;
  public Button       restartButton;
  public float        delayToButtonActive = 1.0f;

  private bool        buttonAwake;
  private float       currentTime;
  public float        fadeUpTime = 0.2f;

  public void Activate(bool isFailure)
  {
    restartButton.gameObject.SetActive(false);
    tapToContinueLabel.gameObject.SetActive(false);
    currentTime = 0.0f;
    buttonAwake = false;

    if(isFailure)
    {
      reason = REASONS.failure;
      levelCompleteLabel.gameObject.SetActive(false);
      failureLabel.gameObject.SetActive(true);
    }
    else
    {
      reason = REASONS.complete;
      levelCompleteLabel.gameObject.SetActive(true);
      failureLabel.gameObject.SetActive(false);
    }
    StartCoroutine(CountdownToButtonActive());
  }

  IEnumerator CountdownToButtonActive()
  {
    yield return new WaitForSeconds(delayToButtonActive);
    tapToContinueLabel.gameObject.SetActive(true);
    tapToContinueLabel.alpha = 0.0f;
    buttonAwake = true;
  }

  private void Update()
  {
    if(buttonAwake)
    {
      currentTime += Time.deltaTime;
      // Mathf.Lerp clamps the factor, so alpha stops at 1; with fadeUpTime 0.2 and 0.05-second
      // frames the label is fully shown after about four frames.
      tapToContinueLabel.alpha = Mathf.Lerp(0.0f, 1.0f, currentTime / fadeUpTime);
      if(currentTime >= fadeUpTime)
      {
        // Clearing buttonAwake ends the fade, so the button is activated only once.
        buttonAwake = false;
        restartButton.gameObject.SetActive(true);
        currentTime = 0.0f;
      }
    }
  }

  public void FullReset()
  {
    StopAllCoroutines();
    buttonAwake = false;
    currentTime = 0.0f;
    tapToContinueLabel.alpha = 0.0f;
  }
}

/*
 * Shows a badge with the number of positive entries in GameManager.NewUnlockIngredients and hides
 * it when there are none; the check runs one frame after Start or after a later enable.
 */
using UnityEngine;
using System.Collections;

public class NewIngredientCounter : MonoBehaviour
{
    public GameObject widget;
    public UILabel number;

    private void Start()
    {
        StartCoroutine(DelayCheck());
    }

    private void OnEnable()
    {
        // When Time.time is still 0, as at game start, Start runs the check, so OnEnable leaves it
        // to Start.
        if (Time.time != 0)
        {
            StartCoroutine(DelayCheck());
        }
    }

    private IEnumerator DelayCheck()
    {
        yield return null;

        Check();
    }

    private void Check()
    {
        int count = 0;
        foreach (int i in GameManager.NewUnlockIngredients)
        {
            if (i > 0)
            {
                count++;
            }
        }

        if (count > 0)
        {
            widget.gameObject.SetActive(true);
            number.text = count.ToString();
        }
        else
        {
            widget.gameObject.SetActive(false);
        }
    }
}

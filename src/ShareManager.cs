using UnityEngine;

/// <summary>
/// Manages which ship card is shown for a player.
/// </summary>
/// <remarks>
/// Once the player has seen a specific card, it becomes their choice for sharing with friends.
/// </remarks>
public class ShareManager : MonoBehaviour 
{
	public UISprite shareOnlyBG;
    public GameObject[] ads;
    int adIndex = -1;
    public UIPanel panelRef;

    void Start()
    {
        // The saved index is used as it stands; it must still fall inside the ads array.
        if (PlayerPrefs.HasKey("Share"))
        {
            adIndex = PlayerPrefs.GetInt("Share");
            ads[adIndex].SetActive(true);
        }
        else
        {
            adIndex = Random.Range(0, ads.Length);
            SetAndSave();
        }
    }

    void SetAndSave()
    {
        ads[adIndex].SetActive(true);
        panelRef.Refresh();
        PlayerPrefs.SetInt("Share", adIndex);
        PlayerPrefs.Save();
    }

	void OnEnable()
	{
		shareOnlyBG.enabled = true;
	}

	void OnDisable()
	{
		shareOnlyBG.enabled = false;
	}

	void OnClick()
	{
        GameManager.PlaySound("MenuClick");
        foreach (GameObject ad in ads)
        {
            ad.SetActive(false);
        }
        
        // Picks a different card from the current one. At either end a single draw from the other
        // entries is enough; from the middle, draws repeat until one differs.
        if (adIndex == 0)
        {
            // With only one ad this range is empty and returns 1, which wraps back to that ad.
            adIndex = Random.Range(1, ads.Length) % ads.Length;
        }
        else if (adIndex == ads.Length - 1)
        {
            adIndex = Random.Range(0, ads.Length - 1);
        }
        else
        {
            int previousIndex = adIndex;
            do
            {
                adIndex = Random.Range(0, ads.Length);
            }
            while (adIndex == previousIndex);
        }
        SetAndSave();
	}
}

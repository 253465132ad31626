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
    int num = -1;
    public UIPanel panelRef;

    void Start()
    {
        // The saved index is used as it stands; it must still fall inside the ads array.
        if (PlayerPrefs.HasKey("Share"))
        {
            num = PlayerPrefs.GetInt("Share");
            ads[num].SetActive(true);
        }
        else
        {
            num = Random.Range(0, ads.Length);
            SetAndSave();
        }
    }

    void SetAndSave()
    {
        ads[num].SetActive(true);
        panelRef.Refresh();
        PlayerPrefs.SetInt("Share", num);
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
        foreach (GameObject obj in ads)
        {
            obj.SetActive(false);
        }
        
        // Picks a different card from the current one. At either end a single draw from the other
        // entries is enough; from the middle, draws repeat until one differs.
        if (num == 0)
        {
            // With only one ad this range is empty and returns 1, which wraps back to that ad.
            num = Random.Range(1, ads.Length) % ads.Length;
        }
        else if (num == ads.Length - 1)
        {
            num = Random.Range(0, ads.Length - 1);
        }
        else
        {
            int temp = num;
            do
            {
                num = Random.Range(0, ads.Length);
            }
            while (num == temp);
        }
        SetAndSave();
	}
}

/*
 * Shows the starship sprite for the equipped skin. Start uses the prefix of the first slot whose
 * id matches the saved skin and leaves the sprite as it is if none matches; Refresh swaps it on
 * demand.
 */
using UnityEngine;

public class UpgradeHandler : MonoBehaviour 
{
    public UISprite starshipSprite;
    public SkinSlot[] skinSlot;

    [System.Serializable]
	public class SkinSlot
	{
        public int id;
        public string spritePrefix;
	}


	// Use this for initialization
	void Start () 
    {

        foreach (SkinSlot s in skinSlot)
        {
            if (GameManager.SkinSlot == s.id)
            {
                ChangeSprite(s.spritePrefix);
                return;
            }
        }	
	}


    public void Refresh(string newName)
    {
        ChangeSprite(newName);

    }

    private void ChangeSprite(string spriteName)
    {
        starshipSprite.spriteName = spriteName;
        // Free aspect lets MakePixelPerfect set the native size. Width-based aspect then makes the
        // 80% width cut scale the height too, so 200 wide becomes 160.
        starshipSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        starshipSprite.MakePixelPerfect();
        starshipSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth; 
        starshipSprite.width = Mathf.RoundToInt(starshipSprite.width * 0.8f);
    }

}

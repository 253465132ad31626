/*
 * Runs the game over screen. Start aims the bottom and top panel tweens from the float panel
 * positions, and Trigger resets and plays those tweens, counts affordable upgrades, builds the
 * console lines and starts the subtitle and console text. SkipAllToEnd jumps child animations to
 * their end, ExitStageRight despawns pooled objects, resets the ship, ground and camera and plays
 * the panels out, and ResetAll hides everything and restores the time scale. Children are reached
 * through BroadcastMessage, so any child with SkipToEnd or FullReset takes part.
 */
using UnityEngine;

public class GameOverManager : MonoBehaviour
{
  private const float pctFromBottom = 0.5995f;
  /// <summary>
  /// Subtracted from the bottom float panel's local y to give the bottom tweens' end height.
  /// </summary>
  public float bottomOffset = 68.64063f;
  public float topOffset = 0;

  public TweenPosition[]     bottomTweens;
  public UIPanel[]           gameOverPanels;
  public TweenPosition[]     topTweens;
  public TweenPosition       smallMidPanelTween;
  public TweenPosition       smallMidPanelReverseTween;
  public TweenPosition[]     bottomReverseTweens;
  public TweenAlpha[]        alphasToReset;
  public TextCountdown[]     countdowns;
  public UISprite            topFloatPanel;
  public UISprite            bottomFloatPanel;
  public UISprite            lowerBottomFloatPane;
  public UISprite            veryBottomBG;

  public ReposGameOverTextAnim initialGameOverText;
  public string[]            gameOverStrings;

  public UILabel             gameOverSubtitle;
  public GameOverConsoleText consoleRef;
  public UILabel             highScoreLabel;
  public TweenColor          highScoreTween;

  public GameObject[]        skipElements;
  public GameObject[]        elementsToDisableOnRestart;
  public GameObject[]        elementsToEnableOnRestart;

  public Transform           groundRef;
  private bool               _firstRender;

  /// <summary>
  /// One upgrade entry for the affordability count; -1 in dependency or sectorUnlockDependency
  /// means no requirement.
  /// </summary>
  [System.Serializable]
  public class Upgrades
  {
    public string label;
    public int id;
    public int cost;
    public int dependency = -1;
    public int sectorUnlockDependency = -1;
  }

  public Upgrades[] upgrades;
  
  private void Start()
  {
    float bottomPanelY = bottomFloatPanel.transform.localPosition.y;
    float topPanelY = topFloatPanel.transform.localPosition.y;
    // The backing sprite is matched to the lower pane's height before any panel moves.
    veryBottomBG.height = lowerBottomFloatPane.height;
    foreach(TweenPosition t in bottomTweens)
    {
      // A bottom panel at local y -200 with the default offset gives a target y of -268.64063,
      // keeping each tween's own x and z.
      t.to = new Vector3(t.to.x, bottomPanelY - bottomOffset, t.to.z);
    }
    foreach(TweenPosition t in topTweens)
    {
      // Top tweens end at their start height plus the top panel's y plus topOffset.
      t.to = new Vector3(t.to.x, t.from.y + topPanelY + topOffset, t.to.z);
    }
  }

  private void Update()
  {
    // Runs once on the first frame, after Start has read the float panels' positions, then hides
    // their sprites.
    if(!_firstRender)
    {
      _firstRender = true;
      bottomFloatPanel.enabled = false;
      topFloatPanel.enabled = false;
    }
  }

  public void SkipAllToEnd()
  {
    // Reaches this object and all children; DontRequireReceiver lets children without SkipToEnd be
    // passed over.
    BroadcastMessage("SkipToEnd", SendMessageOptions.DontRequireReceiver);
    smallMidPanelTween.enabled = false;
    // The mid panel tween is stopped and snapped to its end position instead of finishing.
    smallMidPanelTween.transform.localPosition = smallMidPanelTween.to;
    foreach(GameObject g in skipElements)
    {
      g.SetActive(true);
    }
    ResizeToText[] rtts = GetComponentsInChildren<ResizeToText>();
    if(rtts != null)
    {
      foreach(ResizeToText rtt in rtts)
      {
        rtt.Resize();
      }
    }
  }

  public void ExitStageRight()
  {
    GameObject[] pools = GameObject.FindGameObjectsWithTag("Pool");
    if(pools != null)
    {
      foreach(GameObject p in pools)
      {
        // Each tagged pool is looked up by its SpawnPool's poolName, so every such object needs
        // that component.
        PathologicalGames.PoolManager.Pools[p.GetComponent<PathologicalGames.SpawnPool>().poolName].DespawnAll(false);
      }
    }
    // Asks Unity to free assets no longer referenced after the despawn.
    Resources.UnloadUnusedAssets();

    GameManager.StarShip.Reset();

    //Reset ground
    PathologicalGames.PoolManager.Pools["Chunks"].Spawn(groundRef, Vector3.zero, Quaternion.identity);

    //Reset the camera's position, so that it's moving with the right vector again.
    GameManager.FollowCam.Reset();

    smallMidPanelReverseTween.ResetToBeginning();
    smallMidPanelReverseTween.PlayForward();
    foreach(TweenPosition t in bottomReverseTweens)
    {
      // Bottom reverse tweens start from the height the bottom tweens end at, so bottomTweens
      // needs at least one entry.
      t.from = new Vector3(t.from.x, bottomTweens[0].to.y, t.from.z);
      t.ResetToBeginning();
      t.PlayForward();
    }
    foreach(TweenPosition tween in topTweens)
    {
      tween.PlayReverse();
    }
  }

  public void ResetAll()
  {
    // Children such as GameOverConsoleText and GameOverElement clear their own state through this
    // message.
    BroadcastMessage("FullReset", SendMessageOptions.DontRequireReceiver);
    foreach(GameObject g in skipElements)
    {
      g.SetActive(false);
    }
    foreach(TweenPosition t in bottomTweens)
    {
      // Each panel is snapped to its start and deactivated so the next Trigger plays it from the
      // beginning.
      t.transform.localPosition = t.from;
      t.gameObject.SetActive(false);
    }
    foreach(TweenPosition t in topTweens)
    {
      t.transform.localPosition = t.from;
      t.gameObject.SetActive(false);
    }

    smallMidPanelReverseTween.GetComponent<UISprite>().enabled = false;

    foreach(GameObject g in elementsToEnableOnRestart)
    {
      g.SetActive(true);
    }

    Time.timeScale = 1.0f;
  }

  public void Trigger()
  {
    foreach(GameObject g in elementsToDisableOnRestart)
    {
      g.SetActive(false);
    }

    //Reset tweenalphas
    foreach(TweenAlpha t in alphasToReset)
    {
      t.ResetToBeginning();
      t.enabled = false;
    }

    smallMidPanelTween.ResetToBeginning();
    smallMidPanelReverseTween.GetComponent<UISprite>().enabled = true;
    smallMidPanelReverseTween.transform.localPosition = smallMidPanelReverseTween.to;

    foreach(UIPanel panel in gameOverPanels)
    {
      panel.gameObject.SetActive(true);
    }
    foreach(TweenPosition tween in bottomTweens)
    {
      tween.ResetToBeginning();
      tween.PlayForward();
    }
    foreach(TweenPosition tween in topTweens)
    {
      tween.PlayForward();
      tween.ResetToBeginning();
    }

    foreach(TextCountdown cd in countdowns)
    {
      cd.SetValue();
    }

    string[] stringsToPrint = null;

    int numberUpgradesAvailable = 0;
    // An upgrade counts only if it is not owned, its prerequisite upgrade is owned, the sector
    // requirement is reached and the cost fits UserMoney; e.g. cost 500 needing upgrade 3 counts
    // when 3 is owned and the player has 600.
    foreach(Upgrades upgrade in upgrades)
    {
      bool alreadyOwned = false;

      foreach(int k in GameManager.AbilityUnlock)
      {
        if(k == upgrade.id)
        {
          alreadyOwned = true;
          break;
        }
      }
      if(alreadyOwned)
        continue;

      if(upgrade.dependency > -1)
      {
        bool hasDependency = false;

        foreach(int k in GameManager.AbilityUnlock)
        {
          if(k == upgrade.dependency)
          {
            hasDependency = true;
            break;
          }
        }
        if(!hasDependency)
          continue;
      }
      if(upgrade.sectorUnlockDependency > -1)
      {
        if(upgrade.sectorUnlockDependency > GameManager.SectorReached)
          continue;
      }

      if(upgrade.cost <= GameManager.UserMoney)
      {
        numberUpgradesAvailable++;
      }
    }

    int totalStrings = 0;
    bool addedHighScore = false;

    if(GameManager.LevelManagerRef.CrateContentsString != null && GameManager.LevelManagerRef.CrateContentsString.Length > 0)
    {
      totalStrings += GameManager.LevelManagerRef.CrateContentsString.Length;
    }
    if(numberUpgradesAvailable > 0)
    {
      totalStrings += 1;
    }

    if(GameManager.HighScoreCheck())
    {
      addedHighScore = true;
      totalStrings += 1;
    }

    // Where present, crate lines come first, then the affordable-upgrades line, then the high
    // score line; two crate lines and three upgrades with a new best give four lines ending "CAN
    // AFFORD 3 UPGRADES!" and "EARNED NEW HIGH SCORE!".
    if(addedHighScore)
    {
      highScoreLabel.text = "NEW BEST RUN!";
      highScoreTween.PlayForward();

      if(GameManager.LevelManagerRef.CrateContentsString != null && GameManager.LevelManagerRef.CrateContentsString.Length > 0)
      {
        //2 strings to add, helpful crates included
        if(numberUpgradesAvailable > 0)
        {
          stringsToPrint = new string[GameManager.LevelManagerRef.CrateContentsString.Length + 2];
          for(int i = 0; i < GameManager.LevelManagerRef.CrateContentsString.Length; i++)
          {
            stringsToPrint[i] = GameManager.LevelManagerRef.CrateContentsString[i];
          }
          // [D0EE15] and [-] are NGUI colour markup; one upgrade takes the singular word.
          if(numberUpgradesAvailable == 1)
            stringsToPrint[stringsToPrint.Length - 2] = "[D0EE15]CAN AFFORD " + numberUpgradesAvailable.ToString() + " UPGRADE![-]";
          else
            stringsToPrint[stringsToPrint.Length - 2] = "[D0EE15]CAN AFFORD " + numberUpgradesAvailable.ToString() + " UPGRADES![-]";
          stringsToPrint[stringsToPrint.Length - 1] = "EARNED NEW HIGH SCORE!";
        }
        else
        {
          stringsToPrint = new string[GameManager.LevelManagerRef.CrateContentsString.Length + 1];
          for(int i = 0; i < GameManager.LevelManagerRef.CrateContentsString.Length; i++)
          {
            stringsToPrint[i] = GameManager.LevelManagerRef.CrateContentsString[i];
          }
          stringsToPrint[stringsToPrint.Length - 1] = "EARNED NEW HIGH SCORE!";
        }
      }
      else
      {
        //1 strings to add, no helpful crates
        if(numberUpgradesAvailable > 0)
        {
          stringsToPrint = new string[2];
          if(numberUpgradesAvailable == 1)
            stringsToPrint[0] = "[D0EE15]CAN AFFORD " + numberUpgradesAvailable.ToString() + " UPGRADE![-]";
          else
            stringsToPrint[0] = "[D0EE15]CAN AFFORD " + numberUpgradesAvailable.ToString() + " UPGRADES![-]";
          stringsToPrint[1] = "EARNED NEW HIGH SCORE!";
        }
        else
        {
          stringsToPrint = new string[1];
          stringsToPrint[0] = "EARNED NEW HIGH SCORE!";
        }
      }
    }
    else
    {
      if(!GameManager.LevelManagerRef.tutorialLevel)
      {
        highScoreLabel.text = "BEST RUN: $" + GameManager.HighScore.ToString();
        // The highlight tween is stopped and the label set to its starting colour, so no highlight
        // shows.
        highScoreTween.enabled = false;
        highScoreLabel.color = highScoreTween.from;
        if(numberUpgradesAvailable > 0)
        {
          if(GameManager.LevelManagerRef.CrateContentsString != null && GameManager.LevelManagerRef.CrateContentsString.Length > 0)
          {
            stringsToPrint = new string[GameManager.LevelManagerRef.CrateContentsString.Length + 1];
            for(int i = 0; i < GameManager.LevelManagerRef.CrateContentsString.Length; i++)
            {
              stringsToPrint[i] = GameManager.LevelManagerRef.CrateContentsString[i];
            }
            if(numberUpgradesAvailable == 1)
              stringsToPrint[stringsToPrint.Length - 1] = "[D0EE15]CAN AFFORD " + numberUpgradesAvailable.ToString() + " UPGRADE![-]";
            else
              stringsToPrint[stringsToPrint.Length - 1] = "[D0EE15]CAN AFFORD " + numberUpgradesAvailable.ToString() + " UPGRADES![-]";
          }
          else
          {
            if(numberUpgradesAvailable == 1)
              stringsToPrint = new string[]{"[D0EE15]CAN AFFORD " + numberUpgradesAvailable.ToString() + " UPGRADE![-]"};
            else
              stringsToPrint = new string[]{"[D0EE15]CAN AFFORD " + numberUpgradesAvailable.ToString() + " UPGRADES![-]"};
          }
        }
        else
        {
          // With no affordable upgrades the crate list is passed as is; if it is null, the console
          // prints its no-data line.
          stringsToPrint = GameManager.LevelManagerRef.CrateContentsString;
        }
      }
      else
      {

        highScoreLabel.text = "$$$$$$$$$";
        highScoreTween.enabled = false;
        highScoreLabel.color = highScoreTween.from;
        // GameOverConsoleText tints this text by length on the tutorial level, including "TAP THE
        // BUTTON".
        stringsToPrint = new string[] {"YOUR HOUR HAS COME AT LAST, GRASSHOPPER. TAP THE BUTTON BELOW TO LAUNCH THE MENU AND ACCEPT YOUR DESTINY."};
      }
    }

    // Random.Range with int bounds excludes the upper bound, so any subtitle can be picked.
    int index = Random.Range(0, gameOverStrings.Length);

    gameOverSubtitle.text = gameOverStrings[index].ToUpper();
    initialGameOverText.Trigger();
    consoleRef.Trigger(stringsToPrint);
  }
}

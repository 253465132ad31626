/*
 * Holds inspector references to UI2DSprite pizza layers: crust, sauce, cheese and two sprite
 * arrays.
 */
using UnityEngine;

public class PizzaReferencer : MonoBehaviour
{
    #region Members

    #region Public

    public UI2DSprite crustRef;
    public UI2DSprite sauceRef;
    public UI2DSprite cheeseRef;
    public UI2DSprite[] twoDRef;
    public UI2DSprite[] threeDRef;

    #endregion

    #endregion
}

/*
 * Passes a submit event on to the linked name handler's button submit.
 */
using UnityEngine;

public class PizzaNameSubmitHandler : MonoBehaviour {
    public PizzariaNameHandler pizzariaNameHandler;

    public void OnSubmit()
    {
        pizzariaNameHandler.OnButtonSubmit();
    }
}

// Replacement of NGUI (UI library): UISavedOption, which keeps the state of the UIToggle on its object in
// PlayerPrefs under keyName: loaded when the object is enabled, saved (1 on, 0 off) whenever the toggle changes.
using UnityEngine;

public class UISavedOption : MonoBehaviour
{
    public string keyName = "";

    UIToggle Toggle => GetComponent<UIToggle>();

    void Awake()
    {
        Toggle.onChange.Add(new EventDelegate(this, "Save"));
    }

    void OnEnable()
    {
        if (keyName.Length > 0) Toggle.value = PlayerPrefs.GetInt(keyName, Toggle.value ? 1 : 0) == 1;
    }

    void Save()
    {
        if (keyName.Length > 0) PlayerPrefs.SetInt(keyName, Toggle.value ? 1 : 0);
    }
}

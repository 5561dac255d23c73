/*
 * Binds a toggle button to a boolean preference stored under key: Start loads the stored value
 * into the button, and every toggle writes the new state back.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIToggleButton))]
public class tk2dUIDalrilinPrefsItem : tk2dUIBaseItemControl
{
    public string key;

    tk2dUIToggleButton toggleButton;

    /// <summary>
    /// Awake runs before OnEnable, so the button is fetched before its event is hooked.
    /// </summary>
    void Awake()
    {
        toggleButton = GetComponent<tk2dUIToggleButton>();
    }

    void Start()
    {
        toggleButton.IsOn = DalrilinPrefs.Bool[key];
    }

    void OnEnable()
    {
        toggleButton.OnToggle += toggleButton_OnToggle;
    }

    void OnDisable()
    {
        toggleButton.OnToggle -= toggleButton_OnToggle;
    }
    
    void toggleButton_OnToggle (tk2dUIToggleButton toggleButton)
    {
        DalrilinPrefs.Bool[key] = toggleButton.IsOn;
    }
}

/*
 * Lets the player edit Dalrilin.Name with the touch-screen keyboard. A button click opens the
 * keyboard prefilled with the current name, and Update trims the text; once the keyboard reports
 * done, Update saves the text and refreshes the label.
 */
using UnityEngine;

public class DalrilinNameHelper : MonoBehaviour
{
    public tk2dUIItem changeNameButton;
    public tk2dTextMesh username;

    private TouchScreenKeyboard _keyboard;

    private void Start()
    {
        username.text = Dalrilin.Name;
    }

    private void OnEnable()
    {
        changeNameButton.OnClick += ChangeNameButtonClick;
    }

    private void OnDisable()
    {
        changeNameButton.OnClick -= ChangeNameButtonClick;
    }

    private void Update()
    {
        if ( _keyboard != null )
        {
            // The input is cut to 16 characters on every frame while the keyboard is open.
            if ( _keyboard.text.Length > 16 )
                _keyboard.text = _keyboard.text.Substring( 0, 16 );
            if ( _keyboard.done )
            {
                Dalrilin.Name = _keyboard.text;
                username.text = Dalrilin.Name;
                _keyboard = null;
            }
        }
    }

    private void ChangeNameButtonClick()
    {
        _keyboard = TouchScreenKeyboard.Open( Dalrilin.Name );
    }
}

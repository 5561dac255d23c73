/*
 * Two-state toggle that swaps its sprite between on and off frames and can mirror its state to a
 * stored preference and to the sound, music and voice settings. Start reads the initial state from
 * those sources, a click or press flips it and writes it back, and IsOn lets code set the state
 * and raise OnToggle.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/tk2dUIToggleSpriteItem*")]
public class tk2dUIToggleSpriteItem : tk2dUIBaseItemControl
{
	public tk2dSprite sprite;
	
	public Texture2D onStateTexture;
	public Texture2D offStateTexture;

	public bool activateOnPress;
	public bool defaultState;
    public bool isDalrilinSound;
    public bool isDalrilinMusic;
    public bool isDalrilinVoice;
    public bool storeInDalrilinPrefs;
    public string dalrilinPrefsStringKey;

	[SerializeField]
	private bool isOn = false;

    private bool DalrilinPrefsValue
    {
        get
        {
            // The prefix keeps these keys apart from other keys stored in DalrilinPrefs.
            return DalrilinPrefs.Bool["DalrilinToggle:" + dalrilinPrefsStringKey, defaultState];
        }
        set
        {
            DalrilinPrefs.Bool["DalrilinToggle:" + dalrilinPrefsStringKey] = value;
        }
    }

    //! Event that is called when a button is toggled
    public event System.Action<tk2dUIToggleSpriteItem> OnToggle;
	
	void Start()
	{
        // Later sources win: with several flags set, voice overrides sound, sound overrides music
        // and music overrides the stored preference.
        if (storeInDalrilinPrefs)
            defaultState = DalrilinPrefsValue;
        if (isDalrilinMusic)
            defaultState = DalrilinAudio.Music;
        if (isDalrilinSound)
            defaultState = DalrilinAudio.Sound;
        if (isDalrilinVoice)
            defaultState = DalrilinAudio.Voice;
        SetState(defaultState);
        // isOn is assigned directly, so Start raises no OnToggle.
        isOn = defaultState;
	}
	
	#region Input
	void OnEnable() {
		if (uiItem)
        {
			uiItem.OnClick += ButtonClick;
			
			uiItem.OnDown += ButtonDown;
		}
	}
	
	public bool IsOn
    {
		set 
        {
			// Only a real change updates the sprite and raises OnToggle; unlike a click, setting
			// IsOn writes nothing to preferences or audio settings.
			if (isOn != value)
            {
				isOn = value;
				SetState(isOn);
				
				if (OnToggle != null)
					OnToggle(this);
			}
		}
		get { return isOn; }
	}
	
	void OnDisable ()
    {
		if (uiItem)
        {
			uiItem.OnClick -= ButtonClick;
			
			uiItem.OnDown -= ButtonDown;
		}
	}
	
	void ButtonClick()
    {
		// activateOnPress chooses between press and click, so exactly one of the two handlers
		// toggles.
		if (!activateOnPress)
        {
			ButtonToggle();
		}
	}
	
	void ButtonDown()
    {
		if (activateOnPress)
        {
			ButtonToggle();
		}
	}
	
	void ButtonToggle()
    {
		isOn = !isOn;
		SetState(isOn);
        if (storeInDalrilinPrefs)
            DalrilinPrefsValue = isOn;
        if (isDalrilinMusic)
            DalrilinAudio.Music = isOn;
        if (isDalrilinSound)
            DalrilinAudio.Sound = isOn;
        if (isDalrilinVoice)
            DalrilinAudio.Voice = isOn;
        if (OnToggle != null)
			OnToggle(this);
	}
	
	#endregion
	
	void SetState(bool targetState) {
		
		if(targetState) {
			// The sprite is looked up by the texture's name, so the sprite collection must hold a
			// definition with that name for each texture.
			sprite.SetSprite(onStateTexture.name);
		}
		else {
			sprite.SetSprite(offStateTexture.name);
		}
	}
}

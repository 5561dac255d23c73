// Stands in for Unity's engine API: the on-screen keyboard, which the host types into (Host.Type).
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		public string text;

		/// <summary>Set by the host when the player has finished typing.</summary>
		public bool done { get; internal set; }

		/// <summary>Opens a keyboard holding text; it becomes Host.Keyboard.</summary>
		public static TouchScreenKeyboard Open(string text)
		{
			TouchScreenKeyboard keyboard = new TouchScreenKeyboard();
			keyboard.text = text;
			Host.Keyboard = keyboard;
			return keyboard;
		}
	}
}

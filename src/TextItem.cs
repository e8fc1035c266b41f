/*
 * One localisation entry, holding its key, its text, a tag, notes and editor flags.
 */
using System;

[Serializable]
public class TextItem
{
	public string key;
	public string value;
	public string tag;
	public string notes;
	public bool dirty = false; //unsaved changes flag

	public bool keyLocked = false; //flag for when a key is affected by a script

	public bool isDuplicate; //flag if duplicated key in manager (shouldnt be)


	public void CleanUpFormattingBeforeSave()
	{
		// Turns the two-character sequence of a backslash and n into a real newline.
		value = value.Replace("\\n", "\n");
		
		char MY_QUOTE = '\'';
		char TOP_LEFT_QUOTE = '\u2018';
		char TOP_RIGHT_QUOTE = '\u2019';
		// Both curly single quotes become a plain apostrophe, so the saved text uses one quote
		// character.
		value = value.Replace(TOP_LEFT_QUOTE, MY_QUOTE);
		value = value.Replace(TOP_RIGHT_QUOTE, MY_QUOTE);
	}


}

/*
 * Choices for input mode and a word's vertical spacing.
 */
namespace Scribbles.UI
{
	public enum InputModes{	TextInputMode, EditInputMode };	
	public enum WordVerticalSpacing{ HeadAndTail, HeadOnly, TailOnly, Neither };
}

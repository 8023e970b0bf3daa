namespace Scribbles.UI
{
	/// <summary>
	/// Interface for objects that are capable of displaying
	/// statuses
	/// </summary>
	public interface IStatusDisplay
	{
		/// <summary>
		/// Counts of paragraphs, lines and words in the ink element, in that order.
		/// </summary>
		void SetInkElementStatus(int paragraphCount,int lineCount,int wordCount);
		void SetInkElementRecoStatus(bool status);
		void SetStatusMessage(string message);
		void DisplayMessage(string msg);
	}
}

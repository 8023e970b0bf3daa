namespace Scribbles.Editor
{
	/// <summary>
	/// Lists all the type of EditMarkRecords
	/// Used by SmartEditRecognizer, EditMarkRecord, RawDataRecognizingModule, ActionProcessingModule
	/// </summary>
	public enum EditMarkRecoed
	{
		None,
		DeleteMark,
		InsertMark,
		MoveLeftMark,
		MoveRightMark,
		MoveArrowMark,
		/// <summary>
		/// Partial and Done separate an unfinished overwrite gesture from a completed one.
		/// </summary>
		charOverwritePartial,   //Partial means the gesture is not completed
		charOverwriteDone
	}
}

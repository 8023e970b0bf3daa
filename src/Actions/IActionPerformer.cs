using Scribbles.Editor;

namespace Scribbles.Actions
{
	/// <summary>
	/// Internal use only. This is an interface 
	/// through which the action can be performed 
	/// </summary>
	public interface IActionPerformer	
	{
		void PerformAction(ActionBase action);
		/// <summary>
		/// Queued actions run only when PerformQueuedActions is called.
		/// </summary>
		void EnqueueAction(ActionBase action);
		void PerformQueuedActions();
	}
}

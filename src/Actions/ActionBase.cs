using Microsoft.Ink;
using Agilix.Ink;

namespace Scribbles.Actions
{
	#region ActionBase Class
	/// <summary>
	/// Base class that defines the implementation for a genric edit mark user action.
	/// </summary>
	public abstract class ActionBase
	{
		#region Member Fields

		/// <summary>
		/// This contains all the strokes involved with the edit mark used.
		/// </summary>
		private Strokes _editStrokes;

		/// <summary>
		/// Set by the owner of the action; nothing in this class reads it, and the constructor
		/// starts it at false.
		/// </summary>
		private bool _isTimedout;

		#endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public ActionBase()
		{
			_editStrokes = null;
			_isTimedout  = false;
		}

		#endregion

        #region Properties

        /// <summary>
		/// Gets/Sets the the strokes used by the action.
		/// </summary>
        public Strokes EditStrokes
		{
			get
			{
				return _editStrokes;
			}
			set
			{
				_editStrokes = value;
			}
		}

		/// <summary>
		/// Sets/Gets a value indicating if the action has timed out or not
		/// </summary>
		public bool IsTimedOut
		{
			get
			{
				return _isTimedout;
			}
			set
			{
				_isTimedout = value;
			}
		}

		#endregion
	}
	#endregion
}

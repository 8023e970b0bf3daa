/*
 * A Windows Forms ink note on ruled paper, where handwriting is held as a tree of paragraph, line
 * and word elements over the note's Ink. In edit mode a second, red ink layer takes edit marks;
 * each mark is matched to the ruled lines it touches and handed to an EditStrokeListener built
 * with this control. Insert, delete, overwrite and move actions then change the note's strokes and
 * elements, after which FlowWrapDocument lays every paragraph out again to the control's width.
 * The margins and LineHeight are shared by layout, line numbering and the stationery, so
 * FormatStationery must run before Init reads them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

using Agilix.Ink;
using Agilix.Ink.Note;
using Microsoft.Ink;

using Scribbles;
using Scribbles.Actions;
using Scribbles.Editor;

namespace Scribbles.UI
{
	public class LinedNoteBox : Agilix.Ink.Note.Note, IActionPerformer
	{
		/// <summary>
		/// Layout measures in ink space: they are compared with stroke bounding boxes and turned
		/// into pixels with InkSpaceToPixel.
		/// </summary>
		int	        _topMargin;
		int         _leftMargin;
		int         _lineHeight;
		/// <summary>
		/// Counts cached by the last updateStatusDisplay call and returned by Paragraphs, Lines and
		/// Words.
		/// </summary>
		int			_paragraphs;
		int			_lines;
		int			_words;
		
		ModeButton _modeButton;
        /// <summary>
        /// The pen last set by SetPenColor; it is restored when the eraser is turned off and when
        /// text input mode returns.
        /// </summary>
        StylusMode _textInputStylusMode;
        StylusMode _editInputStylusMode;

		IStatusDisplay _statusDisplay;

		EditStrokeListener _strokeListener;

		/// <summary>
		/// Ink layer on the same window as the note, kept apart from the note's Ink; it holds only
		/// the red edit marks, which each action removes once applied.
		/// </summary>
		InkOverlay         _editOverlay;
		FloatingInkBox     _floatingInkBox;
		Label              _modeLabel;

		/// <summary>
		/// Created on the first EnqueueAction call.
		/// </summary>
		Queue actionQueue;
		
		/// <summary>
		/// The handlers are kept in fields so that LoadNote can detach these same instances from
		/// the old document and attach them to the loaded one.
		/// </summary>
		EventHandler _documentRecognitionChanged;
		EventHandler _documentAnalysisStarted;
		EventHandler _documentAnalysisStopped;

		/// <summary>
		/// Kept so that closeFloatingInkBox removes the same delegate that displayFloatingInkBox
		/// added.
		/// </summary>
		MouseEventHandler _mouseMove;

		/// <summary>
		/// Order matters: FormatStationery sets the margins and line height that Init uses to size
		/// the mode button and floating box.
		/// </summary>
		public LinedNoteBox(IStatusDisplay statusDisplay) 
		{
			_statusDisplay = statusDisplay;
			FormatStationery();
			Init();
			AttachToEvents();
        }

		/// <summary>
		/// Counts by element type, then recurses into every child whatever the element's type. For
		/// one paragraph holding two lines of three words each, the totals grow by 1, 2 and 6.
		/// </summary>
		void recursiveElementCount(InkElement element, ref int totalParagraphs, ref int totalLines, ref int totalWords)
		{
			if(element is InkParagraphElement)
			{
				totalParagraphs++;
			}
			else if(element is InkLineElement)
			{
				totalLines++;
			}
			else if(element is InkWordElement)
			{
				totalWords++;
			}

			foreach(InkElement child in element.Elements)
			{
				recursiveElementCount(child, ref totalParagraphs, ref totalLines, ref totalWords);
			}
		}
		/// <summary>
		/// Each action type goes to its own handler. The status counts are refreshed after every
		/// call, even for an unrecognized action.
		/// </summary>
		public void PerformAction(ActionBase action)
		{
			if(action is DeleteAction)
			{
				performDelete(action as DeleteAction);
			}
			else if(action is InsertAction)
			{
				performInsert(action as InsertAction);
			}
			else if(action is OverwriteAction)
			{
				performOverwrite(action as OverwriteAction);
			}
			else if(action is MoveAction)
			{
				performMove(action as MoveAction);
			}
			else
			{
				writeTrace("Unrecognized Action type!");
			}
			updateStatusDisplay();
		}

		public void EnqueueAction(ActionBase action)
		{
			if(actionQueue == null)
			{
				actionQueue = new Queue();
			}

			actionQueue.Enqueue(action);
		}

		public void PerformQueuedActions()
		{
			// actionQueue is created only by EnqueueAction; before that there is nothing to do.
			while(actionQueue != null && actionQueue.Count > 0)
			{
				PerformAction(actionQueue.Dequeue() as ActionBase);
			}
		}

		/// <summary>
		/// Three cases: no new word ink and timed out drops the edit marks and clears the floating
		/// box; no new word ink and not timed out opens the floating box to collect the word;
		/// otherwise the new ink is added as a word next to NextWord, or after PrevWord when there
		/// is no NextWord.
		/// </summary>
		void performInsert(InsertAction action)
		{
			if(action.NewWordInk == null && action.IsTimedOut)
			{
				_editOverlay.Ink.DeleteStrokes(action.EditStrokes);
				_floatingInkBox.Clear();
			}
			else if(action.NewWordInk == null)
			{
				displayFloatingInkBox(action);
			}
			else
			{
				// Original Strokes
				NoteLine line = null;
				// The box starts at the neighbouring word's X on that word's line, with the width
				// of the new ink.
				Rectangle insertRect = new Rectangle();

				if(action.NextWord != null)
				{
					line = GetLine(action.NextWord.GetStrokes());
					Trace.WriteLine("INSERT Inserting on line: " + line.LineNumber);

					insertRect = new Rectangle(action.NextWord.BoundingBox.X,
						line.LineElement.BoundingBox.Y,
						action.NewWordInk.Strokes.GetBoundingBox().Width,
						line.LineElement.BoundingBox.Height);
					insertRect.X = action.NextWord.BoundingBox.X;
				}
				else
				{
					line = GetLine(action.PrevWord.GetStrokes());
					Trace.WriteLine("INSERT Inserting on line: " + line.LineNumber);

					insertRect = new Rectangle(action.PrevWord.BoundingBox.X,
						line.LineElement.BoundingBox.Y,
						action.NewWordInk.Strokes.GetBoundingBox().Width,
						line.LineElement.BoundingBox.Height);
					insertRect.X = action.PrevWord.BoundingBox.X;
				}

				insertRect.Width = action.NewWordInk.Strokes.GetBoundingBox().Width;

				// The loop below takes every stroke from this count onward as the newly added
				// strokes, so it counts on AddStrokesAtRectangle appending them at the end of
				// Ink.Strokes. They are coloured green to mark edited ink.
				int oldNumStrokes = Ink.Strokes.Count;
				
				Ink.AddStrokesAtRectangle(action.NewWordInk.Strokes, insertRect);

				Strokes newInsertedStrokes = Ink.CreateStrokes();
				for(int i = oldNumStrokes; i < Ink.Strokes.Count; i++)
				{
					newInsertedStrokes.Add(Ink.Strokes[i]);
					Ink.Strokes[i].DrawingAttributes.Color = Color.Green;
				}

				// Add strokes to engine
				Document.StrokesAdded(newInsertedStrokes);

				// Create new InkWordElement
				InkWordElement wordElement = createInkWordElement(newInsertedStrokes);
				// A null word means the recognizer did not return NoError; the added strokes are
				// taken out again and the action ends without reflow.
				if(wordElement == null)
				{
					dropUnreadInk(newInsertedStrokes, action.EditStrokes);
					return;
				}

				// Adjust word to flow line height
				Rectangle lineBounds = GetLineBoundingBox(line.LineNumber);
				insertRect.Y = lineBounds.Y;
				insertRect.Height = lineBounds.Height;

				InkUtils.AdjustRectangleToWord(ref insertRect, wordElement.Text);

				wordElement.BoundingBox = insertRect;
				wordElement.UpdateBoundingBox();
				
				// Insert word
				int index = 0;
				// The new word goes just before NextWord, or just after PrevWord.
				if(action.NextWord != null)
				{
					index = line.LineElement.Elements.IndexOf(action.NextWord);
				}
				else
				{
					index = line.LineElement.Elements.IndexOf(action.PrevWord) + 1;
				}

				line.AddWordElement(wordElement, index);

				// The edit marks leave the overlay only once the word is in place; the reflow then
				// gives it its final position.
				_editOverlay.Ink.DeleteStrokes(action.EditStrokes);
				FlowWrapDocument();
			}

			Refresh();
		}

		/// <summary>
		/// The floating box opens only when there is no new word ink and the action has not timed
		/// out. Otherwise the word is deleted, and when new ink is present it is first recognized
		/// and put at the deleted word's place.
		/// </summary>
		void performDelete(DeleteAction action)
		{
			if(action.NewWordInk == null && !action.IsTimedOut)
			{
				displayFloatingInkBox(action);
			}
			else
			{
				NoteLine line = GetLine(action.WordToDelete.GetStrokes());
				Trace.WriteLine("Deleting word on line: " + line.LineNumber);

				if(action.NewWordInk != null)
				{
					// Insert new word ink
					Rectangle insertRect = new Rectangle(action.WordToDelete.BoundingBox.X,
						line.LineElement.BoundingBox.Y,
						action.NewWordInk.Strokes.GetBoundingBox().Width,
						line.LineElement.BoundingBox.Height);
					insertRect.X = action.WordToDelete.BoundingBox.X;
					insertRect.Width = action.NewWordInk.Strokes.GetBoundingBox().Width;

					int oldNumStrokes = Ink.Strokes.Count;
				
					Ink.AddStrokesAtRectangle(action.NewWordInk.Strokes, insertRect);

					Strokes newInsertedStrokes = Ink.CreateStrokes();
					for(int i = oldNumStrokes; i < Ink.Strokes.Count; i++)
					{
						newInsertedStrokes.Add(Ink.Strokes[i]);
						Ink.Strokes[i].DrawingAttributes.Color = Color.Green;
					}

					// Add strokes to engine
					Document.StrokesAdded(newInsertedStrokes);

					// Create new InkWordElement
					InkWordElement wordElement = createInkWordElement(newInsertedStrokes);
					if(wordElement == null)
					{
						dropUnreadInk(newInsertedStrokes, action.EditStrokes);
						return;
					}

					// Adjust word to flow line height
					Rectangle lineBounds = GetLineBoundingBox(line.LineNumber);
					insertRect.Y = lineBounds.Y;
					insertRect.Height = lineBounds.Height;

					InkUtils.AdjustRectangleToWord(ref insertRect, wordElement.Text);

					wordElement.BoundingBox = insertRect;
					wordElement.UpdateBoundingBox();
				
					// Do insert of new word
					int index = line.LineElement.Elements.IndexOf(action.WordToDelete);

					line.AddWordElement(wordElement, index);
				}

				// Remove word
				Strokes wordStrokes = action.WordToDelete.GetStrokes();
				line.RemoveWordElement(action.WordToDelete);
				
				Document.StrokesDeleting(wordStrokes);
				Ink.DeleteStrokes(wordStrokes);
				
				_editOverlay.Ink.DeleteStrokes(action.EditStrokes);
				
				FlowWrapDocument();
			}

			Refresh();
		}

		/// <summary>
		/// The replaced word's earlier strokes and the edit strokes are both copied into the note
		/// at their own bounding boxes, so neither is rescaled, and the pair is recognized together
		/// as one new word. That word takes the old word's slot and the old word's strokes are
		/// deleted from the note.
		/// </summary>
		void performOverwrite(OverwriteAction action)
		{
			NoteLine line = GetLine(action.OverwritedWord.GetStrokes());
			Trace.WriteLine("Overwriting char in word on line: " + line.LineNumber);

			int oldNumStrokes = Ink.Strokes.Count;
			Ink.AddStrokesAtRectangle(action.OldOverwritedStrokes,
				action.OldOverwritedStrokes.GetBoundingBox());
			Ink.AddStrokesAtRectangle(action.EditStrokes,
				action.EditStrokes.GetBoundingBox());

			Strokes newInsertedStrokes = Ink.CreateStrokes();
			for(int i = oldNumStrokes; i < Ink.Strokes.Count; i++)
			{
				newInsertedStrokes.Add(Ink.Strokes[i]);
				Ink.Strokes[i].DrawingAttributes.Color = Color.Green;
			}

			// Add strokes to engine
			Document.StrokesAdded(newInsertedStrokes);

			// Create new InkWordElement
			InkWordElement wordElement = createInkWordElement(newInsertedStrokes);
			if(wordElement == null)
			{
				// On a failed recognition the old strokes are also removed from the overlay's Ink,
				// as on success below.
				_editOverlay.Ink.DeleteStrokes(action.OldOverwritedStrokes);
				dropUnreadInk(newInsertedStrokes, action.EditStrokes);
				return;
			}

			// Insert word
			int index = line.LineElement.Elements.IndexOf(action.OverwritedWord);

			line.AddWordElement(wordElement, index);
			Trace.WriteLine("The new overwrittenword: " + wordElement.Text);

			// Remove word
			line.RemoveWordElement(action.OverwritedWord);
			// The old word's strokes are read after it has left its line, and are still used to
			// tell the document and to delete them from Ink.
			Document.StrokesDeleting(action.OverwritedWord.GetStrokes());
			Ink.DeleteStrokes(action.OverwritedWord.GetStrokes());
			
			_editOverlay.Ink.DeleteStrokes(action.EditStrokes);
			_editOverlay.Ink.DeleteStrokes(action.OldOverwritedStrokes);
			
			FlowWrapDocument();
			Refresh();
		}

		/// <summary>
		/// Runs the document's recognizer on exactly these strokes. On NoError every alternate of
		/// the selection, with its confidence, goes into the new word's alternates; the word's box
		/// is the strokes' box and it gets fresh stroke ids. Any other status returns null, which
		/// each caller treats as unreadable ink.
		/// </summary>
		InkWordElement createInkWordElement(Strokes strokes)
		{
			// Create ink recognition result
			Document.RecognizerContext.Strokes = strokes;
			RecognitionStatus status;
			RecognitionResult result = Document.RecognizerContext.Recognize(out status);

			Alternates altsList = null;
			switch (status)
			{
				case RecognitionStatus.NoError:
					// Iterate through alternates
					altsList = new Alternates(Document);
					foreach (RecognitionAlternate alt in result.GetAlternatesFromSelection())
					{
						altsList.Add(new Alternate(Document,
							alt.ToString(),
							alt.Confidence));
					}

					InkWordElement newWord = new InkWordElement(Document, strokes.GetBoundingBox(),
						Document.InkIds.CreateStrokeIds(strokes),
						altsList);
					return newWord;
				default:
					return null;
			}
		}

		/// <summary>
		/// Takes out again new ink that the recognizer can't read as a word, with the edit marks,
		/// so the note stays as it was before the edit.
		/// </summary>
		void dropUnreadInk(Strokes newStrokes, Strokes editStrokes)
		{
			Document.StrokesDeleting(newStrokes);
			Ink.DeleteStrokes(newStrokes);
			_editOverlay.Ink.DeleteStrokes(editStrokes);
			Refresh();
		}

		/// <summary>
		/// Builds a second element over the same strokes with fresh stroke ids; performMove adds it
		/// to the destination line and removes the old element from its line.
		/// </summary>
		InkWordElement createInkWordElement(InkWordElement word)
		{
			Strokes strokes = word.GetStrokes();

			// The new word shares the old word's alternates.
			Alternates altsList = word.Alternates;

			InkWordElement newWord = new InkWordElement(Document, strokes.GetBoundingBox(),
				Document.InkIds.CreateStrokeIds(strokes),
				altsList);
			return newWord;
		}

		/// <summary>
		/// Places the box just above the action: over the caret mark for an insert, over the word
		/// for a delete. The width is at least 100 pixels and an insert centres it on the mark: a
		/// mark at pixel X 300 and 40 wide gives width 100 and X 250. The height is 1.45 line
		/// heights, and the box's Location is set in screen coordinates.
		/// </summary>
		void displayFloatingInkBox(ActionBase action)
		{
			Rectangle actionRect = new Rectangle(0,0,0,0);
			if(action is InsertAction)
			{
				actionRect = action.EditStrokes.GetBoundingBox();
			}
			else if(action is DeleteAction)
			{
				actionRect = (action as DeleteAction).WordToDelete.GetStrokes().GetBoundingBox();
			}
			Rectangle screenRect = InkSpaceToPixel(actionRect);
			screenRect.Width = Math.Max(100, screenRect.Width);
			
			if(action is InsertAction)
			{
				screenRect.X -= screenRect.Width / 2;
			}
			screenRect.Height = InkSpaceToPixelY((int)(LineHeight * 1.45));
			screenRect.Y -= screenRect.Height;
			
			_floatingInkBox.Clear();

			_floatingInkBox.SetAction(action);
			
			_floatingInkBox.Width = screenRect.Width;
			_floatingInkBox.Height = screenRect.Height;
			_floatingInkBox.Show();
			_floatingInkBox.Location = PointToScreen(screenRect.Location);
			_floatingInkBox.Focus();
			
			// From here, moving the pointer far enough from the box closes it, see
			// LinedNoteBox_MouseMove.
			MouseMove += _mouseMove;
		}

		void closeFloatingInkBox()
		{
			MouseMove -= _mouseMove;
			_floatingInkBox.Hide();
		}

		/// <summary>
		/// Gathers the words from StartNextWord through EndPrevWord in reading order. The scan
		/// stops at the first paragraph holding StartNextWord, so the move goes ahead only when
		/// EndPrevWord follows it within that same paragraph; if StartNextWord is never found the
		/// result is the same refusal.
		/// </summary>
		void performMove(MoveAction action)
		{
			bool endFound = false;
			bool startFound = false;
			bool sameParagraph = false;
			bool validStartPrevNextMove = false;
			bool validEndPrevNextMove = true;

			// Get move list
			Elements movedWords = new Elements(Document, typeof(InkWordElement));
			foreach(Element el in Document.Elements)
			{
				if(el is InkParagraphElement)
				{
					int wordSpacing = 0;
					Elements words = CollectWordsFromParagraph(el as InkParagraphElement, ref wordSpacing);
					foreach(Element wordEl in words)
					{
						if(wordEl is InkWordElement)
						{
							if(wordEl == action.MoveArguments.StartNextWord)
							{
								startFound = true;
							}

							if(startFound)
							{
								movedWords.Add(wordEl);
							}

							if(wordEl == action.MoveArguments.EndPrevWord)
							{
								endFound = true;
								break;
							}
						}
					}
					if(startFound)
					{
						if(endFound)
						{
							sameParagraph = true;
						}
					}
				}
				if(startFound)
				{
					break;
				}
			}

			if(!sameParagraph)
			{
				System.Windows.Forms.MessageBox.Show("Sorry, you can't move text from multiple paragraphs.");
				return;
			}

			GC.Collect();

			string movedString = "Moved string are: ";
			foreach(Element el in movedWords)
			{
				if(el is InkWordElement)
				{
					movedString = movedString + (el as InkWordElement).Text + " ";
				}
			}
			Trace.WriteLine(movedString);

			// Now that we finally have our move list we need to get the target region
			// so that we can preserve it so that the wordwrap can still function on the other
			// lines in the document
			#region Target Region

			foreach(Element el in movedWords)
			{
				if(el is InkWordElement)
				{
					if(el.Equals(action.MoveArguments.DestStartPrevWord))
					{
						validStartPrevNextMove = true;
						break;
					}
					else if(el.Equals(action.MoveArguments.DestStartNextWord))
					{
						validStartPrevNextMove = true;
						break;
					}
				}
			}

			// The end of the destination must be given by at least one of DestEndPrevWord and
			// DestEndNextWord, and neither of them may be among the moved words.
			if(action.MoveArguments.DestEndPrevWord != null || action.MoveArguments.DestEndNextWord != null)
			{
				foreach(Element el in movedWords)
				{
					if(el is InkWordElement)
					{
						if(el.Equals(action.MoveArguments.DestEndPrevWord))
						{
							validEndPrevNextMove = false;
							break;
						}
						else if(el.Equals(action.MoveArguments.DestEndNextWord))
						{
							validEndPrevNextMove = false;
							break;
						}
					}
				}
			}
			else
			{
				validEndPrevNextMove = false;
			}

			#endregion

			if(validStartPrevNextMove && validEndPrevNextMove)
			{
				// Do the actual move operation!
				int index = 0;
				InkWordElement prevElement = null;
				// With DestEndPrevWord each word goes after prevElement, which then becomes the
				// word just added, so the moved words keep their order.
				if(action.MoveArguments.DestEndPrevWord != null)
				{
					prevElement = action.MoveArguments.DestEndPrevWord;
				}
				foreach(Element el in movedWords)
				{
					NoteLine line = null;
					NoteLine oldLine = GetLine(((InkWordElement)el).GetStrokes());

					if(prevElement != null)
					{
						line = GetLine(action.MoveArguments.DestEndPrevWord.GetStrokes());
						index = line.LineElement.Elements.IndexOf(prevElement) + 1;

						InkWordElement wordElement = createInkWordElement(el as InkWordElement);

						line.AddWordElement(wordElement, index);
						Rectangle insertRect = 
							new Rectangle(prevElement.BoundingBox.X,
							el.BoundingBox.Y,
							el.BoundingBox.Width,
							el.BoundingBox.Height);
						// Placed one word gap to the right of the previous word; Y and size come
						// from the word's old box, and the reflow sets the final position.
						insertRect.X = prevElement.BoundingBox.Right + line.WordSpacing;
						wordElement.BoundingBox = insertRect;
						wordElement.UpdateBoundingBox();

						wordElement.GetStrokes().ModifyDrawingAttributes(new DrawingAttributes(Pens.Green));

						prevElement = wordElement;
						oldLine.RemoveWordElement(el as InkWordElement);
					}
					else if(action.MoveArguments.DestEndNextWord != null)
					{
						line = GetLine(action.MoveArguments.DestEndNextWord.GetStrokes());
						// The index is looked up again for each word; after each insert
						// DestEndNextWord sits one place further on, so later words follow earlier
						// ones and order is kept.
						index = line.LineElement.Elements.IndexOf(action.MoveArguments.DestEndNextWord);

						InkWordElement wordElement = createInkWordElement(el as InkWordElement);

						line.AddWordElement(wordElement, index);
						Rectangle insertRect = 
							new Rectangle(action.MoveArguments.DestEndNextWord.BoundingBox.X,
							el.BoundingBox.Y,
							el.BoundingBox.Width,
							el.BoundingBox.Height);
						wordElement.BoundingBox = insertRect;
						wordElement.UpdateBoundingBox();
						wordElement.GetStrokes().ModifyDrawingAttributes(new DrawingAttributes(Pens.Green));

						oldLine.RemoveWordElement(el as InkWordElement);
					}
					else
					{
						Trace.WriteLine("The end destination was invalid???");
					}
				}
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("Sorry, that is an invalid move.");
			}

			// Runs after a refused move too, so the note is always relaid out.
			FlowWrapDocument();
			Refresh();
		}

		/// <summary>
		/// Each paragraph that has words is rebuilt by FlowWrapParagraph and stacked below the one
		/// before it, starting from 0 above the top margin. Paragraphs without words are not kept,
		/// since Document.Elements is replaced by the rebuilt list.
		/// </summary>
		void FlowWrapDocument()
		{
			int top = 0;
			Elements content = new Elements(Document, typeof(InkParagraphElement));
			foreach(InkElement el in Document.Elements)
			{
				if(el is InkParagraphElement)
				{
					int wordSpacing = 0;
					Elements paraWords = CollectWordsFromParagraph(el as InkParagraphElement, ref wordSpacing);
					if(paraWords.Count > 0)
					{
						InkParagraphElement par = FlowWrapParagraph(paraWords, top, wordSpacing);
						
						top += par.BoundingBox.Height;

						// Special case!
						if(100 * (par.BoundingBox.Height % LineHeight) / LineHeight >= 50)
						{
							// PAD UP
							top += LineHeight - (par.BoundingBox.Height % LineHeight);
						}
						else
						{
							// DO SNAP DOWN
							top -= (par.BoundingBox.Height % LineHeight);
						}
						top += (Settings.DefaultParagraphSpacing);
						
						content.Add(par);
					}
				}
			}
				
			Document.Elements.Clear();
			Document.Elements.AddRange(content);

			SelectNone();
			GC.Collect();
		}

		/// <summary>
		/// Fills lines greedily from the left margin, starting one top margin below top, and moves
		/// each word's strokes into place. Each word keeps its vertical offset within a ruled line.
		/// Finished lines become InkLineElements, and the paragraph's box is the union of all their
		/// strokes.
		/// </summary>
		InkParagraphElement FlowWrapParagraph(Elements wordElements, int top, int wordSpacing)
		{
			Elements lines = new Elements(Document, typeof(InkLineElement));
			Elements words = new Elements(Document, typeof(InkWordElement));
			Strokes allStrokes = Document.Ink.CreateStrokes();
			Strokes lineStrokes = Document.Ink.CreateStrokes();

			int y		= top + TopMargin;		
			int x		= LeftMargin;

			int rightMost;

			foreach(InkWordElement word in wordElements)
			{
				// Recomputed for each word from the control's current pixel width, converted to
				// ink space.
				rightMost = base.PixelToInkSpaceX(Width);
				// Wrap before a word that would pass the right edge of the control in ink space. A
				// word wider than the whole line still goes on a line of its own, and a first word
				// stays on the first line, as no line is closed while it holds no words.
				if(words.Count > 0 && x + word.BoundingBox.Width + wordSpacing > rightMost)
				{
					x = LeftMargin;
					y += LineHeight;

					InkLineElement line = new InkLineElement(Document, lineStrokes.GetBoundingBox(), Document.InkIds, words);
					allStrokes.Add(lineStrokes);
					lineStrokes.Clear();
					lines.Add(line);
					// A new collection is started for the next line rather than clearing the one
					// just passed to the line element.
					words = new Elements(Document, typeof(InkWordElement));
				}

				Strokes strokes = word.GetStrokes();

				// The word centre's offset inside its current ruled line. With TopMargin 1000,
				// LineHeight 600, Top 1750 and height 200, the centre 1850 gives offset 250, and
				// at y 1000 the word's new top is 1000 + 250 - 100 = 1150.
				int wordYCenter = word.BoundingBox.Top + (word.BoundingBox.Height / 2);
				wordYCenter = (wordYCenter - TopMargin) % LineHeight;

				strokes.Move(x - word.BoundingBox.X, 
					y + wordYCenter - 
					word.BoundingBox.Height / 2 - word.BoundingBox.Y);

				lineStrokes.Add(strokes);
				Document.StrokesMoved(strokes);
				word.UpdateBoundingBox();
				words.Add(word);
				x += word.BoundingBox.Width + wordSpacing;
			}

			// The last, partly filled line is added here, since only an overflow closes a line
			// inside the loop.
			if(lineStrokes.Count > 0)
			{
				InkLineElement line = new InkLineElement(Document, lineStrokes.GetBoundingBox(), Document.InkIds, words);
				allStrokes.Add(lineStrokes);
				lines.Add(line);
			}

			InkParagraphElement para = new InkParagraphElement(Document,
				allStrokes.GetBoundingBox(),
				Document.InkIds, 
				new Matrix(), 
				lines);

			return para;
		}
		/// <summary>
		/// Flattens a paragraph's words in line order and works out its usual word gap. Each line's
		/// gaps are summed, with an overlap counted as DefaultWordSpacing, and divided by one less
		/// than the line's child count. The result is the mean of those line averages: gaps 120 and
		/// 80 give 100, a second line with one gap of 60 gives 60, and the result is 80.
		/// </summary>
		private Elements CollectWordsFromParagraph(InkParagraphElement pElement, ref int avgWordSpacing)
		{
			int numLines = 0;
			Elements retWords = new Elements(pElement.SyncRoot, typeof(InkWordElement));
			foreach(Element el in pElement.Elements)
			{
				if(el is InkLineElement)
				{
					int lineSpacing = 0;
					InkWordElement prevEle = null;
					foreach(Element wordEl in el.Elements)
					{
						if(wordEl is InkWordElement)
						{
							if(prevEle != null)
							{
								// We use this to calculate the wordspacing between words, if they are not 
								// overlapping.
								int spacing = wordEl.BoundingBox.Left - 
									prevEle.BoundingBox.Right;
								if(spacing < 0)
								{
									spacing = Settings.DefaultWordSpacing;
								}
								lineSpacing += spacing;
							}
							prevEle = wordEl as InkWordElement;
							retWords.Add(wordEl);
						}
					}
					if(el.Elements.Count - 1> 0)
					{
						// Adds to the value passed in, so callers start it at 0. Lines with fewer
						// than two children add nothing and are not counted.
						avgWordSpacing += (lineSpacing / (el.Elements.Count - 1));
						numLines++;
					}
				}
			}
			if(numLines > 0)
			{
				avgWordSpacing = avgWordSpacing / numLines;
			}
			else
			{
				avgWordSpacing = Settings.DefaultWordSpacing;
			}
			return retWords;
		}

		/// <summary>
		/// Flows every word of the given elements as one run from the top-left margin with the
		/// default gap. Only strokes are moved; elements are not rebuilt, and here the offset kept
		/// is the word top's offset within its ruled line.
		/// </summary>
		private void FlowWrapWords(Elements docElements)
		{	
			// Count words
			ArrayList words = CollectWords(docElements);

			int x = LeftMargin;
			int y = TopMargin;

			foreach(InkWordElement word in words)
			{	
				int rightMost = base.PixelToInkSpaceX(Width);
				if(x + word.BoundingBox.Width > rightMost)
				{
					x =		LeftMargin;
					y +=	LineHeight;
				}
		
				Strokes strokes = word.GetStrokes();				
				int wordYCenter = (word.BoundingBox.Top - TopMargin) % LineHeight;
				
				Rectangle newRect = new Rectangle(new Point(x,y + wordYCenter), word.BoundingBox.Size);

				strokes.Move(newRect.X - word.BoundingBox.X, newRect.Y - word.BoundingBox.Y);
				
				Document.StrokesMoved(strokes);

				x += word.BoundingBox.Width + Settings.DefaultWordSpacing;
			}
		}

		/// <summary>
		/// Gathers words from every line of every paragraph and takes each one out of its line as
		/// it is found.
		/// </summary>
		private ArrayList CollectWords(Elements docElements)
		{
			ArrayList words = new ArrayList();

			foreach(InkElement el in docElements)
			{
				if(el is InkParagraphElement)
				{
					foreach(InkElement c in el.Elements)
					{
						if(c is InkLineElement)
						{
							foreach(InkElement char_word in c.Elements)
							{
								if(char_word is InkWordElement)
								{
									words.Add(char_word); // Add the word elements
									c.Elements.Remove(char_word);
								}
							}
						}
					}
				}
			}
			return words;
		}
		
		/// <summary>
		/// For each paragraph, wraps its lines as NoteLines, then for each line in turn asks the
		/// next line for the words that fit the current line's tail space and moves them up.
		/// </summary>
		private void doWordWrap()
		{
			foreach(InkElement el in Document.Elements)
			{
				ArrayList lineList = new ArrayList();
				if(el is InkParagraphElement)
				{
					foreach(InkElement child in el.Elements)
					{
						if(child is InkLineElement)
						{
							lineList.Add(new NoteLine(child as InkLineElement,
								GetLineNumAtRect(child.BoundingBox),
								this));
						}
					}
					for(int i = 0; i < lineList.Count - 1; i++)
					{
						NoteLine currentLine = lineList[i] as NoteLine;
						NoteLine nextLine    = lineList[i+1] as NoteLine;

						// if we calculate too tight of spacing we pass a slightly bigger tail space desire so that
						// it doesn't overlap next word borders...
						Elements wordsToWrap =
							nextLine.GetWordsToWrap(currentLine.LineElement, 
							currentLine.CalculateTailSpace(currentLine));
						moveAndShiftWords(wordsToWrap, currentLine, nextLine);
					}
				}	
			}
			this.Refresh();
		}

		/// <summary>
		/// Each word pulled up moves one line height higher and is packed from the left margin with
		/// the line's word gap. The words left on the next line then shift together so that the
		/// first starts at the left margin, keeping the gaps between them.
		/// </summary>
		private void moveAndShiftWords(Elements words, NoteLine line, NoteLine nextLine)
		{

			int x = LeftMargin;
			int nextX = x;
			int xoffset, yoffset;

			foreach(InkWordElement word in words)
			{
				xoffset = nextX - word.BoundingBox.Left;
				yoffset = -_lineHeight;
				word.GetStrokes().Move(xoffset, yoffset);
				Document.StrokesMoved(word.GetStrokes());
				word.UpdateBoundingBox();

				line.AddWord(word);
				nextLine.RemoveWord(word);

				nextX += word.BoundingBox.Width + line.WordSpacing;
			}

			if(nextLine.WordElements.Count > 0)
			{
				xoffset = LeftMargin - nextLine.WordElements[0].BoundingBox.Left;
				foreach(InkWordElement nWord in nextLine.WordElements)
				{
					nWord.GetStrokes().Move(xoffset, 0);
					Document.StrokesMoved(nWord.GetStrokes());
					nWord.UpdateBoundingBox();
				}
			}
		}

		/// <summary>
		/// FileMode.Create replaces an existing file. Only IOException is caught and shown on the
		/// status display; Modified is cleared only after Document.Save returns, and the stream is
		/// closed either way.
		/// </summary>
		public void SaveNote(string fileName)
		{
			FileStream filestream = null;
			try 
			{
				filestream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
				Document.Save(filestream);
				Modified = false;
			}
			catch(IOException ex)
			{
				_statusDisplay.DisplayMessage(ex.Message);
			}
			finally
			{
				if(filestream != null)
				{
					filestream.Close();
				}
			}
		}

		/// <summary>
		/// Leaves edit mode first, so the edit layer's state is not carried over to the loaded
		/// note. Only IOException is caught; other exceptions propagate.
		/// </summary>
		public void LoadNote(string fileName)
		{
			if(_modeButton.InputMode == InputModes.EditInputMode)
			{
				_modeButton.InputMode = InputModes.TextInputMode; 
			}

			FileStream filestream = null;
			try
			{
				filestream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				Agilix.Ink.Note.Document tempDocument = new Agilix.Ink.Note.Document();
				// Loaded first, so a file that is not a note leaves the shown document and its
				// handlers as they were.
				tempDocument.Load(filestream);
				// The stored handlers move from the old document to the loaded one, so recognition
				// and analysis events keep updating the status display.
				Document.RecognitionChanged         -= _documentRecognitionChanged;
				Document.BackgroundAnalysisStarted  -= _documentAnalysisStarted;
				Document.BackgroundAnalysisStopped  -= _documentAnalysisStopped;
				tempDocument.RecognitionChanged   += _documentRecognitionChanged;
				tempDocument.BackgroundAnalysisStarted  += _documentAnalysisStarted;
				tempDocument.BackgroundAnalysisStopped  += _documentAnalysisStopped;
				tempDocument.StartBackgroundAnalysis();

				// The wait brings the loaded document's analysis up to date before it is shown.
				tempDocument.WaitForBackgroundAnalysis();
				Document = tempDocument;
				Modified = false;

				Refresh();
				updateStatusDisplay();
			}
			catch(IOException ex)
			{
				_statusDisplay.DisplayMessage(ex.Message);
			}
			finally
			{
				if(filestream != null)
				{
					filestream.Close();
				}
			}
		}

		/// <summary>
		/// Leaves edit mode, then tells the document of the deletion before all the note's strokes
		/// are deleted.
		/// </summary>
		public void Clear()
		{
			if(_modeButton.InputMode == InputModes.EditInputMode)
			{
				_modeButton.InputMode = InputModes.TextInputMode;
			}
			Document.StrokesDeleting(Ink.Strokes);
			Ink.DeleteStrokes();
			Refresh();
		}

		/// <summary>
		/// Reading Handle creates the window the edit overlay attaches to. The overlay raises
		/// editOverlay_Stroke for each red edit stroke. The mode button fills the corner left by
		/// the margins, less 2 pixels on each side, with the label 10 pixels to its right.
		/// </summary>
		void Init()
		{
            Enabled = true;

			_editOverlay = new InkOverlay(Handle, true);
			_editOverlay.Stroke += new InkCollectorStrokeEventHandler(editOverlay_Stroke);
			_editOverlay.EditingMode = InkOverlayEditingMode.Ink;
			_editOverlay.DefaultDrawingAttributes.Color = System.Drawing.Color.Red;

			_strokeListener = new EditStrokeListener(_editOverlay.Ink, this, _statusDisplay);

			Size outputSize = new Size(200, InkSpaceToPixelY(LineHeight));
			_floatingInkBox = new FloatingInkBox(outputSize, this);
			_floatingInkBox.Location = PointToScreen(new Point(200,200));
			_floatingInkBox.Hide();
			
			Point convertedPoint = InkSpaceToPixel(new Point(LeftMargin, TopMargin));

			_modeButton = new ModeButton(this, new Point(2, 2),
				new Size(convertedPoint.X - 4, convertedPoint.Y - 4));
			Controls.Add(_modeButton);

			_modeButton.BringToFront();

			_modeLabel = new Label();
			_modeLabel.Size = new Size(400, 40);
			_modeLabel.Font = new Font(FontFamily.GenericSansSerif, 15.0f);
			_modeLabel.Location = _modeButton.Location;
			_modeLabel.Left += _modeButton.Width + 10;
			_modeLabel.ForeColor = Color.FromArgb(48, 48, 48);

			_modeLabel.Text = "Current Mode: Ink Input";
			Controls.Add(_modeLabel);		

			SetPenColor(Color.Black);
			// The edit pen is red like the overlay's default ink.
			_editInputStylusMode = new PenMode();
			(_editInputStylusMode as PenMode).Attributes.Color = Color.Red;
		}
		/// <summary>
		/// The ruled lines are drawn from the same margins and line height that the layout and line
		/// numbering use, so the words sit on the drawn lines.
		/// </summary>
		void FormatStationery()
		{
			TopMargin  = Settings.DefaultTopMargin;
			LeftMargin = Settings.DefaultLeftMargin;
			LineHeight = Settings.DefaultLineHeight;

			Stationery.LeftMarginLineColor         = Color.Red;
			Stationery.HorizontalLineColor         = Color.RoyalBlue;
			Stationery.LeftMarginLineStyle         = StationeryLineStyle.DashedNarrow;
			Stationery.HorizontalLineStyle         = StationeryLineStyle.DashedNarrow;
			Stationery.LeftMarginLineSpacing       = LeftMargin;
			Stationery.HorizontalLineSpaceBefore   = TopMargin;
			Stationery.HorizontalLineSpaceBetween  = LineHeight;
			Stationery.TitleDateStyle              = StationeryDateStyle.Date;
		}

		void AttachToEvents()
		{
			_documentRecognitionChanged = new EventHandler(Document_RecognitionChanged);
			Document.RecognitionChanged += _documentRecognitionChanged;

			base.Resize += new EventHandler(NoteBox_Resize);

			_documentAnalysisStarted = new EventHandler(this.Document_BackgroundAnalysisStarted);
			_documentAnalysisStopped = new EventHandler(this.Document_BackgroundAnalysisStopped);

			Document.BackgroundAnalysisStarted  += _documentAnalysisStarted;
			Document.BackgroundAnalysisStopped  += _documentAnalysisStopped;

			_mouseMove = new MouseEventHandler(this.LinedNoteBox_MouseMove);
		}

		/// <summary>
		/// Returns the lines whose band across the whole control width crosses the stroke's box, so
		/// horizontal position does not matter. On any exception it shows the message and returns
		/// null.
		/// </summary>
		public NoteLine[] GetLines(Stroke editStr)
		{
			ArrayList lineArray = new ArrayList();
			try
			{
				foreach(InkElement el in Document.Elements)
				{
					if(el is InkParagraphElement)
					{
						foreach(InkElement child in el.Elements)
						{
							if(child is InkLineElement)
							{
								Rectangle childRect = child.BoundingBox;
								childRect.X = 0;
								childRect.Width = base.PixelToInkSpaceX(Width);

								if(childRect.IntersectsWith(editStr.GetBoundingBox()))
								{
									int lineNum = GetLineNumAtRect(child.BoundingBox);
									lineArray.Add(new NoteLine(child as InkLineElement,
										lineNum,
										this));
								}
							}
						}
					}
				}
				return lineArray.ToArray(typeof(NoteLine)) as NoteLine[];
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message + System.Environment.NewLine + ex.StackTrace);
				return null;
			}
		}

		public NoteLine GetLine(int lineNum, Strokes strokes)
		{
			try
			{
				// Since maxArea starts at 0 and ties go to the later line, every line scanned
				// replaces the choice until one overlaps; if none overlaps, the last line in
				// document order is chosen.
				int maxArea = 0;
				int intArea = 0;

				InkLineElement retLineElement = null;
				foreach(InkElement el in Document.Elements)
				{
					if(el is InkParagraphElement)
					{
						foreach(InkElement child in el.Elements)
						{
							if(child is InkLineElement)
							{
								intArea = 0;
								Rectangle childRect = child.BoundingBox;
								childRect.X = 0;
								childRect.Width = base.PixelToInkSpaceX(Width);

								Rectangle intersection = Rectangle.Intersect(strokes.GetBoundingBox(), 
									childRect);
							
								if(!intersection.IsEmpty)
								{
									// Overlap as a percentage of the strokes' own area, in long so
									// large strokes don't overflow. The line with the largest share
									// wins, and ">=" hands ties to the later line. A side of zero
									// counts as one unit, so a flat stroke box is measured and
									// never divides by zero.
									intArea = (int)((long)Math.Max(1, intersection.Width) * Math.Max(1, intersection.Height) * 100 / 
										((long)Math.Max(1, strokes.GetBoundingBox().Width) * Math.Max(1, strokes.GetBoundingBox().Height)));
								}
								else
								{
									intArea = 0;
								}
							
								if(intArea >= maxArea)
								{
									maxArea = intArea;
									retLineElement = (InkLineElement)child;
								}
							}
						}
					}
				}

				// Get strokes in this line
				Strokes lineStrokes = Ink.CreateStrokes(null);
				SelectStrokes(lineStrokes);

				Rectangle intersectRectangle;
				Rectangle allStrokesIntersectRectangle;
				
				if(strokes != null)
				{
					intersectRectangle = strokes.GetBoundingBox();
					allStrokesIntersectRectangle = intersectRectangle;
				}
				else
				{
					intersectRectangle = GetLineBoundingBox(lineNum);
					allStrokesIntersectRectangle = new Rectangle(intersectRectangle.Location, intersectRectangle.Size);
					// Without strokes the search box grows one line up and one line down: line box
					// Y 2200 and height 600 become Y 1600 and height 1800, three lines.
					allStrokesIntersectRectangle.Y -= LineHeight;
					allStrokesIntersectRectangle.Height += LineHeight * 2;
				}

				foreach(Stroke str in Ink.Strokes)
				{
					if(GetPercentAreaIntersected(str.GetBoundingBox(), allStrokesIntersectRectangle) > 50)
					{
						lineStrokes.Add(str);
					}
				}

				return new NoteLine(retLineElement, lineNum, this);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message + System.Environment.NewLine + ex.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// The truncated percentage of rect1's area that lies inside rect2: a 100 by 100 rect1
		/// overlapping 100 by 40 gives 40. Without overlap the intersection is empty and the result
		/// is 0.
		/// </summary>
		public static int GetPercentAreaIntersected(Rectangle rect1, Rectangle rect2)
		{
			Rectangle returnedRect = rect1;
			returnedRect.Intersect(rect2);
			int intArea = returnedRect.Size.Height * returnedRect.Size.Width;
			int mainArea = rect1.Size.Height * rect1.Size.Width;

			return (int)(((double)intArea / (double)mainArea) * 100);
		}
		
		public NoteLine GetLine(Strokes strokes)
		{	
			return GetLine(GetLineNumAtRect(strokes.GetBoundingBox()), strokes);
		}

		/// <summary>
		/// Uses the box's vertical centre. With TopMargin 1000 and LineHeight 600, Y 1700 and
		/// height 200 give centre 1800, and 800 / 600 = 1. Integer division truncates toward zero,
		/// so a centre less than one line above the top margin also gives 0.
		/// </summary>
		private int GetLineNumAtRect(Rectangle rect)
		{
			return (((rect.Bottom - rect.Height / 2) - TopMargin) / LineHeight);
		}
		private Rectangle GetLineBoundingBox(int lineNum)
		{
			return new Rectangle(LeftMargin,
				TopMargin + lineNum * LineHeight,
				PixelToInkSpaceX(Right),
				LineHeight);
		}
		/// <summary>
		/// Each finished edit stroke is matched to the lines it crosses and handed with them to the
		/// stroke listener, which decides on any action.
		/// </summary>
		private void editOverlay_Stroke(object sender, InkCollectorStrokeEventArgs e)
		{
			Stroke stroke = e.Stroke;
			System.Diagnostics.Trace.WriteLine("Getting lines");
			NoteLine[] lines = GetLines(stroke);
			System.Diagnostics.Trace.WriteLine("NUM LINES " + lines.Length);
			System.Diagnostics.Trace.WriteLine("Start reco");
			_strokeListener.StrokeVerify(stroke, lines);

            Refresh();
		}
		private void writeTrace(string msg)
		{
			System.Diagnostics.Trace.WriteLine(msg);
		}
		/// <summary>
		/// Strict comparisons: a point on an edge is outside.
		/// </summary>
		private bool IsPointInRect(Point pt, Rectangle rect)
		{
			return pt.X > rect.Left &&
				pt.X < rect.Right &&
				pt.Y > rect.Top &&
				pt.Y < rect.Bottom;
		}

        /// <summary>
        /// Counts the whole element tree, reports it, and caches it for the count properties.
        /// </summary>
        private void updateStatusDisplay()
        {
			int paraCount = 0;
			int lineCount = 0;
			int wordCount = 0;

			foreach(InkElement element in Document.Elements)
			{
				recursiveElementCount(element, ref paraCount, ref lineCount, ref wordCount);
			}
			_statusDisplay.SetInkElementStatus(paraCount,
				lineCount,
				wordCount);

			_paragraphs = paraCount;
			_lines = lineCount;
			_words = wordCount;
		}

		/// <summary>
		/// Becomes the active pen at once, replacing an active eraser, and is kept as the text
		/// input pen.
		/// </summary>
		public void SetPenColor(System.Drawing.Color c)
		{
			PenMode p = new PenMode();
			p.Attributes.Color = c;
			base.StylusMode = p;
			_textInputStylusMode = p;
		}
		public bool IsEraserEnabled
		{
			get
			{
				return base.StylusMode is EraserMode;
			}
		}
		
		public void SetEraserMode(bool enabled)
		{
			if(enabled)
			{
				EraserMode m = new EraserMode();
				// Erases whole strokes, with a size of half a line height.
				m.Size = LineHeight / 2;
				m.Mode = InkOverlayEraserMode.StrokeErase;
				base.StylusMode = m;
			}
			else
			{
				base.StylusMode = _textInputStylusMode;
			}
		}

		/// <summary>
		/// Resetting all note strokes to black clears the green marks left by edits. Analysis
		/// restarts, and the edit layer is disabled and emptied.
		/// </summary>
		void SwitchToTextInputMode()
		{
			Ink.Strokes.ModifyDrawingAttributes(new DrawingAttributes(Pens.Black));
			Document.StartBackgroundAnalysis();
			
			_editOverlay.Enabled = false;
			BackColor = Color.White;
			base.StylusMode = _textInputStylusMode;

			_editOverlay.Ink.DeleteStrokes();
			
			_statusDisplay.DisplayMessage("Text Input Mode");
			Refresh();
			_modeLabel.Text = "Current Mode: Ink Input";
		}
		void SwitchToEditInputMode()
		{
			// Background analysis stays stopped while editing and restarts on return to text mode.
			Document.StopBackgroundAnalysis();
			_strokeListener.ResetListener();
			_editOverlay.Enabled = true;
			BackColor = Settings.DefaultEditBackColor;
			base.StylusMode = _editInputStylusMode;

			_statusDisplay.DisplayMessage("Edit Mode");
			Refresh();
			_modeLabel.Text = "Current Mode: Editing";
		}

		/// <summary>
		/// Reads the mode from the button, so it acts on whatever mode the button already holds.
		/// </summary>
		public void InputModeSwitch()
		{
			switch(InputMode)
			{
				case InputModes.EditInputMode:
					SwitchToEditInputMode();
					break;
				case InputModes.TextInputMode:
					SwitchToTextInputMode();
					break;
			}
		}
		public void ProcessLineWrap()
		{
			FlowWrapDocument();
			updateStatusDisplay();
		}

		/// <summary>
		/// Shows the control's bounds in ink space and reflows only outside edit mode, since the
		/// layout depends on the control width.
		/// </summary>
		private void NoteBox_Resize(object sender, EventArgs e)
		{
			_statusDisplay.DisplayMessage(base.PixelToInkSpace(base.Bounds).ToString());
			if(_modeButton.InputMode != InputModes.EditInputMode)
			{
				lock(this)
				{
					ProcessLineWrap();
				}
			}
		}
		private void Document_RecognitionChanged(object sender, EventArgs e)
		{
			updateStatusDisplay();
		}

		public int TopMargin
		{
			get
			{
				return _topMargin;
			}
			set
			{
				_topMargin = value;
			}
		}

		public int LeftMargin
		{
			get
			{
				return _leftMargin;
			}
			set
			{
				_leftMargin = value;
			}
		}

		public int LineHeight
		{
			get
			{
				return _lineHeight;
			}
			// Only stores the value; the stationery and layout take it up only when
			// FormatStationery or a reflow runs.
			set
			{
				_lineHeight = value;
			}
		}

		public int Paragraphs
		{
			get
			{
				return _paragraphs;
			}
		}
		public int Lines
		{
			get
			{
				return _lines;
			}
		}
		public int Words
		{
			get
			{
				return _words;
			}
		}
		
		public InputModes InputMode
		{
			get
			{
				return _modeButton.InputMode;
			}
		}
		
		private void Document_BackgroundAnalysisStarted(object sender, System.EventArgs e)
		{
			_statusDisplay.SetInkElementRecoStatus(true);
			// The sender's hash code tells apart, in the trace, the old and the newly loaded
			// document.
			Trace.WriteLine("Analysis Started " + sender.GetHashCode());
		}

		private void Document_BackgroundAnalysisStopped(object sender, System.EventArgs e)
		{
			_statusDisplay.SetInkElementRecoStatus(false);
			Trace.WriteLine("Analysis Stopped " + sender.GetHashCode());
		}

		/// <summary>
		/// The floating box is placed in screen coordinates, so it is moved by the same amount as
		/// the parent.
		/// </summary>
		public void OnParentMove(int deltaX, int deltaY)
		{
			_floatingInkBox.Left += deltaX;
			_floatingInkBox.Top  += deltaY;
		}

		/// <summary>
		/// Measures in client pixels from the pointer to the floating box's centre: centre (400,
		/// 300) and pointer (430, 340) are 50 apart. Past DefaultTriggerDistance the box closes and
		/// this handler is removed.
		/// </summary>
		private void LinedNoteBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int actionMidPointX = _floatingInkBox.Location.X + _floatingInkBox.Width / 2;
			int actionMidPointY = _floatingInkBox.Location.Y + _floatingInkBox.Height / 2;
			System.Drawing.Point convertedPoint = PointToClient(new Point(actionMidPointX, actionMidPointY));

			int distance = (int)(Math.Sqrt(Math.Pow(convertedPoint.Y - e.Y, 2)
				+ Math.Pow(convertedPoint.X - e.X, 2)));
			if(distance > Settings.DefaultTriggerDistance)
			{
				closeFloatingInkBox();
			}
		}
	}
}

/*
 * Lets the user reorder a node's presets, either by dragging between preset labels or with shift
 * buttons, recolor them from a right-click menu, and save or load them to files. Both reorder
 * paths end in PresetSwitchController. It rotates the data, name and color of the slots between
 * source and target one step, with PresetSwapHandler carrying the displaced values along. It then
 * fires change notifications for that range, repairs the last-preset state variable and reselects
 * the moved preset. The mouse, drag-enter and query-continue handlers share selectedPresetIndex,
 * dragTargetNr, dragStartPoint and dragLabel. A locked preset blocks moves, drags and recoloring.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

using CrownControlLibrary;

namespace GalveVio
{
	public partial class PresetManager : MelroTo
	{
		public PresetManager()
		{
			InitializeComponent();
		}

		#region Events
		/// <summary>
		/// The button's Tag holds a signed step, so Tag -1 with index 4 selected asks to move that
		/// preset to index 3. A sender that is not a button gives step 0, and
		/// PresetSwitchController ignores any result that falls out of range.
		/// </summary>
		void ArrangeButtons_MouseDown(object sender, MouseEventArgs e)
		{
			int shiftOffset = 0;
			if (sender is TeltaNexMomentaryButton)
			{
				shiftOffset = System.Convert.ToInt32((sender as TeltaNexMomentaryButton).Tag);
			}
			PresetSwitchController(selectedPresetIndex, (selectedPresetIndex + shiftOffset));
		}

		/// <summary>
		/// Moves the preset at sourceIndex to targetIndex and shifts the ones between by one slot;
		/// slot preset numbers stay put, and only data, name and color travel. For source 1 and
		/// target 3, slot 3 gets old 1, slot 2 gets old 3 and slot 1 gets old 2. Nothing happens if
		/// either index is out of range or either end is locked. Equal indexes rotate nothing but
		/// still reselect.
		/// </summary>
		void PresetSwitchController(int sourceIndex, int targetIndex)
		{
			if (sourceIndex >= 0 && sourceIndex <= presets.Length -1 && 
					targetIndex >= 0 && targetIndex <= presets.Length - 1)
			{
				bool sourceLocked = CrownUtilsPresets.NodeHasPresetLocked(presets[sourceIndex].presetNumber, mNode as CrownBaseNode);
				bool targetLocked = CrownUtilsPresets.NodeHasPresetLocked(presets[targetIndex].presetNumber, mNode as CrownBaseNode);
				if (!sourceLocked && !targetLocked)		// if any preset on the switch is locked out we switch none
				{
					PresetObjects restorePreset;
					object restoreData;
					object restoreName;

					// The source's values are the first carry: each step writes the carry into a
					// slot and picks up what that slot held.
					restorePreset = presets[sourceIndex];
					restoreData = presetObject.StateVariables[restorePreset.presetDataID].Value;
					restoreName = presetObject.StateVariables[restorePreset.presetNameID].Value;
						
					if (sourceIndex < targetIndex)
					{
						// Walking from target down to source pushes each value one slot lower. The
						// final carry is the source's old value, already written at target, so it
						// is dropped.
						for (int ix = targetIndex; ix >= sourceIndex; ix--)
						{
							PresetSwapHandler(ix, ref restorePreset, ref restoreData, ref restoreName);
						}
						// Notifications are fired only after the whole range has been written.
						FireSwappedPresetSvs(sourceIndex, targetIndex);
					}
					else
					{
						if (sourceIndex > targetIndex)
						{
							// The mirror case walks up from target, so source 3 and target 1 gives
							// slot 1 old 3, slot 2 old 1 and slot 3 old 2.
							for (int ix = targetIndex; ix <= sourceIndex; ix++)
							{
								PresetSwapHandler(ix, ref restorePreset, ref restoreData, ref restoreName);
							}
							FireSwappedPresetSvs(targetIndex, sourceIndex);
						}
					}
			
					// target line just to make sure
					UpdatePresetColors();
					// Must follow the rotation, because it matches slot preset numbers against
					// currentPresetNr to find where the current preset's data went.
					CurrentPresetHandler(sourceIndex, targetIndex);
					SelectAPreset(presets[targetIndex].presetNumber);
				}
			}
		}

		/// <summary>
		/// One rotation step: writes the carried data, name and color into slot ix and hands back,
		/// through the ref parameters, what slot ix held before, ready for the next slot. These
		/// writes fire no notifications; FireSwappedPresetSvs does that afterwards.
		/// </summary>
		void PresetSwapHandler(int ix, ref PresetObjects sourcePreset, ref object sourceData, ref object sourceName)
		{
			PresetObjects restorePreset;
			object restoreData;
			object restoreName;
			
			restorePreset = presets[ix];
			restoreData = presetObject.StateVariables[restorePreset.presetDataID].Value;
			restoreName = presetObject.StateVariables[restorePreset.presetNameID].Value;
							
			presetObject.StateVariables[presets[ix].presetDataID].Value = sourceData;
			presetObject.StateVariables[presets[ix].presetNameID].Value = sourceName;
			presets[ix].presetColor = sourcePreset.presetColor;

			sourcePreset = restorePreset;
			sourceData = restoreData;
			sourceName = restoreName;
		}

		/// <summary>
		/// Covers lowIndex to highIndex inclusive, so both must be valid indexes and lowIndex must
		/// not exceed highIndex.
		/// </summary>
		void FireSwappedPresetSvs(int lowIndex, int highIndex)
		{
			for (int ix = lowIndex; ix <= highIndex; ix++)
			{
				presetObject.StateVariables[presets[ix].presetDataID].FireChangeNotification(this, eSvChangeType.UserInput);
				presetObject.StateVariables[presets[ix].presetNameID].FireChangeNotification(this, eSvChangeType.UserInput);
			}
		}

		/// <summary>
		/// Keeps the last-preset state variable pointing at the slot that now holds the current
		/// preset's data. If the moved preset was current, it follows to the target's number.
		/// Otherwise a current preset found inside the range has shifted one slot, so its number is
		/// stepped by one against the move direction.
		/// </summary>
		void CurrentPresetHandler(int sourceIndex, int targetIndex)
		{
			if (sourceIndex < targetIndex)
			{
				if (presets[sourceIndex].presetNumber == currentPresetNr)
				{
					// just the moved preset becomes the actual
					presetObject.StateVariables[mNode.GetLastPresetSVID()].UnitValue = 
						presets[targetIndex].presetNumber;
					presetObject.StateVariables[mNode.GetLastPresetSVID()].FireChangeNotification(this, eSvChangeType.UserInput);
				}
				else
				{
					// find the actual and swap it with one of the swap core, default target
					for (int ix = targetIndex; ix >= sourceIndex; ix--)
					{
						if (presets[ix].presetNumber == currentPresetNr)
						{
							presetObject.StateVariables[mNode.GetLastPresetSVID()].UnitValue =
								presets[ix].presetNumber - 1;
							presetObject.StateVariables[mNode.GetLastPresetSVID()].FireChangeNotification(this, eSvChangeType.UserInput);
							break;
						}
					}
				}
			}
			else
			{
				if (sourceIndex > targetIndex)
				{
					if (presets[sourceIndex].presetNumber == currentPresetNr)
					{
						// just the moved preset becomes the actual
						presetObject.StateVariables[mNode.GetLastPresetSVID()].UnitValue = 
							presets[targetIndex].presetNumber;
						presetObject.StateVariables[mNode.GetLastPresetSVID()].FireChangeNotification(this, eSvChangeType.UserInput);
					}
					else
					{
						// find the actual and swap it with one of the swap core, default target
						for (int ix = targetIndex; ix <= sourceIndex; ix++)
						{
							if (presets[ix].presetNumber == currentPresetNr)
							{
								presetObject.StateVariables[mNode.GetLastPresetSVID()].UnitValue =
									presets[ix].presetNumber + 1;
								presetObject.StateVariables[mNode.GetLastPresetSVID()].FireChangeNotification(this, eSvChangeType.UserInput);
								break;
							}
						}
					}
				}
			}
		}
		#endregion

		#region Preset Label Event Handlers
		// we move this to MouseDown as it feels more "natural" all the way through as this IS a one-click control
		void PresetLabel_MouseDown(object sender, MouseEventArgs e)
		{
			// A left single click selects the preset named by the label's Tag and, if it is not
			// locked, starts a drag carrying that PresetObjects. A right single click builds the
			// color menu instead.
			if (sender is TeltaNexLabel)
			{
				if ((sender as TeltaNexLabel).Name.Contains("lblPreset"))	// in case someone adds extra labels
				{
					if (e.Button == System.Windows.Forms.MouseButtons.Left && e.Clicks == 1)	// just in case someone changes the control type from click to other...
					{
						SelectAPreset(System.Convert.ToUInt16((sender as TeltaNexLabel).Tag));

						if (!CrownUtilsPresets.NodeHasPresetLocked(presets[selectedPresetIndex].presetNumber, mNode as CrownBaseNode))
						{
							dragStartPoint = Cursor.Position;
							// DoDragDrop blocks until the drag ends, so the cursor reset and
							// drag-label cleanup below run after the drop or cancel.
							DoDragDrop(presets[selectedPresetIndex], DragDropEffects.Link);	
							this.Cursor = Cursors.Default;
							KillDragLabel();
						}
					}
					else
					{
						if (e.Button == System.Windows.Forms.MouseButtons.Right && e.Clicks == 1)
						{
							SetupColorPickerContextMenu((sender as TeltaNexLabel));
						}
					}
				}
			}
		}

		void PresetLabel_DragEnter(object sender, DragEventArgs e)
		{
			// Cleared first so that a rejected label leaves no stale target, along with the No
			// cursor.
			dragTargetNr = null;
			this.Cursor = Cursors.No;
			if (sender is TeltaNexLabel)
			{
				if ((sender as TeltaNexLabel).Name != presets[selectedPresetIndex].presetLabelName && 
						(sender as TeltaNexLabel).Name.Contains("lblPreset"))
				{
					if (e.Data.GetDataPresent(typeof(PresetObjects)))
					{
						// The label Tag is the 1-based preset position. It is stored as text in
						// dragTargetNr, where OnQueryContinueDrag turns it back into an index.
						int tempStorage = System.Convert.ToInt32((sender as TeltaNexLabel).Tag);

						(sender as TeltaNexLabel).AllowDrop = !CrownUtilsPresets.NodeHasPresetLocked(presets[tempStorage - 1].presetNumber, mNode as CrownBaseNode);
						if (tempStorage > 0 && tempStorage <= presets.Length && (sender as TeltaNexLabel).AllowDrop)
						{
							dragTargetNr = tempStorage.ToString();
							e.Effect = DragDropEffects.Link; // we just immediately set effect as we accept either of the items
							this.Cursor = Cursors.Hand;
						}
					}
				}
			}
		}

		/// <summary>
		/// Raised repeatedly during the drag started in PresetLabel_MouseDown. It creates the
		/// floating drag label lazily, performs the move on drop and otherwise keeps the label
		/// under the cursor.
		/// </summary>
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
		{
			int currentTargetInternal;
				
			if (dragLabel == null)
			{
				// To prevent unwanted dragging when an erroneous dragdrop is registered...
				if (Cursor.Position.X > dragStartPoint.X + 5 || Cursor.Position.X < dragStartPoint.X - 5 ||
					Cursor.Position.Y > dragStartPoint.Y + 5 || Cursor.Position.Y < dragStartPoint.Y - 5)
				{
					// Runs only once the cursor leaves a 5-pixel box around dragStartPoint, so a
					// start at (100,100) with the cursor at (106,100) shows the label.
					SetupDragLabel((this.pnlBackground.Controls[presets[selectedPresetIndex].presetLabelName] as TeltaNexLabel));
				}
			}
			
			if (qcdevent.Action == DragAction.Drop)
			{
				if (dragTargetNr != null)
				{
					currentTargetInternal = System.Convert.ToInt32(dragTargetNr);
					// dragTargetNr is 1-based, so subtracting one gives the array index.
					PresetSwitchController(selectedPresetIndex, (currentTargetInternal - 1));
					dragTargetNr = null;
				}
				KillDragLabel();
			}
			else
			{ 
				if (dragLabel != null)
				{
					dragLabel.Left = Cursor.Position.X + dragLabel.cursorOffset;
					dragLabel.Top = Cursor.Position.Y + dragLabel.cursorOffset;
				}
			}
		}
		
		protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
		{
			// Turning off the default drag cursors keeps the Hand or No cursor set in
			// PresetLabel_DragEnter visible.
			gfbevent.UseDefaultCursors = false;
		}
		#endregion

		/// <summary>
		/// Builds a new menu on every right click: a separator, then eight color entries whose Tag
		/// is the color index 0 to 7, which ContextMenuColorSelect reads back.
		/// </summary>
		void SetupColorPickerContextMenu(TeltaNexLabel lbl)
		{
			lbl.ContextMenuStrip = new ContextMenuStrip();

			ToolStripSeparator cms_Separator = new ToolStripSeparator();
			lbl.ContextMenuStrip.Items.Add(cms_Separator);

			SetupToolStripColorItem(lbl, "Blue", CrownControlLibrary.Properties.Resources.Square_Blue, 0);
			SetupToolStripColorItem(lbl, "Grey", CrownControlLibrary.Properties.Resources.Square_DarkGrey, 1);
			SetupToolStripColorItem(lbl, "Red", CrownControlLibrary.Properties.Resources.Square_Red, 2);
			SetupToolStripColorItem(lbl, "Green", CrownControlLibrary.Properties.Resources.Square_Green, 3);
			SetupToolStripColorItem(lbl, "Violet", CrownControlLibrary.Properties.Resources.Square_Violet, 4);
			SetupToolStripColorItem(lbl, "Gold", CrownControlLibrary.Properties.Resources.Square_Gold, 5);
			SetupToolStripColorItem(lbl, "Aqua", CrownControlLibrary.Properties.Resources.Square_Aqua, 6);
			SetupToolStripColorItem(lbl, "Orange", CrownControlLibrary.Properties.Resources.Square_Orange, 7);
		}

		void SetupToolStripColorItem(TeltaNexLabel lbl, string txt, Image img, byte clrInx)
		{
			ToolStripItem cms_Item = new ToolStripMenuItem();

			cms_Item.Image = img;
			cms_Item.ImageAlign = ContentAlignment.MiddleLeft;
			cms_Item.Text = txt;
			cms_Item.TextAlign = ContentAlignment.MiddleLeft;
			cms_Item.Tag = clrInx;
			cms_Item.TextImageRelation = TextImageRelation.ImageBeforeText;
			// For a locked preset the entries are still listed but disabled and get no click
			// handler.
			if (CrownUtilsPresets.NodeHasPresetLocked(presets[System.Convert.ToInt32(lbl.Tag) - 1].presetNumber, mNode as CrownBaseNode))
			{
				cms_Item.Enabled = false;
			}
			else
			{
				cms_Item.Click += new EventHandler(ContextMenuColorSelect);
			}

			lbl.ContextMenuStrip.Items.Add(cms_Item);
		}

		void ContextMenuColorSelect(object sender, EventArgs e)
		{
			if (sender is ToolStripDropDownItem)
			{
				// The menu's SourceControl tells which preset label was right-clicked, since the
				// handler is shared by all labels.
				if (((sender as ToolStripDropDownItem).Owner as ContextMenuStrip).SourceControl is TeltaNexLabel)
				{
					TeltaNexLabel tmp = ((sender as ToolStripDropDownItem).Owner as ContextMenuStrip).SourceControl as TeltaNexLabel;

					int key = Convert.ToInt32(tmp.Tag) - 1;
					// Tags outside 1 to presets.Length are ignored.
					if (key >= 0 && key <= presets.Length - 1)
					{
						presets[key].presetColor = Convert.ToByte((sender as ToolStripDropDownItem).Tag);
						UpdatePresetColors();
						SetLabelColor(presets[key].presetNumber);
					}
				}
			}
		}

		#region DragLabel Helpers

		void SetupDragLabel(TeltaNexLabel sourceLabel)
		{
			// At most one drag label exists, so repeated calls during the same drag do nothing.
			if (dragLabel == null)
			{
				dragLabel = new DragLabel(sourceLabel);
				dragLabel.Show();
			}
		}

		/// <summary>
		/// Can be called more than once: after the first call dragLabel is null, so later calls do
		/// nothing, and the next drag can create a fresh label.
		/// </summary>
		void KillDragLabel()
		{
			if (dragLabel != null)
			{
				dragLabel.Close();
				dragLabel.Dispose();
				dragLabel = null;
			}
		}
		#endregion

		#region Preset Utils
		
		void SavePreset_Click(object sender, EventArgs e)
		{
		  // The dialog gets true here and false in OpenPreset_Click. On OK, the chosen preset
		  // number is written to the named file.
		  OpenSavePreset opc = new OpenSavePreset(node, true);
		  if (opc.ShowDialog() == DialogResult.OK)
		  {
			(node as CrownBaseNode).PresetToFile(opc.tbFileName.Text, opc.ReturnPresetValue);
		  }
		}

		void OpenPreset_Click(object sender, EventArgs e)
		{
		  OpenSavePreset opc = new OpenSavePreset(node, false);
		  if (opc.ShowDialog() == DialogResult.OK)
		  {
			// Loads the file into preset nr. Only when the dialog asks for a recall is the preset
			// applied, the compare state variables rebuilt and storage marked dirty.
			ushort nr = opc.ReturnPresetValue;
			(node as CrownBaseNode).PresetFromFile(opc.tbFileName.Text, nr);
			if (opc.RecallPresetAfterLoading)
			{
			  (node as CrownBaseNode).RecallPreset(nr);
			  (node as CrownBaseNode).CreatePresetCompareSvs();
			  TeltaNexStorage.IsDirty = true;
			}
		  }
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// Releases designer components before the base class disposes the control.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

/*
 * Undo and redo commands for a designer-hosted control panel form cover recreating or removing
 * controls from stored XML, moves, resizes, state-variable attachment, system functions, property
 * edits and grouping, plus a summary of the current selection. Most commands keep the form id and
 * control site names rather than control references, and look the form and controls up again
 * through LookupControlPanelForm and FindControl each time they run. Create and delete commands
 * wrap their work in PreUndoProcessing and PostUndoProcessing. Composite commands run their parts
 * forward on Execute and in reverse on Unexecute.
 */
using System;
using Object = System.Object;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Controls.Interfaces;

namespace TELTANEX.VALRIBEX.Components
{
	public partial class ControlPanelForm : Form, IServiceContainer, ISupportMenu, IUndoControl, IEditCommands, ISupportLayout<Point>
	{
		#region Undo Classes
		partial class UndoControl
		{
			/// <summary>
			/// Rebuilds controls from the xmlCtrls string: each Parent element sets the parent id
			/// and tab index used by the Control and TabPage elements after it, and each placed
			/// control is given the z-order index order[i]. All placed controls end up as the
			/// designer's new selection.
			/// </summary>
			public void CreateControls()
			{
				int i = 0;
				TextReader textReader = new StringReader(xmlCtrls);
				System.Xml.XmlTextReader reader = new XmlTextReader(textReader);
				reader.WhitespaceHandling = WhitespaceHandling.None;
				// With no resolver, the reader resolves no external resources named in the XML.
				reader.XmlResolver = null;
				ControlPanelForm cpf = ControlPanelForm.LookupControlPanelForm(formId);
				// The flag stays true for the whole read and is cleared only after the loop, so an
				// exception during creation leaves it set.
				cpf.bProcessingUndo = true;
				reader.Read();
				// The first Read lands on the root element; int.Parse throws if its Count
				// attribute is missing or not numeric.
				int cnt = int.Parse(reader.GetAttribute("Count"));
				_ctrls = new List<Control>();

				// These two values carry over from the last Parent element to every later Control
				// or TabPage; "" means no parent has been read yet and -1 means not on a tab page.
				String parentID = "";
				int parentTabIdx = -1;
				String name, type, assembly;

				while (!(reader.EOF))
				{
					reader.Read();

					if (reader.Name == "Parent")
					{
						// Steps into the Parent element's child; the Read at the end steps past
						// it, so the outer loop resumes at the next element.
						if (reader.Read() == true)
						{
							if (reader.Name == "ParentContainer")
							{
								parentID = reader.GetAttribute("ParentID");
								parentTabIdx = -1;
							}
							else if (reader.Name == "ParentTabGroup")
							{
								String parentIndex = reader.GetAttribute("TabIndex");
								parentTabIdx = int.Parse(parentIndex);
								parentID = reader.GetAttribute("ParentID");
							}
							else if (reader.Name == "ParentForm")
							{
								// "Form" is the value AddControlToParent checks to add straight to
								// the form's CustomForm.
								parentID = "Form";
								parentTabIdx = -1;
							}
							reader.Read();
						}
					}
					else if (reader.Name == "Control")
					{
						name = reader.GetAttribute("Name");
						// A control with a missing or empty Name is skipped and i is not advanced,
						// so order is indexed only by controls actually placed.
						if (name != null && name != "")
						{
							type = reader.GetAttribute("Type");
							assembly = reader.GetAttribute("Assembly");
							Control sControl = null;

							// The assembly name goes through NullifyPublicToken before loading,
							// and the type is found by its full name in that assembly.
							Type t = Assembly.Load(PublicKeyModifier.NullifyPublicToken(assembly)).GetType(type);
							cpf.bProcessingUndo = true;
							// Creating through the designer host gives the control a site in the
							// design container; the host can choose its own name, so the stored
							// name is put back on both the control and its site below.
							sControl = (Control)cpf.host.CreateComponent(t);

							if (sControl.Site.Name != name)
							{
								sControl.Name = name;
								sControl.Site.Name = name;
							}
							if (sControl is IHProSVControl)
							{
								IHProSVControl c = sControl as IHProSVControl;
								// FromXml reads the control's state from the shared reader and
								// moves it forward, so the outer loop continues after whatever the
								// control consumed.
								if (sControl is IXMLSerializableControl)
									((IXMLSerializableControl)sControl).FromXml(reader);
								// State-variable controls are attached only after their state is
								// restored from XML.
								c.Attach();
							}
							else if (sControl is IHProContainer)
							{
								if (sControl is IXMLSerializableControl)
									((IXMLSerializableControl)sControl).FromXml(reader);
							}
							else if (sControl is IXMLSerializableControl)
							{
								((IXMLSerializableControl)sControl).FromXml(reader);
							}

							sControl.Show();
							// order must hold at least as many entries as there are placed
							// controls and tab pages, since i counts both.
							AddControlToParent(cpf, parentID, sControl, parentTabIdx, order[i]);

							IDrawFastControl dfc = sControl as IDrawFastControl;
							if (dfc != null)
								dfc.InvalidateEx();
							_ctrls.Add(sControl);
							i++;
						}

					}
					else if (reader.Name == "TabPage")
					{
						TeltaNexTabPage2 hptp2;
						hptp2 = (TeltaNexTabPage2)cpf.host.CreateComponent(typeof(TeltaNexTabPage2));
						hptp2.FromXml(reader);
						// A tab page read before any Parent element is created but not placed, not
						// selected and not counted in i.
						if (parentID != "")
						{
							hptp2.Show();
							AddControlToParent(cpf, parentID, hptp2, parentTabIdx, order[i]);
							_ctrls.Add(hptp2);
							i++;
						}
					}
				}
				reader.Close();
				cpf.bProcessingUndo = false;

				// set selected control to current undo/redo item
				ISelectionService selSrv = (ISelectionService)cpf.host.GetService(typeof(ISelectionService));
				// Replaces, not extends, the selection, so after undo or redo exactly the
				// recreated controls are selected.
				selSrv.SetSelectedComponents(_ctrls.ToArray(), SelectionTypes.Replace);

				// The selection service received its own array, so the list can be dropped.
				_ctrls.Clear();
				_ctrls = null;
			}

			/// <summary>
			/// Places ctrl under the parent named by parentStr, searching the form's top-level
			/// IHProContainer controls for a matching ParentID, then each one's nested containers
			/// through FindChildContainer; the first match wins. If nothing matches, ctrl is added
			/// to no parent.
			/// </summary>
			private void AddControlToParent(ControlPanelForm thisForm, String parentStr, Control ctrl, int tabIdx, int index)
			{
				if (parentStr == "Form")
				{
					thisForm.CustomForm.Controls.Add(ctrl);
					thisForm.CustomForm.Controls.SetChildIndex(ctrl, index);
				}
				else
				{
					foreach (Control ctrl2 in thisForm.CustomForm.Controls)
					{
						if (ctrl2 is IHProContainer)
						{
							IHProContainer cont = (IHProContainer)ctrl2;

							// The ParentID is compared as a string, so parentStr must be the text
							// form of that id.
							if (parentStr.Equals(cont.ParentID.ToString()))
							{
								if (ctrl2 is TeltaNexTabControl2)
								{
									TeltaNexTabControl2 parentControl = (TeltaNexTabControl2)ctrl2;
									if (ctrl is TeltaNexTabPage2)
									{
										TeltaNexTabPage2 tp = (TeltaNexTabPage2)ctrl;
										tp.Width = parentControl.Width;
										tp.Height = parentControl.Height;
										// Inserts inside the current range and appends otherwise;
										// for example with 3 tab pages, tabIdx 1 inserts at
										// position 1 while tabIdx 3 goes to the end through
										// Controls.Add.
										if (parentControl.TabPages.Count > tabIdx)
										{
											parentControl.TabPages.Insert(tabIdx, tp);
										}
										else
										{
											parentControl.Controls.Add(tp);
										}
									}
									else
									{
										// This code supports creating a new control on a tab group page.
										TeltaNexTabPage2 hptp2 = (TeltaNexTabPage2)parentControl.Controls[tabIdx];
										hptp2.Controls.Add(ctrl);
									}
								}
								else
								{
									ctrl2.Controls.Add(ctrl);
									// Only a direct top-level container gets the stored z-order
									// index; the nested-container branch below adds the control
									// without setting an index.
									ctrl2.Controls.SetChildIndex(ctrl, index);
								}
								break;
							}
							else
							{
								IHProContainer cont2 = cont.FindChildContainer(parentStr);
								if (cont2 != null)
								{
									if (cont2 is TabControl)
									{
										TeltaNexTabControl2 parentControl = (TeltaNexTabControl2)cont2;

										if (ctrl is TeltaNexTabPage2)
										{
											TeltaNexTabPage2 tp = (TeltaNexTabPage2)ctrl;
											tp.Width = parentControl.Width;
											tp.Height = parentControl.Height;
											// In a nested tab control the page is inserted at
											// tabIdx with no range check.
											parentControl.TabPages.Insert(tabIdx, tp);
										}
										else
										{
											// This code supports creating a new control on a tab group page.
											TeltaNexTabPage2 hptp2 = (TeltaNexTabPage2)parentControl.Controls[tabIdx];
											hptp2.Controls.Add(ctrl);
										}

									}
									else
									{
										((Control)cont2).Controls.Add(ctrl);
									}
									break;
								}
							}
						}
					}
				}
			}


		}
		/// <summary>
		/// Redo recreates the stored controls and undo removes them; the form is looked up by id on
		/// each call.
		/// </summary>
		class UndoCreateControl : UndoControl, ICommand
		{
			private FormId _formId;

			public UndoCreateControl(ControlPanelForm form, List<Control> ctrls) : base(form, ctrls)
			{
				_formId = form.form.FormId;
			}

			#region ICommand Members

			public void Unexecute()
			{
				ControlPanelForm cpf = ControlPanelForm.LookupControlPanelForm(_formId);
				cpf.PreUndoProcessing();
				RemoveControls();
				cpf.PostUndoProcessing();
			}

			public void Execute()
			{
				ControlPanelForm cpf = ControlPanelForm.LookupControlPanelForm(_formId);
				cpf.PreUndoProcessing();
				CreateControls();
				cpf.PostUndoProcessing();
			}

			#endregion
		}

		/// <summary>
		/// The inverse of UndoCreateControl: redo removes the stored controls and undo recreates
		/// them, using the form reference kept from construction.
		/// </summary>
		class UndoDeleteControl : UndoControl, ICommand
		{
			private ControlPanelForm _cpf;

			public UndoDeleteControl(ControlPanelForm form, List<Control> ctrls)
				: base(form, ctrls)
			{
				_cpf = form;
			}

			#region ICommand Members

			public void Unexecute()
			{
				_cpf.PreUndoProcessing();
				CreateControls();
				_cpf.PostUndoProcessing();
			}

			public void Execute()
			{
				_cpf.PreUndoProcessing();
				RemoveControls();
				_cpf.PostUndoProcessing();
			}

			#endregion
		}

		/// <summary>
		/// Replaces one set of controls with another by pairing a create command for the new
		/// controls with a delete command for the old ones.
		/// </summary>
		class UndoMorphControl : ICommand
		{
			private UndoCreateControl _undoCreate;
			private UndoDeleteControl _undoDelete;

			public UndoMorphControl(ControlPanelForm form, List<Control> oldCtrls, List<Control> newCtrls)
			{
				_undoCreate = new UndoCreateControl(form, newCtrls);
				_undoDelete = new UndoDeleteControl(form, oldCtrls);
			}

			#region ICommand Members

			public void Unexecute()
			{
				// The steps run in the mirror order of Execute: the new controls are removed
				// before the old ones are recreated, which undoes Execute step by step.
				_undoCreate.Unexecute();
				_undoDelete.Unexecute();
			}

			public void Execute()
			{
				_undoDelete.Execute();
				_undoCreate.Execute();
			}

			#endregion
		}
		#endregion

		#region General Code
		class MoveData
		{
			public String CtrlName;
			public Type CtrlType;

		}

		/// <summary>
		/// Both fields start out as the same parent.
		/// </summary>
		class ControlParentHistory
		{
			public Control oldParent;
			public Control currentParent;
			public ControlParentHistory(Control parent)
			{
				currentParent = parent;
				oldParent = parent;
			}

		}

		/// <summary>
		/// Summarises the designer's current selection as a count and a set of flags, which Update
		/// recomputes from the selection service.
		/// </summary>
		class SelectionInfo
		{
			DesignSurface _rootDS;
			int _selectionCount;
			bool _hasCCPanel;
			bool _hasControl;
			bool _hasSVControl;
			bool _hasAttachedControl;
			bool _hasNonCopyPasteControl;
			bool _hasGraphCollaboration;
			bool _hasContainer;

			public SelectionInfo(System.ComponentModel.Design.DesignSurface rootDS)
			{
				_rootDS = rootDS;
			}

			public int SelectionCount
			{
				get { return _selectionCount; }
			}

			public bool HasCCPanel
			{
				get { return _hasCCPanel; }
			}

			public bool HasControl
			{
				get { return _hasControl; }
			}

			public bool HasSVControl
			{
				get { return _hasSVControl; }
			}
			public bool HasAttachedControls
			{
				get { return _hasAttachedControl; }
			}
			public bool HasNonCopyPasteControl
			{
				get { return _hasNonCopyPasteControl; }
			}
			public bool HasGraphCollaboration
			{
				get { return _hasGraphCollaboration; }
			}
			public bool HasContainer
			{
				get { return _hasContainer; }
			}

			/// <summary>
			/// Each call resets all flags and rebuilds them from scratch, so values never carry
			/// over from an earlier selection.
			/// </summary>
			public void Update()
			{
				
				_hasCCPanel = false;
				_hasControl = false;
				_hasSVControl = false;
				_hasAttachedControl = false;
				_hasNonCopyPasteControl = false;
				_hasGraphCollaboration = false;
				_hasContainer = false;
				bool _hasEQ = false;
				bool _hasDynProc = false;
				bool _hasPanel = false;

				ISelectionService selSrv = (ISelectionService)_rootDS.GetService(typeof(ISelectionService));
				this._selectionCount = selSrv.SelectionCount;
				foreach (Object o in selSrv.GetSelectedComponents())
				{
					if (o is CustomControlPanel)
						_hasCCPanel = true;
					else if (o is Control)
					{
						_hasControl = true;
						// A complex state-variable control counts as attached when its
						// state-variable list is non-empty; other state-variable controls count as
						// attached when they have a primary state variable.
						TeltaNexComplexSVControl c = o as TeltaNexComplexSVControl;
						if (c != null)
						{
							List<StateVariableItem> list = c.GetSVIList();
							_hasSVControl = true;
							if (list != null && list.Count > 0)
								_hasAttachedControl = true;
						}
						else
						{
							IHProSVControl c2 = o as IHProSVControl;
							if (c2 != null)
							{
								_hasSVControl = true;
								if (c2.GetPrimarySV() != null)
									_hasAttachedControl = true;
							}
						}
						// Any control that has system functions also counts as attached, whether
						// or not it holds state variables.
						ISystemFunctionSupport funs = o as ISystemFunctionSupport;
						if (funs != null)
						{
							if (funs.SystemFunctions != null && funs.SystemFunctions.Count > 0)
								_hasAttachedControl = true;
						}

						// Can't be copied or pasted
						if (o is TeltaNexTabPage2 || o is TeltaNexSelectorButton || o is TeltaNexEQCurve)
							_hasNonCopyPasteControl = true;

						if (o is TeltaNexEQGraph)
							_hasEQ = true;
						else if (o is TeltaNexDynProcessorGraph)
							_hasDynProc = true;
						else if (o is TeltaNexWidgetPanel || o is TeltaNexSelectorPanel)
							_hasPanel = true;
					}
					// Checked for every selected object, not just controls; a selector panel never
					// sets the container flag.
					if (o is IAcceptsImportOrPaste && !(o is TeltaNexSelectorPanel))
						_hasContainer = true;
				}
				// When a custom control panel is selected along with other controls, HasControl is
				// reported false.
				if (_hasCCPanel && _hasControl)
					_hasControl = false;

				// True only when exactly one of an EQ graph or a dynamics-processor graph is
				// selected, together with a widget or selector panel; for example EQ graph plus
				// widget panel gives true, while EQ graph, dynamics graph and panel gives false.
				this._hasGraphCollaboration = !(_hasEQ ^ _hasDynProc) ? false : _hasPanel;
			}
		}


		/// <summary>
		/// Splits parallel lists of controls and data into one single-control UndoMove or UndoSize
		/// per entry; an entry of any other data type adds no command, and data needs at least
		/// ctrls.Count entries.
		/// </summary>
		internal class UndoComplex : ICommand
		{
			List<ICommand> undoItems;

			public UndoComplex(ControlPanelForm form, List<Control> ctrls, ArrayList data)
			{
				undoItems = new List<ICommand>();
				for (int i = 0; i < ctrls.Count; i++)
				{
					if (data[i] is UndoMove.MoveData)
					{
						List<Control> tmpList = new List<Control>();
						tmpList.Add(ctrls[i]);
						ArrayList tmpData = new ArrayList();
						tmpData.Add((UndoMove.MoveData)(data[i]));
						UndoMove move = new UndoMove(form, tmpList, tmpData);
						undoItems.Add(move);
					}
					else if (data[i] is UndoSize.SizeData)
					{
						List<Control> tmpList = new List<Control>();
						tmpList.Add(ctrls[i]);
						ArrayList tmpData = new ArrayList();
						tmpData.Add((UndoSize.SizeData)(data[i]));
						UndoSize size = new UndoSize(form, tmpList, tmpData);
						undoItems.Add(size);
					}
				}
			}

			#region ICommand Members

			public void Execute()
			{
				foreach (ICommand cmd in undoItems)
				{
					cmd.Execute();
				}
			}

			public void Unexecute()
			{
				// Undoes in reverse order, so a control with both a move and a resize gets the
				// later change undone first.
				for (int i = undoItems.Count - 1; i >= 0; i--)
					undoItems[i].Unexecute();
			}

			#endregion
		}

		/// <summary>
		/// A toggle between grouped and ungrouped: with a parent group, Execute ungroups it and
		/// keeps the children; with children, Execute makes a new group from them and keeps that.
		/// </summary>
		internal class UndoGroup : SAEngine.Undo.ICommand
		{
			IGroupable _parentGroup;
			List<IGroupable> _children;

			public UndoGroup(TELTANEX.VALRIBEX.Controls.IGroupable parentGroup)
			{
				_parentGroup = parentGroup;
			}

			public UndoGroup(List<IGroupable> children)
			{
				_parentGroup = null;
				_children = children;
			}

			public void Execute()
			{
				if (_parentGroup != null)
				{
					_children = _parentGroup.Ungroup();
					_parentGroup = null;
				}
				else
				{
					_parentGroup = TELTANEX.VALRIBEX.Controls.GroupOwner.MakeNewGroup(_children);
				}
			}

			public void Unexecute()
			{
				// Since each Execute flips the state, calling it again reverses the previous call;
				// for example ungroup on Execute, regroup on Unexecute.
				Execute();
			}
		}

		internal class UndoMove : ICommand
		{
			public class MoveData
			{
				public Point oldLoc;
				public Point newLoc;
				public Control oldParent;

				public MoveData(Point oldLoc, Point newLoc, Control oldParent)
				{
					this.oldLoc = oldLoc;
					this.newLoc = newLoc;
					this.oldParent = oldParent;
				}
			}

			private String[] names;
			private Point[] oldLocations;
			private Point[] newLocations;
			private String[] oldParentNames;
			private String[] newParentNames;
			private FormId formId;

			/// <summary>
			/// data must hold a MoveData for each control, in the same order; parents are stored by
			/// site name, so every control, its current parent and its old parent must be sited.
			/// </summary>
			public UndoMove(ControlPanelForm form, List<Control> ctrls, ArrayList data)
			{
				formId = form.form.FormId;

				oldParentNames = new String[ctrls.Count];
				newParentNames = new String[ctrls.Count];

				oldLocations = new Point[ctrls.Count];
				newLocations = new Point[ctrls.Count];
				names = new String[ctrls.Count];

				for (int i = 0; i < ctrls.Count; i++)
				{
					MoveData d = (MoveData)data[i];
					oldLocations[i] = d.oldLoc;
					newLocations[i] = d.newLoc;
					
					newParentNames[i] = ctrls[i].Parent.Site.Name;
					oldParentNames[i] = d.oldParent.Site.Name;

					names[i] = ctrls[i].Site.Name;

					// The form's parent history for each control is updated while the command is
					// built.
					form.UpdateControlParentHistory(ctrls[i]);

				}
			}

			#region ICommand Members

			/// <summary>
			/// Each change goes between OnComponentChanging and OnComponentChanged so the designer
			/// sees the Location edit; the control is reparented only when the stored old and new
			/// parent names resolve to different controls.
			/// </summary>
			public void Unexecute()
			{
				ControlPanelForm cpf = ControlPanelForm.LookupControlPanelForm(formId);
				for (int i = 0; i < names.Length; i++)
				{
					Control c = FindControl(cpf, names[i]);
					Type t = c.GetType();
					PropertyDescriptorCollection pdC = TypeDescriptor.GetProperties(t);
					PropertyDescriptor pd = pdC.Find("Location", false);
					IComponentChangeService changeService = cpf.ComponentChangeService;
					changeService.OnComponentChanging(c, pd);

					Control oldParent = FindControl(cpf, oldParentNames[i]);
					Control newParent = FindControl(cpf, newParentNames[i]);
					if (oldParent != newParent) c.Parent = oldParent;
					c.Location = oldLocations[i];
					changeService.OnComponentChanged(c, pd, oldLocations[i], newLocations[i]);
				}
			}

			public void Execute()
			{
				ControlPanelForm cpf = ControlPanelForm.LookupControlPanelForm(formId);
				for (int i = 0; i < names.Length; i++)
				{
					Control c = FindControl(cpf, names[i]);
					Type t = c.GetType();
					PropertyDescriptorCollection pdC = TypeDescriptor.GetProperties(t);
					PropertyDescriptor pd = pdC.Find("Location", false);
					IComponentChangeService changeService = cpf.ComponentChangeService;
					changeService.OnComponentChanging(c, pd);
					Control oldParent = FindControl(cpf, oldParentNames[i]);
					Control newParent = FindControl(cpf, newParentNames[i]);
					if (oldParent != newParent) c.Parent = newParent;
					c.Location = newLocations[i];
					changeService.OnComponentChanged(c, pd, newLocations[i], oldLocations[i]);
				}
			}
			#endregion
		}

		/// <summary>
		/// Swaps a control's state-variable attachment between the lists captured before and after
		/// an edit, finding the control again by site name.
		/// </summary>
		internal class UndoSVAttach : ICommand
		{
			private String _ctrlName;
			private StateVariableItem[] _oldValue;
			private StateVariableItem[] _newValue;
			private FormId _formId;
			//constructors

			public UndoSVAttach(ControlPanelForm form, IHProSVControl control, StateVariableItem[] oldValue, StateVariableItem[] newValue)
			{
				_formId = form.form.FormId;
				_ctrlName = (control as Control).Site.Name;
				_oldValue = oldValue;
				_newValue = newValue;
			}

			#region ICommand Members

			public void Unexecute()
			{
				ControlPanelForm cpf = ControlPanelForm.LookupControlPanelForm(_formId);
				IHProSVControl ctrl = ControlPanelForm.FindControl(cpf, _ctrlName) as IHProSVControl;

				// EQ graphs and dynamics-processor graphs keep their current attachment and only
				// show a message; the property editor is refreshed in both cases.
				if (!((ctrl is TELTANEX.VALRIBEX.Graphs.TeltaNexDynProcessorGraph) || (ctrl is TELTANEX.VALRIBEX.Graphs.TeltaNexEQGraph)))
				{
					ctrl.Detach();
					ctrl.Attach(_oldValue);
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Undo is not available for Frequency/Gain or Dynamic Processing graphs", "Undo Not Available");
				}

				cpf.PropertyEditor.RefreshProperty(ctrl);
			}

			public void Execute()
			{
				ControlPanelForm cpf = ControlPanelForm.LookupControlPanelForm(_formId);

				IHProSVControl ctrl = ControlPanelForm.FindControl(cpf, _ctrlName) as IHProSVControl;

				if (!((ctrl is TELTANEX.VALRIBEX.Graphs.TeltaNexDynProcessorGraph) || (ctrl is TELTANEX.VALRIBEX.Graphs.TeltaNexEQGraph)))
				{
					ctrl.Detach();
					ctrl.Attach(_newValue);
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Redo is not available for Frequency/Gain or Dynamic Processing graphs", "Redo Not Available");
				}

				cpf.PropertyEditor.RefreshProperty(ctrl); 
			}

			#endregion
		}

		/// <summary>
		/// Swaps a control's system functions between the lists captured before and after an edit;
		/// the methods are explicit ICommand members, so they are called only through that
		/// interface.
		/// </summary>
		internal class UndoSystemFunctions : ICommand
		{
			private String ctrlName;
			private List<SystemFunction> oldFuns;
			private List<SystemFunction> newFuns;
			private FormId formId;

			public UndoSystemFunctions(ControlPanelForm form, ISystemFunctionSupport ctrl, List<SystemFunction> oldFuns, List<SystemFunction> newFuns)
			{
				formId = form.form.FormId;

				Control ctrlTemp = ctrl as Control;
				ctrlName = ctrlTemp.Site.Name;
				// The lists are copied so later changes to the caller's lists do not alter the
				// stored ones; the SystemFunction items themselves are shared, and a null list
				// stays null.
				if (oldFuns != null)
				{
					this.oldFuns = new List<SystemFunction>(oldFuns.Count);
					foreach (SystemFunction f in oldFuns)
						this.oldFuns.Add(f);
				}
				if (newFuns != null)
				{
					this.newFuns = new List<SystemFunction>(newFuns.Count);
					foreach (SystemFunction f in newFuns)
						this.newFuns.Add(f);
				}
			}

			#region ICommand Members

			void ICommand.Unexecute()
			{
				ControlPanelForm cpf = ControlPanelForm.LookupControlPanelForm(formId);
				ISystemFunctionSupport ctrl = ControlPanelForm.FindControl(cpf, ctrlName) as ISystemFunctionSupport;
				ctrl.SystemFunctions = oldFuns;
			}

			void ICommand.Execute()
			{
				ControlPanelForm cpf = ControlPanelForm.LookupControlPanelForm(formId);
				ISystemFunctionSupport ctrl = ControlPanelForm.FindControl(cpf, ctrlName) as ISystemFunctionSupport;
				ctrl.SystemFunctions = newFuns;
			}

			#endregion

		}

		internal partial class UndoProperty : ICommand
		{

			String ctrlName;
			String propertyName;
			Object oldValue;
			Object newValue;
			Boolean isChildProperty;
			FormId formId;

			/// <summary>
			/// False when the constructor could not find the property, since newValue is then never
			/// set.
			/// </summary>
			public bool HasNewValue
			{
				get { return (newValue != null); }
			}

			public string PropertyName
			{
				get { return propertyName; }
			}

			/// <summary>
			/// Finds the property by display name, so inPropertyName must match a
			/// DisplayNameAttribute where one is present; the real property name is what gets
			/// stored.
			/// </summary>
			public UndoProperty(System.Windows.Forms.Control comp, string inPropertyName, Object oldValue, Object newValue, ControlPanelForm cpf)
			{
				ctrlName = comp.Site.Name;
				formId = cpf.form.FormId;
				PropertyInfo Property = null;
				foreach (PropertyInfo pi in comp.GetType().GetProperties())
				{
					string piName = GetPropertyDisplayName(pi);
					if (piName == inPropertyName)
					{
						Property = pi;
						this.propertyName = pi.Name;
						break;
					}
				}
				if (Property == null)
				{
					TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(
							   (ushort)0,
							   TELTANEX.VALRIBEX.TeltaNexEventLog.logType.Debug,
							   TELTANEX.VALRIBEX.TeltaNexEventLog.logCategory.UserInterface,
							   TELTANEX.VALRIBEX.TeltaNexEventLog.logPriority.Low,
							   System.DateTime.Now,
							   "Custom Control Panel",
							   "Unable to find the property '" + inPropertyName + "' to make undo action.  ");

					// Leaves oldValue and newValue null, so HasNewValue reports false.
					return;
				}
				this.oldValue = oldValue;
				this.newValue = newValue;
			}

			/// <summary>
			/// Resolves the property through the property grid's item; when the edited item is a
			/// sub-property of some parent property, the stored values are whole copies of the
			/// parent object instead of the sub-value.
			/// </summary>
			public UndoProperty(System.Windows.Forms.Control comp, string inPropertyName,
				string parentName, GridItemType parentType, Object oldValue, Object newValue, GridItem gridItem, ControlPanelForm cpf)
			{
				ctrlName = comp.Site.Name;
				formId = cpf.form.FormId;

				PropertyInfo Property = GetThePropertyInfo(comp, inPropertyName, parentName, parentType, gridItem);

				if (Property != null)
					this.propertyName = Property.Name;
				else
				{
					TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(
							   (ushort)0,
							   TELTANEX.VALRIBEX.TeltaNexEventLog.logType.Debug,
							   TELTANEX.VALRIBEX.TeltaNexEventLog.logCategory.UserInterface,
							   TELTANEX.VALRIBEX.TeltaNexEventLog.logPriority.Low,
							   System.DateTime.Now,
							   "Custom Control Panel",
							   "Unable to find the property '" + inPropertyName + "' to make undo action.  ");
					return;
				}
				// For a sub-property, the stored old and new values are separate shallow copies of
				// the parent object taken from the control, each then given its own sub-value.
				if (this.isChildProperty)
				{
					Object currentValue = Property.GetValue(comp, null);
					this.oldValue = CopyParentValue(currentValue);
					this.newValue = CopyParentValue(currentValue);

					// The sub-property is matched by its real name on the copied parent; when it
					// has no setter the event is logged and both copies keep the control's current
					// sub-value.
					foreach (PropertyInfo c in this.oldValue.GetType().GetProperties())
					{
						if (c.Name == inPropertyName)
						{
							MethodInfo Method = c.GetSetMethod();
							if (Method != null)
							{
								c.SetValue(this.newValue, newValue, null);
								c.SetValue(this.oldValue, oldValue, null);
								break;
							}
							else
							{
								TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(
											   (ushort)0,
											   TELTANEX.VALRIBEX.TeltaNexEventLog.logType.Debug,
											   TELTANEX.VALRIBEX.TeltaNexEventLog.logCategory.UserInterface,
											   TELTANEX.VALRIBEX.TeltaNexEventLog.logPriority.Medium,
											   System.DateTime.Now,
											   "Custom Control Panel",
											   "Unable to Undo (Ctrl+Z) changes to the '" + inPropertyName + "'property under '" + propertyName + "'. ");
								break;
							}
						}
					}
				}
				else
				{
					this.oldValue = oldValue;
					this.newValue = newValue;
				}
			}

			private static Object CopyParentValue(Object value)
			{
				// A Font owns a native handle that a memberwise copy would free twice; its
				// sub-properties are read-only, so it is kept as it is.
				if (value is IDisposable)
					return value;
				// MemberwiseClone is protected on Object, so it is called through reflection to
				// get a shallow copy of any value.
				MethodInfo clone = typeof(Object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
				return clone.Invoke(value, null);
			}

			/// <summary>
			/// Returns the DisplayNameAttribute text when the property has one, inherited
			/// attributes included, and the property name otherwise.
			/// </summary>
			public String GetPropertyDisplayName(PropertyInfo pi)
			{
				string piName = pi.Name;
				object[] atts = pi.GetCustomAttributes(typeof(DisplayNameAttribute), true);

				if (atts != null && atts.Length > 0)
				{
					DisplayNameAttribute dn = (DisplayNameAttribute)atts[0];
					piName = dn.DisplayName;
				}
				return piName;
			}

			/// <summary>
			/// A top-level match needs the same display name, the grid item's property type and a
			/// Category parent; otherwise a property whose display name equals parentName and whose
			/// type equals the descriptor's component type is taken as the parent of a
			/// sub-property, which sets isChildProperty.
			/// </summary>
			public PropertyInfo GetThePropertyInfo(Component comp, string propName, string parentName, GridItemType parentType, GridItem gridItem)
			{
				// A grid item with no property descriptor gives null, which makes the constructor
				// log and return without values.
				if (gridItem.PropertyDescriptor == null)
					return null;
				Type childType = gridItem.PropertyDescriptor.PropertyType;
				Type parentType2 = gridItem.PropertyDescriptor.ComponentType;

				foreach (PropertyInfo pi in comp.GetType().GetProperties())
				{
					String piName = GetPropertyDisplayName(pi);

					if (piName == propName && childType == pi.PropertyType && parentType == GridItemType.Category)
					{
						return pi;
					}
					else if (parentName == piName && parentType2 == pi.PropertyType)
					{
						this.isChildProperty = true;
						return pi;
					}
				}
				return null;
			}
		}
		#endregion
	}
}

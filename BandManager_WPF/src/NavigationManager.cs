/*
 * Keeps a browser-style navigation history of form proxies and shows the current one inside a WPF
 * host area, with Home, Up, Back and Forward buttons and a combo box listing visited forms. The
 * history and future stacks drive Back and Forward, a null entry in the history stands for the
 * home page, and a child-to-parent map drives Up. Every navigation path ends in
 * PutCurrentFormInDisplayArea, which either shows the home controls or embeds the top form,
 * updates the combo and raises CurrentFormChanged. Buttons, combo and host area are assigned
 * through setters and may be left unset, in which case their display steps are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using TELTANEX.VALRIBEX.Storage;
using System.Windows;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using System.Drawing;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using Control = System.Windows.Forms.Control;

namespace BandManager_WPF
{
	public class NavigationManager
	{
		/// <summary>
		/// When a displayed form's FormId.Obj equals this value, its font is set to 8 points after
		/// it is hosted.
		/// </summary>
		const int OUTPUT_MODE_PAGE = 0x7800;

		/// <summary>
		/// Combo box item pairing a proxy with the title captured when it was first shown; ToString
		/// supplies the text the WPF combo displays.
		/// </summary>
		private class FormTitleStorage
		{
			private string _title;
			private FormProxy _formProxy;

			public FormTitleStorage(FormProxy formProxy, string title)
			{
				_title = title;
				_formProxy = formProxy;
			}

			public string Title
			{
				get
				{
					return _title;
				}

				set
				{
					_title = value;
				}
			}

			public FormProxy FormProxy
			{
				get
				{
					return _formProxy;
				}

				set
				{
					_formProxy = value;
				}
			}

			public override string ToString()
			{
				return Title;
			}
		}

		/// <summary>
		/// Top entry is the current form; a null entry means the home page is current.
		/// </summary>
		private Stack<FormProxy> _historyStack;
		/// <summary>
		/// Forms popped by Back, restored by Forward; emptied whenever DisplayNewForm or MoveToHome
		/// pushes a new entry.
		/// </summary>
		private Stack<FormProxy> _futureStack;
		/// <summary>
		/// Parent recorded for each proxy the first time it is displayed, read by Up and by combo
		/// selection.
		/// </summary>
		private Dictionary<FormProxy, FormProxy> _childParentRelationship;

		private Button _homeButton;
		private Button _upButton;
		private Button _fwdButton;
		private Button _backButton;
		private ComboBox _navigationCombo;
		/// <summary>
		/// Set while this class changes the combo itself so the SelectionChanged handler ignores
		/// those changes instead of re-entering DisplayNewForm.
		/// </summary>
		private bool _navigatingFromComboBox;
		private ArrayList _homePageControls;
		private WindowsFormsHost _formHostArea;
		/// <summary>
		/// Set while PutCurrentFormInDisplayArea calls MoveToHome, so that call only shows the home
		/// controls and does not push again or recurse.
		/// </summary>
		private bool _dontPushHome;

		/// <summary>
		/// Detaches the handler from the previous button so it no longer navigates, then stores the
		/// new button in the field passed by ref and attaches the handler.
		/// </summary>
		private void ReplaceButtonAndClickHandler(ref Button internalButton, Button newButton,
		                                          RoutedEventHandler handler)
		{
			if (internalButton != null)
			{
				internalButton.Click -= handler;
			}
			internalButton = newButton;
			internalButton.Click += handler;
		}

		public Button HomeButton
		{
			set { ReplaceButtonAndClickHandler(ref _homeButton, value, MoveToHome); }
		}

		public Button UpButton
		{
			set { ReplaceButtonAndClickHandler(ref _upButton, value, MoveUpInHistory); }
		}

		public Button FwdButton
		{
			set { ReplaceButtonAndClickHandler(ref _fwdButton, value, MoveForwardInHistory); }
		}

		public Button BackButton
		{
			set { ReplaceButtonAndClickHandler(ref _backButton, value, MoveBackwardInHistory); }
		}

		public ComboBox NavigationComboBox
		{
			set
			{
				if (_navigationCombo != null)
				{
					_navigationCombo.SelectionChanged -= NavigationCombo_SelectionChanged;
				}
				_navigationCombo = value;
				_navigationCombo.SelectionChanged += NavigationCombo_SelectionChanged;
				// Existing items are dropped so the list only holds forms visited while this combo
				// was attached.
				_navigationCombo.Items.Clear();
			}
		}

		public WindowsFormsHost FormHostArea
		{
			set { _formHostArea = value; }
		}

		public NavigationManager()
		{
			_historyStack = new Stack<FormProxy>();
			_futureStack = new Stack<FormProxy>();
			_childParentRelationship = new Dictionary<FormProxy, FormProxy>();
			_homePageControls = new ArrayList();
		}

		public FormProxy CurrentForm
		{
			get
			{
				if (_historyStack.Count > 0)
				{
					return _historyStack.Peek();
				}
				return null;
			}
		}

		public void AddHomePageControl(FrameworkElement element)
		{
			if (!_homePageControls.Contains(element))
			{
				_homePageControls.Add(element);
			}
		}

		/// <summary>
		/// Repeating the current FormId does nothing, not even a redisplay. Otherwise the form
		/// becomes current, Forward history is discarded, and the parent is stored only if this
		/// proxy has none yet, so a later call with another parent keeps the first one.
		/// </summary>
		public void DisplayNewForm(FormProxy newForm, FormProxy newFormParent)
		{
			if (CurrentForm != null)
			{
				if (newForm.FormId == CurrentForm.FormId)
				{
					return;
				}
			}

			_historyStack.Push(newForm);
			ClearFutureHistory();
			if (!_childParentRelationship.ContainsKey(newForm))
			{
				_childParentRelationship.Add(newForm, newFormParent);
			}

			PutCurrentFormInDisplayArea();
		}

		public delegate void CurrentFormChangedDelegate();

		public event CurrentFormChangedDelegate CurrentFormChanged;

		/// <summary>
		/// With a null current entry this shows the home page; otherwise it hides the home
		/// controls, embeds the form, moves its combo entry to the top, then raises
		/// CurrentFormChanged and focuses the Up button in both cases.
		/// </summary>
		public void PutCurrentFormInDisplayArea()
		{
			if (CurrentForm == null)
			{
				_dontPushHome = true;
				MoveToHome(null, null);
				_dontPushHome = false;
			} 
			else
			{
				foreach (FrameworkElement element in _homePageControls)
				{
					element.Visibility = System.Windows.Visibility.Hidden;
				}

				string windowsFormsTitle = string.Empty;

				// remove header knob from form title
				if (CurrentForm.Form != null)
				{
					// Everything up to and including the first hyphen is cut: "Node 3 - Settings"
					// becomes " Settings". With no hyphen IndexOf gives -1, so nothing is removed.
					CurrentForm.Form.Text = CurrentForm.Form.Text.Remove(0, CurrentForm.Form.Text.IndexOf("-") + 1);
					windowsFormsTitle = CurrentForm.Form.Text;

					// remove channel panel
					Control[] controlsByName = CurrentForm.Form.Controls.Find("ChannelSelectorPanel", true);
					if (controlsByName.Length > 0)
					{
						controlsByName[0].Visible = false;
					}
				}

				if (_formHostArea != null && CurrentForm.Form != null)
				{
					CurrentForm.Form.Text = string.Empty;
					// A Form must stop being top-level before it can be the child of the
					// WindowsFormsHost.
					CurrentForm.Form.TopLevel = false;
					CoerceCurrentFormForSA2Interfaces();
					// The form must derive from TeltaNexFormBase, and the cast throws otherwise.
					var formControl = (TeltaNexFormBase)CurrentForm.Form;
					formControl.DrawRecycleButton = false;
					formControl.Node = NodeCollectionManager.Instance.GetNodeByAddress(CurrentForm.FormId.node);
					CurrentForm.Form.Visible = true;
					_formHostArea.Child = CurrentForm.Form;
					_formHostArea.Width = CurrentForm.Form.Width;
					_formHostArea.Height = CurrentForm.Form.Height;

					// for output mode, make the font smaller so it fits
					if (CurrentForm.FormId.Obj == OUTPUT_MODE_PAGE)
					{
						CurrentForm.Form.Font = new Font("Sans Serif", 8);
					}
				}

				if (_navigationCombo != null)
				{
					// Removing, inserting and selecting below all raise SelectionChanged, which
					// must be ignored here.
					_navigatingFromComboBox = true;
					
					FormTitleStorage existingFormTitleInComboBoxForFormId = null;
					foreach (FormTitleStorage storage in _navigationCombo.Items)
					{
						if (storage.FormProxy.FormId.Equals(CurrentForm.FormId))
						{
							existingFormTitleInComboBoxForFormId = storage;
							break;
						}
					}
					
					if (existingFormTitleInComboBoxForFormId != null)
					{
						// move currently selected item to top of list
						_navigationCombo.Items.Remove(existingFormTitleInComboBoxForFormId);
						_navigationCombo.Items.Insert(0, existingFormTitleInComboBoxForFormId);
					}
					else
					{
						_navigationCombo.Items.Insert(0, new FormTitleStorage(CurrentForm, windowsFormsTitle));
					}
					// The current form is always item 0, so the list is ordered most recent first
					// with no duplicate FormIds.
					_navigationCombo.SelectedIndex = 0;

					_navigatingFromComboBox = false;
				}
			}

			if (CurrentFormChanged != null)
			{
				CurrentFormChanged();
			}
			if (_upButton != null)
			{
				_upButton.Focus();
			}
		}

		private void CoerceCurrentFormForSA2Interfaces()
		{
			var teltaNexForm = CurrentForm.Form as TeltaNexFormBase;
			if (teltaNexForm != null)
			{
				teltaNexForm.IsFloating = false;
			}
		}

		/// <summary>
		/// The bottom history entry is never popped, so Back on a single entry only redisplays it.
		/// </summary>
		public void MoveBackwardInHistory(object sender, RoutedEventArgs e)
		{
			if (_historyStack.Count > 1)
			{
				_futureStack.Push(_historyStack.Pop());
			}

			PutCurrentFormInDisplayArea();
		}

		public void MoveForwardInHistory(object sender, RoutedEventArgs e)
		{
			if (_futureStack.Count > 0)
			{
				_historyStack.Push(_futureStack.Pop());
			}

			PutCurrentFormInDisplayArea();
		}

		/// <summary>
		/// Up goes through DisplayNewForm, so it pushes the parent as a new history entry and
		/// clears Forward history rather than popping. A form recorded with a null parent leaves
		/// the display unchanged.
		/// </summary>
		public void MoveUpInHistory(object sender, RoutedEventArgs e)
		{
			if (CurrentForm != null && _childParentRelationship.ContainsKey(CurrentForm))
			{
				FormProxy newForm = _childParentRelationship[CurrentForm];
				if (newForm != null)
				{
					if (_childParentRelationship.ContainsKey(newForm))
					{
						DisplayNewForm(newForm, _childParentRelationship[newForm]);
					}
					else
					{
						DisplayNewForm(newForm, null);
					}
				}
			}
		}

		/// <summary>
		/// Also wired to the Home button. The null entry is not pushed twice in a row, and the
		/// redisplay call finds null current and calls back here with _dontPushHome set, which only
		/// repeats the visual steps.
		/// </summary>
		public void MoveToHome(object sender, RoutedEventArgs e)
		{
			foreach (FrameworkElement element in _homePageControls)
			{
				element.Visibility = Visibility.Visible;
			}
			if (_formHostArea != null)
			{
				_formHostArea.Child = null;
			}

			if (!_dontPushHome)
			{
				if ((_historyStack.Count == 0) || (_historyStack.Peek() != null))
				{
					_historyStack.Push(null);
					ClearFutureHistory();
				}
				PutCurrentFormInDisplayArea();
			}
		}

		private void NavigationCombo_SelectionChanged(object sender, EventArgs e)
		{
			if (_navigatingFromComboBox)
			{
				return;
			}
			// The dictionary indexer needs the proxy to have a recorded parent; DisplayNewForm
			// adds one before any combo item for it can be created.
			FormProxy form = (_navigationCombo.SelectedItem as FormTitleStorage).FormProxy;
			FormProxy parent = _childParentRelationship[form];

			DisplayNewForm(form, parent);
		}

		/// <summary>
		/// Closes and disposes every form reachable from the history, Forward history and combo,
		/// empties them all, then leaves the home page as the single history entry.
		/// </summary>
		public void ClearHistory()
		{
			_childParentRelationship.Clear();
			foreach (FormProxy proxy in _historyStack)
			{
				if ((proxy != null) && (proxy.Form != null) && !proxy.Form.IsDisposed && !proxy.Form.Disposing)
				{
					proxy.Form.Close();
					proxy.Form.Dispose();
				}
			}
			_historyStack.Clear();
			ClearFutureHistory();
			_navigatingFromComboBox = true;
			if (_navigationCombo != null)
			{
				foreach (FormTitleStorage storage in _navigationCombo.Items)
				{
					if ((storage.FormProxy.Form != null) && !storage.FormProxy.Form.IsDisposed &&
					    !storage.FormProxy.Form.Disposing)
					{
						storage.FormProxy.Form.Close();
						storage.FormProxy.Form.Dispose();
					}
				}
				_navigationCombo.Items.Clear();
			}
			_navigatingFromComboBox = false;

			MoveToHome(null, null);
		}

		/// <summary>
		/// Forms still listed in the combo are not disposed, because selecting them there shows
		/// them again.
		/// </summary>
		private void ClearFutureHistory()
		{
			foreach (FormProxy proxy in _futureStack)
			{
				if ((proxy != null) && (proxy.Form != null) && !proxy.Form.IsDisposed && !proxy.Form.Disposing &&
				    !NavComboContains(proxy.Form))
				{
					proxy.Form.Close();
					proxy.Form.Dispose();
				}
			}
			_futureStack.Clear();
		}

		private bool NavComboContains(Form form)
		{
			if (_navigationCombo == null)
			{
				return false;
			}
			foreach (FormTitleStorage storage in _navigationCombo.Items)
			{
				if (storage.FormProxy.Form == form)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Requires both buttons to be set; the enabled states match the guards in
		/// MoveForwardInHistory and MoveBackwardInHistory.
		/// </summary>
		internal void SetNavButtonStates()
		{
			_fwdButton.IsEnabled = !(_futureStack.Count == 0);
			_backButton.IsEnabled = (_historyStack.Count > 1);
		}
	}
}

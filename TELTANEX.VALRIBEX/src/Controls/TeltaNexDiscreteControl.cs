namespace TELTANEX.VALRIBEX.Controls {
	#region Using Directives
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using TELTANEX.VALRIBEX.Utils;
	using SdStorage = TELTANEX.VALRIBEX.Storage;
	using Object = TELTANEX.VALRIBEX.Storage.Object;
	#endregion Using Directives

	/// <summary>
	/// Abstract class implementing behavior for controls which allow
	/// selection from a list of fixed options.
	/// </summary>
	public abstract class TeltaNexDiscreteControl : TeltaNexSVControl
	{
		#region Class Members
		/// <summary>An emmpty item list.  Used to clear contents of item list in editor</summary>
		protected static readonly DiscreteItem[] m_emptyList = {
		 new DiscreteItem("Empty Item",double.NegativeInfinity.ToString()),
		 new DiscreteItem("Empty Item",double.PositiveInfinity.ToString())};
		#endregion Class Members
		#region Class Statics
		/// <summary>constant used to denote unused state caches</summary>
		protected const float m_stateCacheUnused = -1f;
		#endregion Class Statics
		#region Instance Members
		/// <summary>Statevariable derived item list.  Used to initialize user list</summary>
		protected DiscreteItem[] m_svList;
		/// <summary>Effective list of item descriptions</summary>
		protected DiscreteItem[] m_useList;
		/// <summary>User selected item descriptions list</summary>
		protected DiscreteItem[] m_userList;
		protected bool m_updateLock;		// used to prevent re-entry of SelectChanged
		#endregion Instance Members
		#region Abstract Properties
		/// <summary>The index of the item currently selected in the control object</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)] public abstract int SelectedIndex { get; set; }
		/// <summary>Number of items in the control's virtual item list.  The items may not all be
		/// available for display.  The control object may have serial aspect to its selection</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)] public abstract int CtrlItemCount {get;}
		#endregion Abstract Properties
		#region Abstract Methods
		/// <summary>Allow derived control to refresh its combo list based on use list contents</summary>
		protected abstract void RefreshCtrlList();
		#endregion Abstract Methods
		#region Properties
		/// <summary>List of value and label description used to populate the combo box and provide label to text mapping</summary>
		[Category("\t\t\t\t\t\tParameters"),
			Description("The list of values and associated list entries."),
			PropertyOrder(200),
			DisplayName("ValueArray"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
			TypeConverter(typeof(ValueArrayCountConverter))]
		public DiscreteItem[] ValueArray {
			// This returns the effective list, which may be the one built from the parameter
			// rather than the user's.
			get { return m_useList; }
			set {
				m_userList = value;
				m_useList = m_userList;
				if(NeedsLocalization && (m_useList != null)){
					foreach(DiscreteItem item in m_useList){
						// When the label equals the value, both are formatted together so they
						// stay equal after localization.
						if((item.Label != null) && (item.Label == item.Value)){
							item.Label = FormatInCurrentLocale(item.Label);
							item.Value = item.Label;
						} else if(item.Value != null){
							item.Value = FormatInCurrentLocale(item.Value);
						}
					}
				}
				// Reloading with an empty or null user list falls back to the parameter's list.
				this.LoadList();
				InvalidateEx();
			}
		}
		/// <summary>Editor to allow selection of entries and options in user item description list</summary>
		[Editor("TELTANEX.VALRIBEX.Controls.DiscreteEditor", typeof(UITypeEditor)),
			Category("\t\t\t\t\t\tParameters"),
			PropertyOrder(210),
			DisplayName("Values List"),
			Description("The list of values and associated list entries."),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			TypeConverter(typeof(ThisDiscreteObjectCountConverter))]
		public TeltaNexDiscreteControl ThisDiscreteObject {
			// This property only hosts the list editor, which edits this control directly. Setting
			// it therefore just redraws.
			get { return this; }
			set { InvalidateEx(); }
		}
		#endregion Properties
		#region NonBrowsable Overrides
		/// <summary>HiddenProperties</summary>
		public override ArrayList HiddenProperties {
			get {
				ArrayList hideProps = base.HiddenProperties;
				// ValueArray is still saved, but it is kept out of the property grid in favour of
				// the editor entry.
				hideProps.Add("ValueArray");
				return hideProps;
			}
		}
		/// <summary>Factory hidden properties</summary>
		public override ArrayList FactoryHiddenProperties {
			get { ArrayList hProps = base.FactoryHiddenProperties;
				hProps.Add("ThisDiscreteObject");
				return hProps;}
		}
		#endregion NonBrowsable Overrides
		#region Control State
		/// <summary>read listitems from statevariable, if any and populate list</summary>
		public override void Attached() {
			// Resetting the caches makes the first value notification after attaching always
			// differ from the cache, so the selection is synced.
			foreach(StateVariableItem svi in _StateVariableItems){
				svi.stateCache = StateCacheUnused;
			}
			base.Attached();
		}
		/// <summary>Inherit from base then load list.</summary>
		public override void StateVariableAccessChanged() {
			base.StateVariableAccessChanged();
			LoadList();
		}
		/// <summary>Inherited SceneGraphObjectChild notification callback. re-populate the list from
		/// statevariable list and set control to selection indicated by state variable. Do not invalidate
		/// if selection is set to prevent re-entry</summary>
		public override void StateVariableValueChanged(Object obj, ushort svid) {
			if(IsReadable){
				bool invalidate = false;
				for(int ix = 0; ix < _StateVariableItems.Count;ix++){
					StateVariableItem svi = _StateVariableItems[ix];
					if((svi != null) && (svi.OBJ == obj) && (svi.svID == svid) && (svi.SV != null))
					{
						int sv_ix = FindStateIndex(svi);
						// -1 means both "not found" and an unused cache (-1f). So after a reset, a
						// value missing from the list leaves the selection and the cache
						// unchanged.
						if(sv_ix != svi.stateCache){
							svi.stateCache = sv_ix;  invalidate |= true;;
							// Only the first parameter moves the selection; the others just record
							// their index in their own cache.
							if(ix == 0){
								// The lock stops SelectChanged from writing the value back to the
								// parameter while the selection is only following it.
								m_updateLock = true;
								SelectedIndex = sv_ix;
								m_updateLock = false;
							}
						}
					}
				}
				if(invalidate) {InvalidateEx();}
			}
			base.StateVariableValueChanged(obj,svid);
		}
		/// <summary>Find SelectedIndex value in list corresponding to statevariable value</summary>
		protected int FindStateIndex(StateVariableItem svi) {
			SdStorage.eSvUnits un = this.GetSVUnits(svi.SV);
			string stvar = svi.SV.GetUnitString(un,Format,DisplayUnits);
			int sv_ix = -1;
			if((m_useList != null)&&(m_useList.Length > 0)) {
				for(int jx = 0; jx < m_useList.Length; jx++){
					try{
						// An entry the parameter cannot parse in its units throws, and that entry
						// is skipped rather than stopping the search.
						string use = svi.SV.ValidateUnitString(m_useList[jx].Value, un, Format);
						// There is no break, so if several entries match, the last one wins.
						if(use == stvar){sv_ix = jx;}
					}catch(Exception){}
				}
			}
			return sv_ix;
		}
		#endregion Control State
		#region Control Overrides
		#region Value and Unit Processing
		/// <summary>Convert list values on change</summary>
		protected override void ValueUnitChanged() {
			base.ValueUnitChanged();
			SdStorage.StateVariable sv1 = GetPrimarySV();
			if((m_useList == null)||(sv1 == null)) {return;} 
			SdStorage.eSvUnits un = this.GetSVUnits(sv1);
			foreach(DiscreteItem di in m_useList){
				di.Value = sv1.ConvertUnitStringTo(di.Value, un, Format);
			}
			// The user list now points to the converted array. A later LoadList or save then uses
			// the new units instead of the old values.
			m_userList = m_useList;
			this.RefreshCtrlList();
		}
		#endregion Value and Unit Processing
		#region Detach Processing
		/// <summary>Clear the state index list, inherit from base</summary>
		public override void Detach() {
			base.Detach();
			// The user list is restored before reloading. With no user list, LoadList finds no
			// parameter and keeps the current list.
			m_useList = m_userList;
			LoadList();
			// must not manipulate svList at this point because SV is deleted and this may fail
		}
		#endregion Detach Processing
		#region NonBrowsable Settings
		/// <summary>constant used to denote unused state caches</summary>
		[Browsable(false)]
		protected override float StateCacheUnused {
			get { return m_stateCacheUnused; }
		}
		#endregion NonBrowsable Settings
		#region Context Menu
		/// <summary>Adds the Mixed State Editor entry when writeable with multiple parameters</summary>
		public override void SetupContextMenu() {
			// The mixed editor is only offered when there is more than one parameter to set
			// separately and writing is allowed.
			if(IsWriteable && HasMultipleParameters) {
				ToolStripMenuItem tsmi;
				tsmi = new ToolStripMenuItem();
				tsmi.Text = "Mixed State Editor";
				tsmi.Click += new EventHandler(this.MixedStateEditor);
				_contexMenuStrip.Items.Add(tsmi);
			}
			base.SetupContextMenu ();
		}
		/// <summary>Called by context menu "Mixed State Editor" it popups PopupMVSliders
		/// to allow per SV states</summary>
		private void MixedStateEditor(object sender, EventArgs e) {
			PopupMVSliders psbe = new PopupMVSliders();
			psbe.StateVariableItems = this.StateVariableItems;
			psbe.CallingControl = this;
			psbe.ControlPreferrence = PreferredControl.COMBO;
			psbe.Generate();
			// The dialog is modal, so it is disposed only after the user closes it.
			psbe.ShowDialog();
			psbe.Dispose();
		}
		#endregion Context Menu
		#endregion Control Overrides
		#region Internal Methods
		#region Discrete List Processing
		/// <summary>Load list from SV and combine with user modification</summary>
		protected void LoadList() {
			SdStorage.StringData[] sdl = null;
			// Comparing by reference means assigning the shared two-item empty list sends the
			// control back to the parameter's own list, while a non-empty user list always wins
			// over the parameter.
			if((m_userList != null)&&(m_userList.Length > 0)&&(m_userList != m_emptyList)) {
				m_useList = m_userList;
			} else {
				SdStorage.StateVariable sv = GetPrimarySV();
				if(sv != null) {
					sdl = sv.GetList();
					if(sdl != null) {
						int count = sdl.Length;
						m_svList = new DiscreteItem[count];
						for(int ix = 0; ix < count; ix++) {
							m_svList[ix] = new DiscreteItem(sdl[ix].Label, sdl[ix].UnitString);
						}
						m_useList = m_svList;
					}
				}
			}
			RefreshCtrlList();
		}
		/// <summary>Share response to changes signaled bye combo box</summary>
		protected void SelectChanged(object sender, EventArgs e) {
			if(IsWriteable && !m_updateLock) {
				int ix = this.SelectedIndex;
				if((ix >= 0)&&(m_useList != null)&&(m_useList.Length > ix)) {
					if((_StateVariableItems != null) && (_StateVariableItems.Count > 0)) {
						foreach(StateVariableItem svi in _StateVariableItems){
							// Clearing the caches makes the value echoed back after this write
							// count as a change, so every control fed by these parameters resyncs.
							svi.stateCache = StateCacheUnused; // invalidate the associated state cache
						}
					}
					SVString = m_useList[ix].Value;
				}
			}
		}
		#endregion Discrete List Processing
		#region XmlSerialization
		/// <summary>Intercept tags to find use of custom lists</summary>
		public override void ReadComplexProperties(System.Xml.XmlTextReader r, string tag) {
			if((tag == "TeltaNexDiscreteControl") || (tag == "")) {
				int listLength = 0;  int index = -1;
				DiscreteItem[] items = null;
				while(r.Read()) {
					if((r.NodeType == System.Xml.XmlNodeType.Element) && (r.Name == "SVListOverride"))	{
						// The marker means the parameter's own list was in use. Its text and end
						// tag are skipped, and ValueArray is left untouched so LoadList rebuilds
						// from the parameter.
						r.Read(); if(r.NodeType != System.Xml.XmlNodeType.EndElement) {r.Read();}
						return;
					} else if(((r.Name == "UserList")&&r.IsEmptyElement)){
						break;
					} else if(r.NodeType == System.Xml.XmlNodeType.Element) {
						switch (r.Name) {
							case "UserList":
								// If Length is missing or not a number, it parses as 0, which
								// gives an empty array.
								int.TryParse(r.GetAttribute("Length"), out listLength);
								items = new DiscreteItem[listLength];
								break;
							case "StringList":
								// index starts at -1, so the pre-increment puts the first entry at
								// 0. Entries beyond Length do not fit the array.
								items[++index] = new DiscreteItem();
								items[index].Value = r.GetAttribute("Value");
								items[index].Label = r.GetAttribute("Label");
								break;
							// This form carries the value in a "String" attribute instead of
							// "Value"; both forms load into the same items.
							case "StringItem":
								items[++index] = new DiscreteItem();
								items[index].Value = r.GetAttribute("String");
								items[index].Label = r.GetAttribute("Label");
								break;
						}
					} else if((r.NodeType == System.Xml.XmlNodeType.EndElement)&& (r.Name == "UserList")) {
						break;
					}
				}
				ValueArray = items;
			} else {
				base.ReadComplexProperties(r,tag);
			}
		}
		/// <summary>Add custom lists as complicated properties</summary>
		public override void WriteComplexProperties(System.Xml.XmlTextWriter w) {
			if((m_useList != null)&&(m_useList.Length > 0)) {
				w.WriteStartElement("ComplexProperties");
				w.WriteAttributeString("Tag","TeltaNexDiscreteControl");
				// When the list comes from the parameter, only a marker is written, so the list is
				// rebuilt from the parameter on load.
				if((m_svList == m_useList)&&(m_svList != null)&&(m_svList.Length > 0)) {
					w.WriteElementString("SVListOverride","true");
				} else if((m_userList == m_useList)&&(m_userList != null)&&(m_userList.Length > 0)) {
					w.WriteStartElement("UserList");
					w.WriteAttributeString("Length",m_userList.Length.ToString());
					foreach(DiscreteItem item in m_userList) {
						w.WriteStartElement("StringList");
						string cloc;
						// Entries whose label equals their value are written with one formatted
						// string for both. This keeps them equal for the matching check when read
						// back.
						if(item.Value == item.Label) {
							cloc = FormatInCurrentLocale(item.Value);
							w.WriteAttributeString("Value", cloc);
							w.WriteAttributeString("Label", cloc);
						} else {
							w.WriteAttributeString("Value", FormatInCurrentLocale(item.Value));
							w.WriteAttributeString("Label",item.Label);
						}
						w.WriteEndElement();
					}
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
			base.WriteComplexProperties(w);
		}
		#endregion XmlSerialization
		#endregion Internal Methods
	}
}

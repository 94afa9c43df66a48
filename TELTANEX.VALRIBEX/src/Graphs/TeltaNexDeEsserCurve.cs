/*
 * Draws and edits one de-esser band on an EQ-style graph: a filled response curve, a single
 * frequency nub dragged left and right, and an optional label. The active flag, filter type,
 * frequency and Q live in local fields mirrored to state variables reached through this curve's
 * state variable items. Setters write the primary item's SV and then update its shadow items,
 * while StateVariableValueChanged reads changed SVs back into per-item state caches and, for
 * primaries, into the fields. Attached resets those caches to -1 so the next notification
 * refreshes every value, and MixedState compares the caches across items. Parameters groups the
 * flat item list into per-band parameter objects and flattens them back, AssessControlAttachMode
 * reports missing or broken items through a shared alert builder, and ReadProperties and
 * WriteProperties persist the four fields in a hashtable.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Handles one de-esser band as a curve with a single nub: property setters push values out to
	/// state variables, StateVariableValueChanged pulls them back, and the drawing and hit-test
	/// overrides below render and edit that one band.
	/// </summary>
	public class TeltaNexDeEsserCurve : TeltaNexEQCurve
	{
		/// <summary>
		/// Fallback frequency used by the constructor and by ResetCurve when no frequency SV
		/// supplies a default.
		/// </summary>
		protected const double DEFAULT_FREQUENCY = 800F;
		protected const FilterType DEFAULT_FILTER_TYPE = FilterType.HighPassButterworth_12db;
		/// <summary>
		/// Evaluates to 4.0; ResetCurve falls back to it when no Q SV is found.
		/// </summary>
		protected const double DEFAULT_Q = (1.0 / (1.0 / 4.0));
		// cached values for SV's or control values ( -1 indicates SV not in EI yet )
		protected const float _activeStateCacheUnused = -1.0F;
		protected const float _frequencyStateCacheUnused = -1.0F;
		protected const float _filterTypeStateCacheUnused = -1.0F;
		protected const float _qStateCacheUnused = -1.0F;
		private double _frequency;
		/// <summary>
		/// Gain whose y position places the nub in DrawNubs and the label in DrawLabels;
		/// PointOnNubs hit-tests the nub at 0 gain instead.
		/// </summary>
		private double _gain;
		private FilterType _filterType;
		// Q
		private double _Q;
		/// <summary>
		/// Current nub: Which nub has the mouse down?
		/// </summary>
		protected SelectedNub _selectedNub;
		/// <summary>
		/// Over nub: Which nub does the mouse cursor hover over?
		/// </summary>
		protected SelectedNub _overNub;
		/// <summary>
		/// Only one nub exists; PointOnNubs writes it to _selectedNub when latching a press and to
		/// _overNub on every test, and Drag acts only while FREQUENCY_NUB is selected.
		/// </summary>
		public enum SelectedNub
		{
			NONE = 0,
			FREQUENCY_NUB = 1,
		}
		/// <summary>
		/// Frequency and Q go straight to their fields, while Filter passes through its setter; if
		/// the parent graph is in design mode that setter returns at once and _filterType keeps its
		/// type default.
		/// </summary>
		public TeltaNexDeEsserCurve() : base()
		{
			this._curveType = TeltaNexCurveType.DEESSER;
			this._frequency = TeltaNexDeEsserCurve.DEFAULT_FREQUENCY;
			Filter = TeltaNexDeEsserCurve.DEFAULT_FILTER_TYPE;
			this._Q = TeltaNexDeEsserCurve.DEFAULT_Q;
		}
		/// <summary>
		/// Builds a copy whose state variable items and parameter groups are new objects, while the
		/// parent graph, parent channel and Site references are shared with the source.
		/// </summary>
		public TeltaNexDeEsserCurve(TeltaNexDeEsserCurve curve) : base()
		{
			this.Height = curve.Height;
			this.Width = curve.Width;
			this.Active = curve.Active;
			this.BandNumber = curve.BandNumber;
			this.BlockLabel = curve.BlockLabel;
			this._frequency = curve.Frequency;
			this._channelNumber = curve._channelNumber;
			FilterMath.InitFilterSpecs();
			this._curveType = curve.CurveType;
			this.CurveLabel = curve.CurveLabel;
			this.CurveIndex = curve.CurveIndex;
			this.Site = curve.Site;
			this.Filter = curve.Filter;
			this._parentChannel = curve._parentChannel;
			this.ParentGraph = curve.ParentGraph;
			// Filter and Q above run their setters before this curve's own item copies are
			// assigned below.
			this.Q = curve.Q;
			this.ResetParamString = curve.ResetParamString;
			this._selectedNub = curve._selectedNub;

			// copy SV items
			int i = 0;
			// Each item is rebuilt with new StateVariableItem(svi), giving the copy its own item
			// objects.
			StateVariableItem[] svis = new StateVariableItem[curve.StateVariableItems.Length];
			foreach (StateVariableItem svi in curve.StateVariableItems) {
				svis[i++] = new StateVariableItem(svi);
			}
			this.StateVariableItems = svis;

			// copy parameters
			i = 0;
			// curve.Parameters is rebuilt from the source's items by its getter and is null when
			// the source has none; when present, its copied groups replace the item array assigned
			// above through the Parameters setter, which also runs InitStateVariableItem on each.
			if (curve.Parameters != null) {
				DeEsser_Params[] objs = new DeEsser_Params[curve.Parameters.Length];
				foreach (DeEsser_Params param in curve.Parameters) {
					objs[i++] = new DeEsser_Params(param);
				}
				this.Parameters = objs;
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override double Version { get { return 1.0F; } }

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override string HappyClassName
		{
			get { return "Curve - DeEsser"; }
		}

		public override WidgetCollaborationType CollaborationType { get { return WidgetCollaborationType.DE_ESSER; } }

		#region Property implementations
		[
		Category("Filter Values"),
		DefaultValue(true),
		PropertyOrder(150),
		DisplayName("Active"),
		Description("Is this DeEsser band enabled?")
		]
		public override bool Active
		{
			get { return _active; }
			set {
				// In design mode the value is dropped and no redraw happens; the same guard opens
				// each setter below.
				if (this.ParentGraphInDesignMode) return;
				StateVariableItem svi = this.GetPrimarySVItem((ushort)DeEsserIndex.ACTIVE);
				// When the primary item exists but has no SV, or its SV isn't an active-state SV,
				// _active stays as it was and only the redraw runs.
				if (svi != null) {
					if (svi.SV != null && svi.SV is IHProActiveSV) {
						_active = value;  // picks up correct active state immediately
						IHProActiveSV ias = (IHProActiveSV)svi.SV;
						ias.Active = (value);
						_active = value;  // maybe redundant
						svi.SV.FireChangeNotification(this, eSvChangeType.eSubtype);
						// set other shadow SV's
						foreach (StateVariableItem s in this._StateVariableItems) {
							// Shadows are the other items sharing the primary's nubIdx; each gets
							// the same value and its own change notification so every linked SV
							// agrees.
							if (s.nubIdx == svi.nubIdx && s != svi && s.SV != null && s.SV is IHProActiveSV) {
								IHProActiveSV ias2 = (IHProActiveSV)s.SV;
								ias2.Active = (value);
								s.SV.FireChangeNotification(this, eSvChangeType.eSubtype);
							}
						}
					}
				}
				else {
					// No active item yet (a copy being made, or a curve not attached): the field
					// alone keeps the state.
					_active = value;
				}
				this.InvalidateHelper();
			}
		}

		[
		DefaultValue(FilterType.HighPassShelf_6db),
		TypeConverter(typeof(SlopeTypeConverter)),
		Category("Filter"),
		PropertyOrder(110),
		DisplayName("Filter Type"),
		Description("The type of filter for this DeEsser band.")
		]
		public FilterType Filter
		{
			set {
				if (this.ParentGraphInDesignMode) return;
				// The field is set first so it holds the value even when no filter-type item is
				// attached yet.
				this._filterType = value;
				StateVariableItem svi = this.GetPrimarySVItem((ushort)DeEsserIndex.FILTER_TYPE);
				if (svi != null) {
					if (svi.SV != null && svi.SV is IHProFilterTypeSV) {
						IHProFilterTypeSV fsv = (IHProFilterTypeSV)svi.SV;
						fsv.Filter = (value);
						// Reading the value back makes the field match what the SV actually holds.
						this._filterType = fsv.Filter; // redundant assignment?
						this.UpdateShadowSVs(svi);
					}
				}
				this.InvalidateHelper();
			}
			get { return this._filterType; }
		}

		[
		Description("The frequency for the DeEsser filter."),
		DefaultValue(400),
		Category("Filter"),
		PropertyOrder(120),
		DisplayName("Frequency")
		]
		public double Frequency
		{
			set {
				if (this.ParentGraphInDesignMode) return;
				StateVariableItem svi = this.GetPrimarySVItem((ushort)DeEsserIndex.FREQUENCY);
				// The value is taken when there is no item, no SV or a writeable SV; a read-only
				// SV drops it, yet the curve still redraws.
				if (svi == null || svi.SV == null || svi.SV.IsWriteable) {
					this._frequency = value;  // do it here in case no SV->ParamSpace->Database->... hookups exist

					if (svi != null && svi.SV != null) {
						svi.SV.UnitValue = value;
						this._frequency = svi.SV.UnitValue; // redundant assignment?
						this.UpdateShadowSVs(svi);
					} else {
						// With no attached SV the value round-trips through the graph's shared
						// static frequency SV, so the field gets whatever that SV hands back.
						TeltaNexEQGraph._bogusFreqSV.UnitValue = value;
						this._frequency = TeltaNexEQGraph._bogusFreqSV.UnitValue;
					}
				}
				this.InvalidateHelper();
			}
			get { return this._frequency; }
		}

		[
		PropertyOrder(150),
		DefaultValue(10),
		Category("Filter"),
		DisplayName("Q"),
		Description("Width of the DeEsser curve.")
		]
		public double Q
		{
			set {
				if (this.ParentGraphInDesignMode) return;
				// Unlike Frequency there is no writeable check; the field is set, then replaced by
				// the SV's read-back value when an SV exists.
				this._Q = value;
				StateVariableItem svi = this.GetPrimarySVItem((ushort)DeEsserIndex.Q);
				if (svi != null && svi.SV != null) {
					svi.SV.UnitValue = value;
					this._Q = svi.SV.UnitValue; // redundant assignment?
					this.UpdateShadowSVs(svi);
				}
				this.InvalidateHelper();
			}
			get { return this._Q; }
		}

		[Browsable(false)]
		public SelectedNub CurrentNub { get { return this._selectedNub; } }
		[Browsable(false)]
		public SelectedNub OverNub { get { return this._overNub; } }

		[Browsable(false)]
		public override ArrayList FactoryHiddenProperties
		{
			// Adds Parameters to the base list of property names hidden by the factory.
			get { ArrayList ret = base.FactoryHiddenProperties;
				ret.Add("Parameters");
				return ret;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override GraphParamBase[] Parameters
		{
			get {
				// With no items there are no groups, and the copy constructor skips its parameter
				// copy on this null.
				if (this._StateVariableItems == null || this._StateVariableItems.Count == 0) {
					return null;
				}

				int i, numObjects = 0;
				DeEsser_Params ret_el;

				// The first item with a NubID other than NONE names the group leader, and the
				// number of groups is the number of items with that NubID. Example: items Active,
				// Filter, Freq, Q, Active, Filter, Freq, Q give leader ACTIVE and two groups.
				DeEsserIndex cur_i = DeEsserIndex.NONE;
				for (i = 0; i < this._StateVariableItems.Count; i++) {
					StateVariableItem l_svi = (StateVariableItem)this._StateVariableItems[i];
					DeEsserIndex l_i = (DeEsserIndex)l_svi.NubID;
					if (cur_i == DeEsserIndex.NONE) cur_i = l_i;
					if (l_i == cur_i && l_i != DeEsserIndex.NONE) numObjects++;
				}

				DeEsser_Params[] ret = new DeEsser_Params[numObjects];
				int numFound = 0;
				ret_el = null;
				for (i = 0; i < this._StateVariableItems.Count; i++) {
					StateVariableItem l_svi = (StateVariableItem)this._StateVariableItems[i];
					DeEsserIndex l_i = (DeEsserIndex)l_svi.NubID;
					// Each leader starts a new group, and the items after it, up to the next
					// leader, fill that group's slots by NubID.
					if (cur_i == l_i) {
						ret_el = new DeEsser_Params();
						ret[numFound] = ret_el;
						numFound++;
					}
					switch (l_svi.NubID) {
					case (ushort)DeEsserIndex.ACTIVE:
						ret_el._ActiveSVI = l_svi;
						break;
					case (ushort)DeEsserIndex.FILTER_TYPE:
						ret_el._FilterTypeSVI = l_svi;
						break;
					case (ushort)DeEsserIndex.FREQUENCY:
						ret_el._FrequencySVI = l_svi;
						break;
					case (ushort)DeEsserIndex.Q:
						ret_el._QSVI = l_svi;
						break;
					default:
						break;
					}
				}
				return ret;
			}
			set {
				// A null array clears all items.
				if (value == null) {
					this.StateVariableItems = null;
					return;
				}
				// count the actual number of SVI's, and create a collection big enough to hold them
				int numSVIs = 0, i;
				DeEsser_Params tmp;
				for (i = 0; i < value.Length; i++) {
					tmp = (DeEsser_Params)value[i];
					if (tmp._ActiveSVI != null && tmp._ActiveSVI.ParamID != 0xFFFF) ++numSVIs;
					if (tmp._FilterTypeSVI != null && tmp._FilterTypeSVI.ParamID != 0xFFFF) ++numSVIs;
					if (tmp._FrequencySVI != null && tmp._FrequencySVI.ParamID != 0xFFFF) ++numSVIs;
					if (tmp._QSVI != null && tmp._QSVI.ParamID != 0xFFFF) ++numSVIs;
				}

				StateVariableItem[] svis = new StateVariableItem[numSVIs];
				numSVIs = 0;

				// add the SVI's
				for (i = 0; i < value.Length; i++) {
					DeEsser_Params tmp2 = (DeEsser_Params)value[i];
					if (tmp2._ActiveSVI != null && tmp2._ActiveSVI.ParamID != 0xFFFF)
						svis[numSVIs++] = tmp2._ActiveSVI;
					if (tmp2._FilterTypeSVI != null && tmp2._FilterTypeSVI.ParamID != 0xFFFF)
						svis[numSVIs++] = tmp2._FilterTypeSVI;
					if (tmp2._FrequencySVI != null && tmp2._FrequencySVI.ParamID != 0xFFFF)
						svis[numSVIs++] = tmp2._FrequencySVI;
					if (tmp2._QSVI != null && tmp2._QSVI.ParamID != 0xFFFF)
						svis[numSVIs++] = tmp2._QSVI;
				}
				// Items are initialised before being assigned, so the StateVariableItems setter
				// and the attach assessment it triggers see initialised items.
				for (i = 0; i < numSVIs; i++) {
					this.InitStateVariableItem(svis[i]);
				}
				this.StateVariableItems = svis;
			}
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		, Browsable(false)
		]
		public override StateVariableItem[] StateVariableItems
		{
			get { return base.StateVariableItems; }
			set {
				base.StateVariableItems = value;
				// Any change of items makes the parent graph re-run its attach assessment.
				if (this._parentGraph != null) this._parentGraph.AssessControlAttachMode();
			}
		}

		#endregion Property implementations

		#region Load & Save Routines

		public override void Attached()
		{
			// Skipped while initialisation is in progress.
			if (this._inInitialization) return;
			// mark as uninitialized to ensure setting of property SV values to UI/UX controls
			foreach (StateVariableItem svi in this._StateVariableItems) {
				if (svi == null) continue;
				switch (svi.nubIdx) {
				case (ushort)DeEsserIndex.ACTIVE:
				case (ushort)DeEsserIndex.FILTER_TYPE:
				case (ushort)DeEsserIndex.FREQUENCY:
				case (ushort)DeEsserIndex.Q:
					svi.stateCache = TeltaNexDeEsserCurve._activeStateCacheUnused;
					break;
				}
			}
			base.Attached();

			this.InvalidateHelper();
		}

		#endregion Load & Save Routines

		#region ISVStateChange Members

		public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
		{
			// First pass: the first item found for each NubID is the primary, and only a primary
			// may update the curve's own field; the others are shadows whose caches still track
			// their SVs.
			StateVariableItem sviActiveSVI = null, sviFreqSVI = null, sviFilterSVI = null, sviQSVI = null;
			bool changed = false;  // set if any of the values refresh in the control
			float tmpCache;
			foreach (StateVariableItem l_svi in this._StateVariableItems) {
				if (l_svi == null) continue;
				ushort l_nubID = l_svi.NubID;
				switch (l_nubID) {
				case (ushort)DeEsserIndex.ACTIVE:
					if (sviActiveSVI == null) sviActiveSVI = l_svi;
					break;
				case (ushort)DeEsserIndex.FILTER_TYPE:
					if (sviFilterSVI == null) sviFilterSVI = l_svi;
					break;
				case (ushort)DeEsserIndex.FREQUENCY:
					if (sviFreqSVI == null) sviFreqSVI = l_svi;
					break;
				case (ushort)DeEsserIndex.Q:
					if (sviQSVI == null) sviQSVI = l_svi;
					break;
				}
			}

			// standard update scheme is to go through all shadow SV's looking for a match
			foreach (StateVariableItem svi in this._StateVariableItems) {
				if (svi == null)
					continue;
				// Only items bound to the changed object and SV id are checked; an item whose
				// cache already equals the new value counts as no change.
				if (svi.OBJ == obj && svi.svID == svid) {
					if (svi.SV == null)
						continue;
					switch (svi.nubIdx) {
					case (ushort)DeEsserIndex.ACTIVE:
						if (!(svi.SV is IHProActiveSV)) break;
						IHProActiveSV active = (IHProActiveSV)svi.SV;
						bool isActive = active.Active;
						// Active is cached as 1 or 0 and the filter type as its enum number, so
						// both compare against the float cache.
						tmpCache = isActive ? 1.0F : 0.0F;

						if (svi.stateCache != tmpCache) {
							svi.stateCache = tmpCache;
							changed = true;
							if (svi == sviActiveSVI) _active = isActive;
						}
						break;
					case (ushort)DeEsserIndex.FILTER_TYPE:
						if (!(svi.SV is IHProFilterTypeSV)) break;
						IHProFilterTypeSV filt = (IHProFilterTypeSV)svi.SV;
						FilterType filtType = filt.Filter;
						tmpCache = (int)filtType;

						if (svi.stateCache != tmpCache) {
							svi.stateCache = tmpCache;
							changed = true;
							if (svi == sviFilterSVI) this._filterType = filtType;
						}
						break;
					case (ushort)DeEsserIndex.FREQUENCY:
						// Frequency and Q are cached by UnitPosition, but the field takes
						// UnitValue; a change in position is what triggers the update.
						tmpCache = (float)svi.SV.UnitPosition;

						if (svi.stateCache != tmpCache) {
							svi.stateCache = tmpCache;
							changed = true;
							if (svi == sviFreqSVI) this._frequency = svi.SV.UnitValue;
						}
						break;
					case (ushort)DeEsserIndex.Q:
						tmpCache = (float)svi.SV.UnitPosition;

						if (svi.stateCache != tmpCache) {
							svi.stateCache = tmpCache;
							changed = true;
							if (svi == sviQSVI) this._Q = svi.SV.UnitValue;
						}
						break;
					}
				}
			}

			// The curve redraws only if at least one cache moved.
			if (changed)
				this.InvalidateHelper();
		}

		/// <summary>
		/// Appends one message to the shared alert builder, separated from earlier text by a line
		/// break. Example: curve index 2 with no label, channel number 0 with no label, which
		/// "frequency" and what "unattached" give "DeEsser frequency param on curve 3 on filter 1
		/// is unattached."
		/// </summary>
		private void FormatAlertAttachMessage(string which, string what)
		{
			if (TeltaNexSVControl.s_alertBuilder.Length > 0)
				TeltaNexSVControl.s_alertBuilder.AppendLine();
			TeltaNexSVControl.s_alertBuilder.Append("DeEsser ");
			TeltaNexSVControl.s_alertBuilder.Append(which);
			TeltaNexSVControl.s_alertBuilder.Append(" param on curve ");
			if (this._curveLabel != null) TeltaNexSVControl.s_alertBuilder.Append(this._curveLabel.ToString());
			else TeltaNexSVControl.s_alertBuilder.Append((this._curveIndex + 1).ToString());
			if (this.ParentChannel != null) {
				TeltaNexSVControl.s_alertBuilder.Append(" on filter ");
				if (this.ParentChannel.ChannelLabel != null) TeltaNexSVControl.s_alertBuilder.Append(this.ParentChannel.ChannelLabel);
				else TeltaNexSVControl.s_alertBuilder.Append(this.ParentChannel.ChannelNumber + 1);
			}
			TeltaNexSVControl.s_alertBuilder.Append(" is ");
			TeltaNexSVControl.s_alertBuilder.Append(what);
			TeltaNexSVControl.s_alertBuilder.Append(".");
		}

		public override void AssessControlAttachMode()
		{
			// Starts as Attached and each failed check below lowers it; Detached from the final
			// loop wins over Unattached.
			this._controlAttachMode = ControlAttachMode.Attached;
			// In dev studio mode only an empty item list matters, and no alert text is written.
			if (this.InDevStudioMode) {
				if (this._StateVariableItems == null || this._StateVariableItems.Count == 0)
					this._controlAttachMode = ControlAttachMode.Unattached;
				return;
			}
			// Active isn't required: only missing filter type, frequency or Q primaries mark the
			// curve Unattached, each adding its own alert message.
			if (this.GetPrimarySVItem((ushort)DeEsserIndex.FILTER_TYPE) == null) {
				this.FormatAlertAttachMessage("filter type", "unattached");
				this._controlAttachMode = ControlAttachMode.Unattached;
			}
			if (this.GetPrimarySVItem((ushort)DeEsserIndex.FREQUENCY) == null) {
				this.FormatAlertAttachMessage("frequency", "unattached");
				this._controlAttachMode = ControlAttachMode.Unattached;
			}
			if (this.GetPrimarySVItem((ushort)DeEsserIndex.Q) == null) {
				this.FormatAlertAttachMessage("q", "unattached");
				this._controlAttachMode = ControlAttachMode.Unattached;
			}
			// an SVI without an SV is no longer valid, so the curve is detached
			foreach (StateVariableItem svi in this._StateVariableItems) {
				if (svi.SV == null) {
					switch (svi.nubIdx) {
					case (ushort)DeEsserIndex.FILTER_TYPE:
						this.FormatAlertAttachMessage("filter type", "no longer valid");
						break;
					case (ushort)DeEsserIndex.FREQUENCY:
						this.FormatAlertAttachMessage("frequency", "no longer valid");
						break;
					case (ushort)DeEsserIndex.Q:
						this.FormatAlertAttachMessage("q", "no longer valid");
						break;
					}
					this._controlAttachMode = ControlAttachMode.Detached;
				}
			}
		}

		#endregion ISVStateChange Members

		#region TeltaNexCurve Functions

		public override void ResetCurve()
		{
			// hook into STORAGE METADATA to find the default values of the graph
			StateVariable sv = null;
			// Defaults come from each primary SV's DefaultValue converted to a unit value; the
			// filter-type default is cast through int to the enum.
			sv = this.GetPrimarySV((ushort)DeEsserIndex.FILTER_TYPE);
			if (sv != null) this.Filter = (FilterType)(int)sv.ValueToUnitValue(sv.DefaultValue);
			else this.Filter = TeltaNexDeEsserCurve.DEFAULT_FILTER_TYPE;
			sv = this.GetPrimarySV((ushort)DeEsserIndex.FREQUENCY);
			if (sv != null) this.Frequency = sv.ValueToUnitValue(sv.DefaultValue);
			else this.Frequency = TeltaNexDeEsserCurve.DEFAULT_FREQUENCY;
			sv = this.GetPrimarySV((ushort)DeEsserIndex.Q);
			if (sv != null) this.Q = sv.ValueToUnitValue(sv.DefaultValue);
			else this.Q = TeltaNexDeEsserCurve.DEFAULT_Q;
			// deselect the curve in the parent graph
			if (this.IsSelected && this._parentGraph != null)
				this._parentGraph.SetSelectedCurve(this.BandNumber, this.ChannelNumber, null);
			// set member variables to same thing
			this.Active = false;
			this.IsSelected = false;
		}

		/// <summary>
		/// Determine if this curve has a mixed state by checking whether the state cache of any dependent SVI's
		/// conflict with each other (other that useless '-1' values)
		/// </summary>
		[Browsable(false)]
		public override bool MixedState
		{
			get {
				if (this._StateVariableItems == null || this._StateVariableItems.Count == 0)
					return false;

				// Per kind, the first item whose cache isn't -1 sets the reference, and any later
				// item of that kind whose cache differs from the reference makes the state mixed.
				// Example: frequency caches 0.5 and 0.5 give false; 0.5 and 0.7 give true.
				float active = -1.0F, filter = -1.0F, freq = -1.0F, q = -1.0F;
				foreach (StateVariableItem svi in this._StateVariableItems) {
					if (svi == null)
						continue;
					switch (svi.NubID) {
					case ((ushort)DeEsserIndex.ACTIVE):
						if (svi.stateCache != TeltaNexDeEsserCurve._activeStateCacheUnused && active == TeltaNexDeEsserCurve._activeStateCacheUnused) {
							active = svi.stateCache;
						} else if (svi.stateCache != active) {
							return true;
						}
						break;
					case ((ushort)DeEsserIndex.FILTER_TYPE):
						if (svi.stateCache != TeltaNexDeEsserCurve._filterTypeStateCacheUnused && filter == TeltaNexDeEsserCurve._filterTypeStateCacheUnused) {
							filter = svi.stateCache;
						} else if (svi.stateCache != filter) {
							return true;
						}
						break;
					case ((ushort)DeEsserIndex.FREQUENCY):
						if (svi.stateCache != TeltaNexDeEsserCurve._frequencyStateCacheUnused && freq == TeltaNexDeEsserCurve._frequencyStateCacheUnused) {
							freq = svi.stateCache;
						} else if (svi.stateCache != freq) {
							return true;
						}
						break;
					case ((ushort)DeEsserIndex.Q):
						if (svi.stateCache != TeltaNexDeEsserCurve._qStateCacheUnused && q == TeltaNexDeEsserCurve._qStateCacheUnused) {
							q = svi.stateCache;
						} else if (svi.stateCache != q) {
							return true;
						}
						break;
					}
				}

				return false;
			}
		}

		public override double ComputeGain(double frequency)
		{
			// Second-order Butterworth high-pass magnitude, 1/sqrt(1+(fc/f)^4). Example: fc 800
			// and f 800 give 1/sqrt(2), about 0.707; f 1600 gives 1/sqrt(1.0625), about 0.970.
			if (this._filterType == FilterType.HighPassButterworth_12db)
				return	1.0 / System.Math.Sqrt(1.0 + Math.Pow(this._frequency / frequency, 4.0));

			// DeEsser HPF2 is special filter
			double tmp1 = this._frequency * this._frequency * frequency * frequency;
			double tmp2 = tmp1 / (this._Q * this._Q);
			double tmp3 = Math.Pow(frequency, 4.0) - 2.0 * tmp1 + Math.Pow(this._frequency, 4.0) + tmp2;

			return System.Math.Sqrt(tmp2 / tmp3);
		}

		public override bool PointOnCurve(int xx, int yy)
		{
			if (this.ParentGraphInDesignMode) return false;

			// make sure not outside range of curve
			double freq = this._parentGraph.ConvertXToFreq(xx);
			double dbGain = this.ComputeGainDB(freq);
			float y = this._parentGraph.ConvertGainToY(dbGain);
			float bottom = this._parentGraph.ConvertGainToY(this._parentGraph.MinGain);

			if (yy > y && yy < bottom)
				return true;

			return false;
		}

		public override bool PointOnNubs(int X, int Y, bool latch)
		{
			if (!this.ShouldDrawNubs())
				return false;
			// check center nub
			float d = this._parentGraph.NubDiameterEx;
			float dd = d / 2;
			float xx = dd * dd;
			float x = this._parentGraph.ConvertFreqToX(this._frequency);
			float y = this._parentGraph.ConvertGainToY(0.0);
			float yConvert = x - X;
			float xConvert = y - Y;
			if (yConvert * yConvert + xConvert * xConvert < xx) {
				if (latch) this._selectedNub = SelectedNub.FREQUENCY_NUB;
				this._overNub = SelectedNub.FREQUENCY_NUB;
				return true;
			}

			// A miss clears the hover nub, and clears the selection only when latching.
			if (latch) this._selectedNub = SelectedNub.NONE;
			this._overNub = SelectedNub.NONE;
			return false;
		}

		public override void Drag(int X, int Y)
		{
			if (this._parentGraph == null)
				return;

			// Only horizontal movement matters: X maps to a frequency that goes through the
			// Frequency setter, so SV writes and the redraw follow; Y is ignored.
			if (this._selectedNub == SelectedNub.FREQUENCY_NUB) {
				// left-right
				this.Frequency = this._parentGraph.ConvertXToFreq(X);
				if (this.ParentGraphInDesignMode) this.RefreshPropertyGrid("Frequency");
			}
		}
		#endregion TeltaNexCurve Functions

		#region drawing

		/// <summary>
		/// Builds Width + 1 curve points, one per pixel column offset by Location, each at its gain
		/// in dB plus the channel's bandpass gain, then two bottom corners that close the polygon.
		/// Example: Width 200 gives 201 curve points plus 2 corners, filling all 203 slots of
		/// _points.
		/// </summary>
		public override void Draw(Graphics graphGr)
		{
			// build point array
			if (this._points == null || this._points.Length != this.Width + 3)
				this._points = new PointF[this.Width + 3];
			double bp_gain = 0.0;
			if (this._parentChannel != null) bp_gain = this._parentChannel.BandpassGain;
			float bottom = this._parentGraph.ConvertGainToY(this._parentGraph.MinGain);
			int i = 0;
			// The column nearest the centre frequency is evaluated at Frequency itself rather than
			// its pixel's converted frequency, so the response at the centre lands on the drawn
			// curve exactly.
			int eval_x = (int)System.Math.Round((double)this._parentGraph.ConvertFreqToX(this.Frequency));
			for (int x = 0; x <= this.Width; x++) {
				double dbGain;
				if (x == eval_x) {
					dbGain = this.ComputeGainDB(this.Frequency) + bp_gain;
				} else {
					dbGain = this.ComputeGainDB(this._parentGraph.ConvertXToFreq(x)) + bp_gain;
				}

				float y = this._parentGraph.ConvertGainToY(dbGain);
				this._points[i].X = (float)(x + this.Location.X);
				this._points[i].Y = y + this.Location.Y;
				i++;
			}

			this._points[i].X = (float)(this.Width + this.Location.X);		// right corner
			this._points[i].Y = bottom + this.Location.Y;
			this._points[i + 1].X = (float)(this.Location.X);	// left corner
			this._points[i + 1].Y = bottom + this.Location.Y;		// bottom of graph

			Color curveColor = this.AdjustColorReguardless(this._color, this.ColorMatrix);
			SolidBrush brush = new SolidBrush(curveColor);

			// The fill copy has i + 2 points, which equals the full length of _points.
			PointF[] fillPolyPts = new PointF[i + 2];
			for (int j = 0; j < i + 2; j++)
				fillPolyPts[j] = this._points[j];

			graphGr.FillPolygon(brush, fillPolyPts);
			brush.Dispose();
		}

		protected bool ShouldDrawNubs()
		{
			if (this._parentGraph == null)
				return false;

			bool drawNubs = true;
			// An unrecognised mode leaves the default true.
			switch (this._parentGraph.NubDrawDeWhen) {
			case NubDrawWhen.NEVER:
				drawNubs = false;
				break;
			case NubDrawWhen.SELECTED:
				drawNubs = this.IsSelected;
				break;
			case NubDrawWhen.ACTIVE:
				drawNubs = this.Active;
				break;
			case NubDrawWhen.ALWAYS:
				drawNubs = true;
				break;
			}

			return drawNubs;
		}

		public override void DrawNubs(Graphics graphGr)
		{
			if (!this.ShouldDrawNubs())
				return;

			int xOffset = this._parentGraph != null ? this._parentGraph.MarginWidth : 0;
			int yOffset = this._parentGraph != null ? this._parentGraph.MarginHeight : 0;

			Color color = this.AdjustColor(this._color, this.ColorMatrix);
			Pen pen = new Pen(color, 1F);
			Color backColor = this._parentGraph.BackColor;
			// A 2.5 px halo in the background colour at alpha 190 is drawn first, then the 1 px
			// curve-colour outline on top, so the nub stands out from the curve beneath it.
			Color halo = Color.FromArgb(190, (int)backColor.R, (int)backColor.G, (int)backColor.B);
			Pen pen2 = new Pen(halo, 2.5F);
			float nubDiameter;
			// Selected curves use NubDiameterEx, others NubDiameter; the shape is centred on the
			// nub by offsetting half the diameter, with the graph margins added.
			if (this.IsSelected == true) {
				nubDiameter = this._parentGraph.NubDiameterEx;
			} else {
				nubDiameter = this._parentGraph.NubDiameter;
			}
			float offset = nubDiameter / 2;
			float x = this._parentGraph.ConvertFreqToX(this._frequency);
			float y = this._parentGraph.ConvertGainToY(this._gain);
			switch (this._parentGraph.NubDrawStyleDePrimary) {
			case NubDrawStyle.CIRCLE:
				graphGr.DrawEllipse(pen2, x - offset + xOffset, y - offset + yOffset, nubDiameter, nubDiameter);
				graphGr.DrawEllipse(pen, x - offset + xOffset, y - offset + yOffset, nubDiameter, nubDiameter);
				break;
			case NubDrawStyle.SQUARE:
				graphGr.DrawLine(pen2, x - offset + xOffset, y - offset + yOffset, x + offset + xOffset, y - offset + yOffset);
				graphGr.DrawLine(pen2, x + offset + xOffset, y - offset + yOffset, x + offset + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen2, x + offset + xOffset, y + offset + yOffset, x - offset + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen2, x - offset + xOffset, y + offset + yOffset, x - offset + xOffset, y - offset + yOffset);
				graphGr.DrawLine(pen, x - offset + xOffset, y - offset + yOffset, x + offset + xOffset, y - offset + yOffset);
				graphGr.DrawLine(pen, x + offset + xOffset, y - offset + yOffset, x + offset + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen, x + offset + xOffset, y + offset + yOffset, x - offset + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen, x - offset + xOffset, y + offset + yOffset, x - offset + xOffset, y - offset + yOffset);
				break;
			case NubDrawStyle.DIAMOND:
				graphGr.DrawLine(pen2, x + xOffset, y - offset + yOffset, x + offset + xOffset, y + yOffset);
				graphGr.DrawLine(pen2, x + offset + xOffset, y + yOffset, x + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen2, x + xOffset, y + offset + yOffset, x - offset + xOffset, y + yOffset);
				graphGr.DrawLine(pen2, x - offset + xOffset, y + yOffset, x + xOffset, y - offset + yOffset);
				graphGr.DrawLine(pen, x + xOffset, y - offset + yOffset, x + offset + xOffset, y + yOffset);
				graphGr.DrawLine(pen, x + offset + xOffset, y + yOffset, x + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen, x + xOffset, y + offset + yOffset, x - offset + xOffset, y + yOffset);
				graphGr.DrawLine(pen, x - offset + xOffset, y + yOffset, x + xOffset, y - offset + yOffset);
				break;
			case NubDrawStyle.POINTER:
				graphGr.DrawLine(pen2, x + xOffset, y - offset + yOffset, x + offset + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen2, x + offset + xOffset, y + offset + yOffset, x - offset + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen2, x - offset + xOffset, y + offset + yOffset, x + xOffset, y - offset + yOffset);
				graphGr.DrawLine(pen, x + xOffset, y - offset + yOffset, x + offset + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen, x + offset + xOffset, y + offset + yOffset, x - offset + xOffset, y + offset + yOffset);
				graphGr.DrawLine(pen, x - offset + xOffset, y + offset + yOffset, x + xOffset, y - offset + yOffset);
				break;
			}
			pen.Dispose();
			pen2.Dispose();
		}

		public override void DrawLabels(Graphics graphGr)
		{
			if (this._parentGraph == null || !this._parentGraph.BpLabelCurves)
				return;
			if (this._curveLabel == null || this._curveLabel == "")
				return;

			float x = this._parentGraph.ConvertFreqToX(this.Frequency);
			float y = this._parentGraph.ConvertGainToY(this._gain);
			SizeF size = TeltaNexControl.MeasureString(graphGr, this._curveLabel, this.Font);
			// The label is centred on the nub's x and raised 1.2 label heights above its y; adding
			// 0.5 before the int cast rounds non-negative values to the nearest pixel.
			int tx = (int)(x + this._parentGraph.MarginWidth - size.Width / 2 + 0.5F);
			int ty = (int)(y + this._parentGraph.MarginHeight - size.Height * 1.2F + 0.5F);

			Color foreColor = this._parentGraph.ForeColor;
			SolidBrush textBrush = new SolidBrush(foreColor);
			// The shadow is black when the sum of the R, G and B channels exceeds 192, else white.
			// Example: white text (765) gets a black shadow, dark grey 60,60,60 (180) a white one.
			// The shadow is drawn 1 px down and right, under the text.
			int intensity = (int)foreColor.R + (int)foreColor.G + (int)foreColor.B;
			Color shadowColor = (intensity > 192) ? Color.Black : Color.White;
			SolidBrush shadowBrush = new System.Drawing.SolidBrush(shadowColor);
			graphGr.DrawString(this._curveLabel, this._parentGraph.CurveFont, shadowBrush, tx + 1, ty + 1);
			graphGr.DrawString(this._curveLabel, this._parentGraph.CurveFont, textBrush, tx, ty);
			textBrush.Dispose();
			shadowBrush.Dispose();
		}
		#endregion drawing

		#region persistence
		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			// Fields are set directly, so no SV is written and no redraw runs; each current value
			// is passed to the Safe helpers as the fallback.
			this._active = Safe.ToBool(h["Active"], this._active);
			this._frequency = Safe.ToDouble(h["Frequency"], this._frequency);
			this._filterType = (FilterType)Safe.ToEnum(typeof(FilterType), h["Filter"], this._filterType);
			this._Q = Safe.ToDouble(h["Q"], this._Q);
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			// Hashtable.Add throws if a key is already present, so these four keys must not also
			// be added by the base call.
			h.Add("Active", this._active.ToString());
			h.Add("Q", this._Q.ToString());
			h.Add("Filter", this._filterType.ToString());
			h.Add("Frequency", this._frequency.ToString());
		}
		#endregion persistence
	}
}

/*
 * Adapts a device state variable, whose stored Value is a small integer code, to the typed views
 * that filter and control editors use. The Filter, Response and Family properties translate
 * between those codes and shared enums, choosing the code table by ClassID, while Active reads a
 * 0/1 UnitValue with the sense flipped for the bypass names. CreateUnitStrings picks a label set
 * by ClassID, and GetList later turns those UnitStrings into selectable list entries. UnitConvert
 * picks a voltage/decibel formula from the owning node's class, and one of them reads a gain-map
 * setting from the node's configuration object on every call.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using Raize.CodeSiteLogging;
using CrownTeltanexCommonControls;
using CrownControlLibrary;
using CrownFilterMath.FIR;
using CrownFilterMath.FIR.IIR;
using CrownFilterMath.FIR.IIR.Filters;

using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;


namespace GalveVio
{
  /// <summary>
  /// Serializable marks the type for runtime serialization, so any field added here must itself be
  /// serializable or marked to be skipped.
  /// </summary>
  [Serializable()]
  public class CrownSV : CrownBaseSV, IHProFilterTypeSV, IHProActiveSV, IHProResponseTypeSV, IHProFIRFilterFamilySV
  {
    /// <summary>
    /// Passes the class id and parent straight to the base; the filter and label behaviour below
    /// all switch on that ClassID.
    /// </summary>
    public CrownSV(ushort classID, ISVParent anObj)
      : base(classID, anObj)
    {
    }

    /// <summary>
    /// Builds this view from an existing StateVariable through the base constructor; no extra state
    /// is set here.
    /// </summary>
    public CrownSV(StateVariable sv)
      :
      base (sv)
    {
    }

    /// <summary>
    /// Browsable(false) hides the property from property-grid editors; callers set it in code.
    /// </summary>
    [Browsable(false)]
    public FilterType Filter
    {
      // Decodes Value into a FilterType using the code table for this ClassID, so the same byte
      // means different filters in different classes, such as BrickWall on an EQ class or Bessel12
      // on a low-pass class.
      get
      {
        // AllPass1 is the fallback, so a ClassID with no case, or a code with no case in its
        // table, reads back as AllPass1 rather than throwing.
        FilterType f = FilterType.AllPass1;
        switch (ClassID)
        {
          // For the EQ class, BrickWall is read as Parametric, and the setter maps Parametric back
          // to BrickWall, so the pair round-trips.
          case (ushort)SVClasses.SV_EQ_FILTER:
            // Value is compared after a cast to byte, and every case label is cast to byte the
            // same way.
            switch ((byte)Value)
            {
              case (byte)EqFilterTypes.BrickWall:
                f = FilterType.Parametric;
                break;
              case (byte)EqFilterTypes.LPShelf6:
                f = FilterType.LowPassShelf_6db;
                break;
              case (byte)EqFilterTypes.HPShelf6:
                f = FilterType.HighPassShelf_6db;
                break;
              case (byte)EqFilterTypes.LPShelf:
                f = FilterType.LowPassShelf;
                break;
              case (byte)EqFilterTypes.HPShelf:
                f = FilterType.HighPassShelf;
                break;
              case (byte)EqFilterTypes.LPButterWorth6:
                f = FilterType.LowPass_6db;
                break;
              case (byte)EqFilterTypes.HPButterWorth6:
                f = FilterType.HighPass_6db;
                break;
              case (byte)EqFilterTypes.LPButterWorth:
                f = FilterType.LowPass;
                break;
              case (byte)EqFilterTypes.HPButterWorth:
                f = FilterType.HighPass;
                break;
              case (byte)EqFilterTypes.AllPass1:
                f = FilterType.AllPass1;
                break;
              case (byte)EqFilterTypes.AllPass2:
                f = FilterType.AllPass2;
                break;
              default:
                break;
            }
            break;
          // The low-pass and high-pass classes share one code table, HpLpFilterTypes; only the
          // direction of the returned FilterType differs between the two branches.
          case (ushort)SVClasses.SV_LPF_FILTER:
            switch ((byte)Value)
            {
              case (byte)HpLpFilterTypes.Bessel12:
                f = FilterType.LowPassBessel_12db;
                break;
              case (byte)HpLpFilterTypes.Bessel18:
                f = FilterType.LowPassBessel_18db;
                break;
              case (byte)HpLpFilterTypes.Bessel24:
                f = FilterType.LowPassBessel_24db;
                break;
              case (byte)HpLpFilterTypes.Bessel30:
                f = FilterType.LowPassBessel_30db;
                break;
              case (byte)HpLpFilterTypes.Bessel36:
                f = FilterType.LowPassBessel_36db;
                break;
              case (byte)HpLpFilterTypes.Bessel42:
                f = FilterType.LowPassBessel_42db;
                break;
              case (byte)HpLpFilterTypes.Bessel48:
                f = FilterType.LowPassBessel_48db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth6:
                f = FilterType.LowPass_6db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth12:
                f = FilterType.LowPassButterworth_12db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth18:
                f = FilterType.LowPassButterworth_18db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth24:
                f = FilterType.LowPassButterworth_24db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth30:
                f = FilterType.LowPassButterworth_30db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth36:
                f = FilterType.LowPassButterworth_36db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth42:
                f = FilterType.LowPassButterworth_42db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth48:
                f = FilterType.LowPassButterworth_48db;
                break;
              case (byte)HpLpFilterTypes.LinkWitzRiley24:
                f = FilterType.LowPassLinkwitzRiley_24db;
                break;
              case (byte)HpLpFilterTypes.LinkWitzRiley36:
                f = FilterType.LowPassLinkwitzRiley_36db;
                break;
              case (byte)HpLpFilterTypes.LinkWitzRiley48:
                f = FilterType.LowPassLinkwitzRiley_48db;
                break;
              default:
                break;
            }
            break;
          case (ushort)SVClasses.SV_HPF_FILTER:
            switch ((byte)Value)
            {
              case (byte)HpLpFilterTypes.Bessel12:
                f = FilterType.HighPassBessel_12db;
                break;
              case (byte)HpLpFilterTypes.Bessel18:
                f = FilterType.HighPassBessel_18db;
                break;
              case (byte)HpLpFilterTypes.Bessel24:
                f = FilterType.HighPassBessel_24db;
                break;
              case (byte)HpLpFilterTypes.Bessel30:
                f = FilterType.HighPassBessel_30db;
                break;
              case (byte)HpLpFilterTypes.Bessel36:
                f = FilterType.HighPassBessel_36db;
                break;
              case (byte)HpLpFilterTypes.Bessel42:
                f = FilterType.HighPassBessel_42db;
                break;
              case (byte)HpLpFilterTypes.Bessel48:
                f = FilterType.HighPassBessel_48db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth6:
                f = FilterType.HighPass_6db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth12:
                f = FilterType.HighPassButterworth_12db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth18:
                f = FilterType.HighPassButterworth_18db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth24:
                f = FilterType.HighPassButterworth_24db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth30:
                f = FilterType.HighPassButterworth_30db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth36:
                f = FilterType.HighPassButterworth_36db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth42:
                f = FilterType.HighPassButterworth_42db;
                break;
              case (byte)HpLpFilterTypes.ButterWorth48:
                f = FilterType.HighPassButterworth_48db;
                break;
              case (byte)HpLpFilterTypes.LinkWitzRiley24:
                f = FilterType.HighPassLinkwitzRiley_24db;
                break;
              case (byte)HpLpFilterTypes.LinkWitzRiley36:
                f = FilterType.HighPassLinkwitzRiley_36db;
                break;
              case (byte)HpLpFilterTypes.LinkWitzRiley48:
                f = FilterType.HighPassLinkwitzRiley_48db;
                break;
              default:
                break;
            }
            break;
          // This class uses bare codes 0 to 10; codes 0 to 8 follow the same order as the labels
          // in CreateCEquelEQFilterUnitStrings, so code 3 is both LowPass_6db and the fourth
          // label, "LP Butterworth 6dB/oct".
          case (ushort)SVClasses.SV_CEQUEL_EQ_FILTER:
            switch ((byte)Value)
            {
              case 0:
                f = FilterType.Parametric;
                break;
              case 1:
                f = FilterType.LowPassShelf_6db;
                break;
              case 2:
                f = FilterType.HighPassShelf_6db;
                break;
              case 3:
                f = FilterType.LowPass_6db;
                break;
              case 4:
                f = FilterType.HighPass_6db;
                break;
              case 5:
                f = FilterType.LowPassShelf;
                break;
              case 6:
                f = FilterType.HighPassShelf;
                break;
              case 7:
                f = FilterType.LowPassButterworth_12db;
                break;
              case 8:
                f = FilterType.HighPassButterworth_12db;
                break;
              case 9:
                f = FilterType.AllPass1;
                break;
              case 10:
                f = FilterType.AllPass2;
                break;
              default:
                break;
            }
            break;
          // The Cequel low-pass table has seven codes, in the same order as UsableFilters and the
          // labels for this class.
          case (ushort)SVClasses.SV_CEQUEL_LPF_FILTER:
            switch ((byte)Value)
            {
              case (byte)CequelLowPassFilterTypes.ButterWorth6:
                f = FilterType.LowPass_6db;
                break;
              case (byte)CequelLowPassFilterTypes.ButterWorth12:
                f = FilterType.LowPassButterworth_12db;
                break;
              case (byte)CequelLowPassFilterTypes.ButterWorth18:
                f = FilterType.LowPassButterworth_18db;
                break;
              case (byte)CequelLowPassFilterTypes.ButterWorth24:
                f = FilterType.LowPassButterworth_24db;
                break;
              case (byte)CequelLowPassFilterTypes.LinkWitzRiley24:
                f = FilterType.LowPassLinkwitzRiley_24db;
                break;
              case (byte)CequelLowPassFilterTypes.LinkWitzRiley48:
                f = FilterType.LowPassLinkwitzRiley_48db;
                break;
              case (byte)CequelLowPassFilterTypes.ButterWorth48:
                f = FilterType.LowPassButterworth_48db;
                break;
              default:
                break;
            }
            break;
          case (ushort)SVClasses.SV_CEQUEL_HPF_FILTER:
            switch ((byte)Value)
            {
              case (byte)CequelHighPassFilterTypes.ButterWorth6:
                f = FilterType.HighPass_6db;
                break;
              case (byte)CequelHighPassFilterTypes.ButterWorth12:
                f = FilterType.HighPassButterworth_12db;
                break;
              case (byte)CequelHighPassFilterTypes.ButterWorth18:
                f = FilterType.HighPassButterworth_18db;
                break;
              case (byte)CequelHighPassFilterTypes.ButterWorth24:
                f = FilterType.HighPassButterworth_24db;
                break;
              case (byte)CequelHighPassFilterTypes.LinkWitzRiley24:
                f = FilterType.HighPassLinkwitzRiley_24db;
                break;
              case (byte)CequelHighPassFilterTypes.LinkWitzRiley48:
                f = FilterType.HighPassLinkwitzRiley_48db;
                break;
              case (byte)CequelHighPassFilterTypes.ButterWorth48:
                f = FilterType.HighPassButterworth_48db;
                break;
              default:
                break;
            }
            break;
          // Unlike the other tables this inner switch has no default, but the result is the same:
          // an unlisted code leaves the AllPass1 fallback.
          case (ushort)SVClasses.SV_FERQUENCY_RESPONSE:
            switch ((byte)Value)
            {
              case (byte)eqMACCoefficientResponse.LPF:
                f = FilterType.LPF;
                break;
              case (byte)eqMACCoefficientResponse.APF:
                f = FilterType.APF;
                break;
              case (byte)eqMACCoefficientResponse.HPF:
                f = FilterType.HPF;
                break;
            }
            break;
        }
        return f;
      }
      // Encodes a FilterType into Value with the table for this ClassID; a ClassID with no case
      // here, such as the FIR classes, leaves Value untouched.
      set
      {
        // Every case below writes Value, so each assignment of this property changes the stored
        // code for the listed classes even when the FilterType does not belong to that class.
        switch (ClassID)
        {
          case (ushort)SVClasses.SV_EQ_FILTER:
            switch (value)
            {
              case FilterType.Parametric:
                Value = (int)EqFilterTypes.BrickWall;
                break;
              case FilterType.LowPassShelf_6db:
                Value = (int)EqFilterTypes.LPShelf6;
                break;
              case FilterType.HighPassShelf_6db:
                Value = (int)EqFilterTypes.HPShelf6;
                break;
              case FilterType.LowPassShelf:
                Value = (int)EqFilterTypes.LPShelf;
                break;
              case FilterType.HighPassShelf:
                Value = (int)EqFilterTypes.HPShelf;
                break;
              case FilterType.LowPass_6db:
                Value = (int)EqFilterTypes.LPButterWorth6;
                break;
              case FilterType.HighPass_6db:
                Value = (int)EqFilterTypes.HPButterWorth6;
                break;
              case FilterType.LowPass:
                Value = (int)EqFilterTypes.LPButterWorth;
                break;
              case FilterType.HighPass:
                Value = (int)EqFilterTypes.HPButterWorth;
                break;
              case FilterType.AllPass1:
                Value = (int)EqFilterTypes.AllPass1;
                break;
              case FilterType.AllPass2:
                Value = (int)EqFilterTypes.AllPass2;
                break;
              // An EQ-class value outside the table is stored as BrickWall, which the getter reads
              // back as Parametric; assigning HighPassBessel_12db, for example, yields Parametric.
              default:
                Value = (int)EqFilterTypes.BrickWall;
                break;
            }
            break;
          case (ushort)SVClasses.SV_LPF_FILTER:
            switch (value)
            {
              case FilterType.LowPassBessel_12db:
                Value = (int)HpLpFilterTypes.Bessel12;
                break;
              case FilterType.LowPassBessel_18db:
                Value = (int)HpLpFilterTypes.Bessel18;
                break;
              case FilterType.LowPassBessel_24db:
                Value = (int)HpLpFilterTypes.Bessel24;
                break;
              case FilterType.LowPassBessel_30db:
                Value = (int)HpLpFilterTypes.Bessel30;
                break;
              case FilterType.LowPassBessel_36db:
                Value = (int)HpLpFilterTypes.Bessel36;
                break;
              case FilterType.LowPassBessel_42db:
                Value = (int)HpLpFilterTypes.Bessel42;
                break;
              case FilterType.LowPassBessel_48db:
                Value = (int)HpLpFilterTypes.Bessel48;
                break;
              case FilterType.LowPass_6db:
                Value = (int)HpLpFilterTypes.ButterWorth6;
                break;
              case FilterType.LowPassButterworth_12db:
                Value = (int)HpLpFilterTypes.ButterWorth12;
                break;
              case FilterType.LowPassButterworth_18db:
                Value = (int)HpLpFilterTypes.ButterWorth18;
                break;
              case FilterType.LowPassButterworth_24db:
                Value = (int)HpLpFilterTypes.ButterWorth24;
                break;
              case FilterType.LowPassButterworth_30db:
                Value = (int)HpLpFilterTypes.ButterWorth30;
                break;
              case FilterType.LowPassButterworth_36db:
                Value = (int)HpLpFilterTypes.ButterWorth36;
                break;
              case FilterType.LowPassButterworth_42db:
                Value = (int)HpLpFilterTypes.ButterWorth42;
                break;
              case FilterType.LowPassButterworth_48db:
                Value = (int)HpLpFilterTypes.ButterWorth48;
                break;
              case FilterType.LowPassLinkwitzRiley_24db:
                Value = (int)HpLpFilterTypes.LinkWitzRiley24;
                break;
              case FilterType.LowPassLinkwitzRiley_36db:
                Value = (int)HpLpFilterTypes.LinkWitzRiley36;
                break;
              case FilterType.LowPassLinkwitzRiley_48db:
                Value = (int)HpLpFilterTypes.LinkWitzRiley48;
                break;
              // Any type that is not a low-pass choice falls to Bessel12, so assigning
              // HighPass_6db to a low-pass class stores Bessel12 and reads back as
              // LowPassBessel_12db.
              default:
                Value = (int)HpLpFilterTypes.Bessel12;
                break;
            }
            break;
          case (ushort)SVClasses.SV_HPF_FILTER:
            switch (value)
            {
              case FilterType.HighPassBessel_12db:
                Value = (int)HpLpFilterTypes.Bessel12;
                break;
              case FilterType.HighPassBessel_18db:
                Value = (int)HpLpFilterTypes.Bessel18;
                break;
              case FilterType.HighPassBessel_24db:
                Value = (int)HpLpFilterTypes.Bessel24;
                break;
              case FilterType.HighPassBessel_30db:
                Value = (int)HpLpFilterTypes.Bessel30;
                break;
              case FilterType.HighPassBessel_36db:
                Value = (int)HpLpFilterTypes.Bessel36;
                break;
              case FilterType.HighPassBessel_42db:
                Value = (int)HpLpFilterTypes.Bessel42;
                break;
              case FilterType.HighPassBessel_48db:
                Value = (int)HpLpFilterTypes.Bessel48;
                break;
              case FilterType.HighPass_6db:
                Value = (int)HpLpFilterTypes.ButterWorth6;
                break;
              case FilterType.HighPassButterworth_12db:
                Value = (int)HpLpFilterTypes.ButterWorth12;
                break;
              case FilterType.HighPassButterworth_18db:
                Value = (int)HpLpFilterTypes.ButterWorth18;
                break;
              case FilterType.HighPassButterworth_24db:
                Value = (int)HpLpFilterTypes.ButterWorth24;
                break;
              case FilterType.HighPassButterworth_30db:
                Value = (int)HpLpFilterTypes.ButterWorth30;
                break;
              case FilterType.HighPassButterworth_36db:
                Value = (int)HpLpFilterTypes.ButterWorth36;
                break;
              case FilterType.HighPassButterworth_42db:
                Value = (int)HpLpFilterTypes.ButterWorth42;
                break;
              case FilterType.HighPassButterworth_48db:
                Value = (int)HpLpFilterTypes.ButterWorth48;
                break;
              case FilterType.HighPassLinkwitzRiley_24db:
                Value = (int)HpLpFilterTypes.LinkWitzRiley24;
                break;
              case FilterType.HighPassLinkwitzRiley_36db:
                Value = (int)HpLpFilterTypes.LinkWitzRiley36;
                break;
              case FilterType.HighPassLinkwitzRiley_48db:
                Value = (int)HpLpFilterTypes.LinkWitzRiley48;
                break;
              // High-pass class fallback mirrors the low-pass one: an unlisted type stores
              // Bessel12, read back as HighPassBessel_12db.
              default:
                Value = (int)HpLpFilterTypes.Bessel12;
                break;
            }
            break;
          case (ushort)SVClasses.SV_FERQUENCY_RESPONSE:
            switch (value)
            {
              case FilterType.LPF:
                Value = (int)eqMACCoefficientResponse.LPF;
                break;
              case FilterType.APF:
                Value = (int)eqMACCoefficientResponse.APF;
                break;
              case FilterType.HPF:
                Value = (int)eqMACCoefficientResponse.HPF;
                break;
              // Any FilterType other than the three response kinds stores LPF.
              default:
                Value = (int)eqMACCoefficientResponse.LPF;
                break;
            }
            break;
          // Writes the bare codes the getter decodes; AllPass1 and AllPass2 store 9 and 10, which
          // lie past the nine labels this class gets.
          case (ushort)SVClasses.SV_CEQUEL_EQ_FILTER:
            switch (value)
            {
              case FilterType.Parametric:
                Value = 0;
                break;
              case FilterType.LowPassShelf_6db:
                Value = 1;
                break;
              case FilterType.HighPassShelf_6db:
                Value = 2;
                break;
              case FilterType.LowPass_6db:
                Value = 3;
                break;
              case FilterType.HighPass_6db:
                Value = 4;
                break;
              case FilterType.LowPassShelf:
                Value = 5;
                break;
              case FilterType.HighPassShelf:
                Value = 6;
                break;
              case FilterType.LowPassButterworth_12db:
                Value = 7;
                break;
              case FilterType.HighPassButterworth_12db:
                Value = 8;
                break;
              case FilterType.AllPass1:
                Value = 9;
                break;
              case FilterType.AllPass2:
                Value = 10;
                break;
              // Unlisted types store code 0, which reads back as Parametric.
              default:
                Value = 0;
                break;
            }
            break;
          case (ushort)SVClasses.SV_CEQUEL_LPF_FILTER:
            switch (value)
            {
              case FilterType.LowPass_6db:
                Value = (int)CequelLowPassFilterTypes.ButterWorth6;
                break;
              case FilterType.LowPassButterworth_12db:
                Value = (int)CequelLowPassFilterTypes.ButterWorth12;
                break;
              case FilterType.LowPassButterworth_18db:
                Value = (int)CequelLowPassFilterTypes.ButterWorth18;
                break;
              case FilterType.LowPassButterworth_24db:
                Value = (int)CequelLowPassFilterTypes.ButterWorth24;
                break;
              case FilterType.LowPassLinkwitzRiley_24db:
                Value = (int)CequelLowPassFilterTypes.LinkWitzRiley24;
                break;
              case FilterType.LowPassLinkwitzRiley_48db:
                Value = (int)CequelLowPassFilterTypes.LinkWitzRiley48;
                break;
              case FilterType.LowPassButterworth_48db:
                Value = (int)CequelLowPassFilterTypes.ButterWorth48;
                break;
              // Unlisted types store ButterWorth6, read back as LowPass_6db.
              default:
                Value = (int)CequelLowPassFilterTypes.ButterWorth6;
                break;
            }
            break;
          case (ushort)SVClasses.SV_CEQUEL_HPF_FILTER:
            switch (value)
            {
              case FilterType.HighPass_6db:
                Value = (int)CequelHighPassFilterTypes.ButterWorth6;
                break;
              case FilterType.HighPassButterworth_12db:
                Value = (int)CequelHighPassFilterTypes.ButterWorth12;
                break;
              case FilterType.HighPassButterworth_18db:
                Value = (int)CequelHighPassFilterTypes.ButterWorth18;
                break;
              case FilterType.HighPassButterworth_24db:
                Value = (int)CequelHighPassFilterTypes.ButterWorth24;
                break;
              case FilterType.HighPassLinkwitzRiley_24db:
                Value = (int)CequelHighPassFilterTypes.LinkWitzRiley24;
                break;
              case FilterType.HighPassLinkwitzRiley_48db:
                Value = (int)CequelHighPassFilterTypes.LinkWitzRiley48;
                break;
              case FilterType.HighPassButterworth_48db:
                Value = (int)CequelHighPassFilterTypes.ButterWorth48;
                break;
              // Unlisted types store ButterWorth6, read back as HighPass_6db.
              default:
                Value = (int)CequelHighPassFilterTypes.ButterWorth6;
                break;
            }
            break;
        }
      }
    }

    [Browsable(false)]
    public FilterType[] UsableFilters
    {
      // Returns the FilterType choices for this ClassID, built on the first call and kept in
      // usableFilters for this instance.
      get
      {
        // Sends a CodeSite log message on every read, including reads served from the cached
        // array.
        CodeSite.SendMsg("Get UsableFilters called");
        // The array is only built while the cache is null; because the switch uses ClassID, a
        // later ClassID change would not refresh it once it is set.
        if (usableFilters == null)
        {
          switch (ClassID)
          {
            case (ushort)SVClasses.SV_EQ_FILTER:
              // Entries are in the same order as the labels from CreateEQFilterUnitStrings, so
              // index 7 is LowPass and label 7 is "LP EQ".
              usableFilters = new FilterType[11];
              usableFilters[0] = FilterType.Parametric;
              usableFilters[1] = FilterType.LowPassShelf_6db;
              usableFilters[2] = FilterType.HighPassShelf_6db;
              usableFilters[3] = FilterType.LowPassShelf;
              usableFilters[4] = FilterType.HighPassShelf;
              usableFilters[5] = FilterType.LowPass_6db;
              usableFilters[6] = FilterType.HighPass_6db;
              usableFilters[7] = FilterType.LowPass;
              usableFilters[8] = FilterType.HighPass;
              usableFilters[9] = FilterType.AllPass1;
              usableFilters[10] = FilterType.AllPass2;
              break;
            case (ushort)SVClasses.SV_LPF_FILTER:
              // Eighteen entries, matching the eighteen labels from CreateLowPassFilterUnitStrings
              // in order: seven Bessel, eight Butterworth, three Linkwitz-Riley.
              usableFilters = new FilterType[18];
              usableFilters[0] = FilterType.LowPassBessel_12db;
              usableFilters[1] = FilterType.LowPassBessel_18db;
              usableFilters[2] = FilterType.LowPassBessel_24db;
              usableFilters[3] = FilterType.LowPassBessel_30db;
              usableFilters[4] = FilterType.LowPassBessel_36db;
              usableFilters[5] = FilterType.LowPassBessel_42db;
              usableFilters[6] = FilterType.LowPassBessel_48db;
              usableFilters[7] = FilterType.LowPass_6db;
              usableFilters[8] = FilterType.LowPassButterworth_12db;
              usableFilters[9] = FilterType.LowPassButterworth_18db;
              usableFilters[10] = FilterType.LowPassButterworth_24db;
              usableFilters[11] = FilterType.LowPassButterworth_30db;
              usableFilters[12] = FilterType.LowPassButterworth_36db;
              usableFilters[13] = FilterType.LowPassButterworth_42db;
              usableFilters[14] = FilterType.LowPassButterworth_48db;
              usableFilters[15] = FilterType.LowPassLinkwitzRiley_24db;
              usableFilters[16] = FilterType.LowPassLinkwitzRiley_36db;
              usableFilters[17] = FilterType.LowPassLinkwitzRiley_48db;
              break;
            case (ushort)SVClasses.SV_HPF_FILTER:
              usableFilters = new FilterType[18];
              usableFilters[0] = FilterType.HighPassBessel_12db;
              usableFilters[1] = FilterType.HighPassBessel_18db;
              usableFilters[2] = FilterType.HighPassBessel_24db;
              usableFilters[3] = FilterType.HighPassBessel_30db;
              usableFilters[4] = FilterType.HighPassBessel_36db;
              usableFilters[5] = FilterType.HighPassBessel_42db;
              usableFilters[6] = FilterType.HighPassBessel_48db;
              usableFilters[7] = FilterType.HighPass_6db;
              usableFilters[8] = FilterType.HighPassButterworth_12db;
              usableFilters[9] = FilterType.HighPassButterworth_18db;
              usableFilters[10] = FilterType.HighPassButterworth_24db;
              usableFilters[11] = FilterType.HighPassButterworth_30db;
              usableFilters[12] = FilterType.HighPassButterworth_36db;
              usableFilters[13] = FilterType.HighPassButterworth_42db;
              usableFilters[14] = FilterType.HighPassButterworth_48db;
              usableFilters[15] = FilterType.HighPassLinkwitzRiley_24db;
              usableFilters[16] = FilterType.HighPassLinkwitzRiley_36db;
              usableFilters[17] = FilterType.HighPassLinkwitzRiley_48db;
              break;
            case (ushort)SVClasses.SV_CEQUEL_EQ_FILTER:
              // Nine entries, the same nine types that setter codes 0 to 8 cover; AllPass1 and
              // AllPass2 are not offered here.
              usableFilters = new FilterType[9];
              usableFilters[0] = FilterType.Parametric;
              usableFilters[1] = FilterType.LowPassShelf_6db;
              usableFilters[2] = FilterType.HighPassShelf_6db;
              usableFilters[3] = FilterType.LowPass_6db;
              usableFilters[4] = FilterType.HighPass_6db;
              usableFilters[5] = FilterType.LowPassShelf;
              usableFilters[6] = FilterType.HighPassShelf;
              usableFilters[7] = FilterType.LowPassButterworth_12db;
              usableFilters[8] = FilterType.HighPassButterworth_12db;
              break;
            case (ushort)SVClasses.SV_CEQUEL_LPF_FILTER:
              usableFilters = new FilterType[7];
              usableFilters[0] = FilterType.LowPass_6db;
              usableFilters[1] = FilterType.LowPassButterworth_12db;
              usableFilters[2] = FilterType.LowPassButterworth_18db;
              usableFilters[3] = FilterType.LowPassButterworth_24db;
              usableFilters[4] = FilterType.LowPassLinkwitzRiley_24db;
              usableFilters[5] = FilterType.LowPassLinkwitzRiley_48db;
              usableFilters[6] = FilterType.LowPassButterworth_48db;
              break;
            case (ushort)SVClasses.SV_CEQUEL_HPF_FILTER:
              usableFilters = new FilterType[7];
              usableFilters[0] = FilterType.HighPass_6db;
              usableFilters[1] = FilterType.HighPassButterworth_12db;
              usableFilters[2] = FilterType.HighPassButterworth_18db;
              usableFilters[3] = FilterType.HighPassButterworth_24db;
              usableFilters[4] = FilterType.HighPassLinkwitzRiley_24db;
              usableFilters[5] = FilterType.HighPassLinkwitzRiley_48db;
              usableFilters[6] = FilterType.HighPassButterworth_48db;
              break;
            case (ushort)SVClasses.SV_FERQUENCY_RESPONSE:
              // The response class offers three choices, in the same order as the getter's LPF,
              // APF, HPF cases.
              usableFilters = new FilterType[3];
              usableFilters[0] = FilterType.LPF;
              usableFilters[1] = FilterType.APF;
              usableFilters[2] = FilterType.HPF;
              break;
            default:
              // For any other ClassID the cache stays null, so each read repeats the switch and
              // returns null; callers must handle a null array.
              usableFilters = null;
              break;
          }
          
        }
        // The cached array itself is returned, so a caller that changes its elements changes what
        // every later read returns.
        return usableFilters;
      }  
     }  
    
    [Browsable(false)]
    public bool Active
    {

      // Reports whether the control is in effect, reading UnitValue as a 0/1 flag.
      get
      {
        bool active = false;
        // Names are compared ignoring case, so "BYPASS" counts too; only these three exact names
        // get the inverted sense.
        if (string.Compare(Name, "Bypass", true) == 0 ||
            string.Compare(Name, "Bypass 1 Thru 8", true) == 0 ||
            string.Compare(Name, "Bypass 9 Thru 16", true) == 0)
        {
          // For a bypass name, UnitValue 0 means active and any other value means inactive.
          active = UnitValue != 0 ? false : true;
        }
        else
        {
          // For every other name only UnitValue exactly 1 means active; 0, 2 or any other value
          // reads as inactive.
          active = UnitValue != 1 ? false : true;
        }
        return active;
      }
      // Writes only 0 or 1, using the same name test as the getter so that setting true and
      // reading back returns true.
      set
      {
        if (string.Compare(Name, "Bypass", true) == 0 ||
            string.Compare(Name, "Bypass 1 Thru 8", true) == 0 ||
            string.Compare(Name, "Bypass 9 Thru 16", true) == 0)
        {
          // Bypass names store the inverse: Active = true writes 0, turning the bypass off.
          UnitValue = value ? 0 : 1;
        }
        else
        {
          UnitValue = value ? 1 : 0;
        }
      }
    }

    [Browsable(false)]
    public SupportedFilterResponses Response
    {
      // Reads Value as a FirTypes code and maps it to a response kind, with no ClassID check.
      get 
      {
        // LinearPhase is both the fallback for unlisted codes and the result for lp48dbOct.
        SupportedFilterResponses retVal = SupportedFilterResponses.LinearPhase;
        switch ((FirTypes)Value)
        {
          case FirTypes.BrickWall:
            retVal = SupportedFilterResponses.BrickWall;
            break;
          case FirTypes.lp24dbOct:
            retVal = SupportedFilterResponses.PhaseCorrected24dB;
            break;
          case FirTypes.lp48dbOct:
            retVal = SupportedFilterResponses.LinearPhase;
            break;
          case FirTypes.Arbitrary:
            retVal = SupportedFilterResponses.Arbitrary;
            break;
        }
        return retVal;
      }
      set 
      {
        // No default case: a response not listed here leaves Value unchanged.
        switch (value)
        {
          case SupportedFilterResponses.BrickWall:
            Value = (byte)FirTypes.BrickWall;
            break;
          case SupportedFilterResponses.PhaseCorrected24dB:
            Value = (byte)FirTypes.lp24dbOct;
            break;
          case SupportedFilterResponses.LinearPhase:
            Value = (byte)FirTypes.lp48dbOct;
            break;
          case SupportedFilterResponses.Arbitrary:
            Value = (byte)FirTypes.Arbitrary;
            break;
        }
      }
    }

    [Browsable(false)]
    public FIRFilterFamily Family
    {
      // Decodes the family code only for the FIR filter-family class.
      get
      {
        // Any other ClassID skips the switch and reports IIR.
        if (ClassID == (ushort)SVClasses.SV_FIR_FILTER_FAMILY)
        {
          switch ((FilterFamilies)Value)
          {
            case FilterFamilies.None:
              return FIRFilterFamily.NONE;
            case FilterFamilies.IIR:
              return FIRFilterFamily.IIR;
            case FilterFamilies.FIR:
              return FIRFilterFamily.FIR;
            case FilterFamilies.LPIIR:
              return FIRFilterFamily.LINEAR_PHASE_IIR;
            default:
              break;
          }
        }
        // Reached for other classes and for unlisted codes, so IIR is the answer whenever the code
        // cannot be read as a family.
        return FIRFilterFamily.IIR;
      }
      // Writes only on the filter-family class; on any other class assignment has no effect, and
      // an unlisted family also leaves Value unchanged.
      set
      {
        if (ClassID == (ushort)SVClasses.SV_FIR_FILTER_FAMILY)
        {
          switch (value)
          {
            case FIRFilterFamily.NONE:
              Value = (byte)FilterFamilies.None;
              break;
            case FIRFilterFamily.IIR:
              Value = (byte)FilterFamilies.IIR;
              break;
            case FIRFilterFamily.FIR:
              Value = (byte)FilterFamilies.FIR;
              break;
            case FIRFilterFamily.LINEAR_PHASE_IIR:
              Value = (byte)FilterFamilies.LPIIR;
              break;
          }
        }
      }
    }

    [Browsable(false)]
    public FIRFilterFamily[] UsableFamilyTypes
    {
      // Lists the families offered for selection, FIR first and then IIR; NONE and
      // LINEAR_PHASE_IIR are not offered even though Family can hold them.
      get
      {
        if (ClassID == (ushort)SVClasses.SV_FIR_FILTER_FAMILY)
        {
          // A new array is built on every read, unlike UsableFilters, so callers may modify it
          // freely.
          FIRFilterFamily[] families = new FIRFilterFamily[2];
          families[0] = FIRFilterFamily.FIR;
          families[1] = FIRFilterFamily.IIR;
          return families;
        }
        else
        {
          // Other classes get null rather than an empty array.
          return null;
        }
      }
    }

    /// <summary>
    /// Builds list entries from UnitStrings, with two classes given fixed lists; when there are no
    /// labels the base list is used.
    /// </summary>
    public override StringData[] GetList()
    {
      // An empty UnitStrings array counts the same as null and defers to the base implementation.
      if (UnitStrings != null && UnitStrings.Length > 0)
      {
        StringData[] list;
        switch ((SVClasses)ClassID)
        {
          // The delay-length class always gets these five fixed entries, whatever UnitStrings
          // holds, as long as UnitStrings is non-empty.
          case SVClasses.SV_RESPONSE_DELAY_LENGTH:
            list = new StringData[5];
            list[0] = new StringData("3.17 ms", "3.17 ms");
            list[1] = new StringData("6.33 ms", "6.33 ms");
            list[2] = new StringData("12.67 ms", "12.67 ms");
            list[3] = new StringData("25.33 ms", "25.33 ms");
            list[4] = new StringData("50.67 ms", "50.67 ms");
            return list;
          case SVClasses.SV_PRIMARY_INPUT:
            // The fixed input list applies only when the owning node's ClassID is 136; other nodes
            // fall through to the label-based list.
            if (Node.ClassID == 136)
            {
              list = new StringData[10];
              list[0] = new StringData("None", "None");
              list[1] = new StringData("Analog Input 1", "Analog Input 1");
              list[2] = new StringData("Analog Input 2", "Analog Input 2");
              list[3] = new StringData("Analog Input1 + Analog Input 2",
                "Analog Input1 + Analog Input 2");
              list[4] = new StringData("AES Input 1", "AES Input 1");
              list[5] = new StringData("AES Input 2", "AES Input 2");
              list[6] = new StringData("AES Input 1 + AES Input 2",
                "AES Input 1 + AES Input 2");
              // For entries 7 to 9 the two StringData arguments differ, while every other entry
              // passes the same text twice.
              list[7] = new StringData("CobraNet Input 1", "AVB Input 1");
              list[8] = new StringData("CobraNet Input 2", "AVB Input 2");
              list[9] = new StringData("CobraNet Input 1 + CobraNet Input 2",
                "AVB Input 1 + AVB Input 2");
              return list;
            }
            // The break leaves the switch so the generic list below is built from UnitStrings.
            break;
        }

        // One entry per label, in label order, so the entry index equals the stored code for
        // enum-style classes.
        list = new StringData[UnitStrings.Length];
        for (int i = 0; i < UnitStrings.Length; i++)
        {
          // Labels are trimmed, so "LP Butterworth  6dB/oct" keeps its inner double space but
          // loses any edges; both StringData arguments get the trimmed text.
          string line = UnitStrings[i].Trim();
          list[i] = new StringData(line, line);
        }
        return list;
      }
      else
      {
        // Reached only when there are no labels at all.
        return base.GetList();
      }
    }

    /// <summary>
    /// Loads the base state from XML first, then runs LastCheck on the loaded values; the order
    /// matters because LastCheck sees only what the base read.
    /// </summary>
    public override void FromXml(XmlTextReader r)
    {
      base.FromXml(r);
      LastCheck();
    }

    /// <summary>
    /// Writes exactly what the base writes; nothing specific to this class is serialized.
    /// </summary>
    public override void ToXml(XmlTextWriter w)
    {
      base.ToXml(w);
    }

    
    /// <summary>
    /// Eleven EQ labels, in the order of the EQ-class UsableFilters array.
    /// </summary>
    private void CreateEQFilterUnitStrings()
    {
      UnitStrings = new string[]{ "Parametric EQ",	            
                                  "LP Shelf 6dB/oct", 
                                  "HP Shelf 6dB/oct",
                                  "LP Shelf EQ",  
                                  "HP Shelf EQ",                                  
                                  "LP Butterworth 6dB/oct",
                                  "HP Butterworth 6dB/oct",                             
                                  "LP EQ",
                                  "HP EQ",
                                  "All Pass 1",
                                  "All Pass 2"};
    }

    /// <summary>
    /// High-pass and low-pass classes share identical label text; the direction comes from the
    /// ClassID, not the label.
    /// </summary>
    private void CreateHighPassFilterUnitStrings()
    {
      UnitStrings = new string[]{ 
                                  "Bessel 12dB/oct", 
                                  "Bessel 18dB/oct",                               
                                  "Bessel 24dB/oct",                              
                                  "Bessel 30dB/oct",                               
                                  "Bessel 36dB/oct",
                                  "Bessel 42dB/oct",
                                  "Bessel 48dB/oct",                              
                                  "Butterworth 6dB/oct",
                                  "Butterworth 12dB/oct",                               
                                  "Butterworth 18dB/oct",                               
                                  "Butterworth 24dB/oct",                               
                                  "Butterworth 30dB/oct",                               
                                  "Butterworth 36dB/oct",
                                  "Butterworth 42dB/oct",
                                  "Butterworth 48dB/oct",                                                   
                                  "Linkwitz-Riley 24dB/oct",
                                  "Linkwitz-Riley 36dB/oct",
                                  "Linkwitz-Riley 48dB/oct"};
    }

    /// <summary>
    /// Same eighteen labels as the high-pass set, matching the low-pass UsableFilters order.
    /// </summary>
    private void CreateLowPassFilterUnitStrings()
    {
      UnitStrings = new string[]{ 
                                  "Bessel 12dB/oct", 
                                  "Bessel 18dB/oct",                               
                                  "Bessel 24dB/oct",                              
                                  "Bessel 30dB/oct",                               
                                  "Bessel 36dB/oct",
                                  "Bessel 42dB/oct",
                                  "Bessel 48dB/oct",                              
                                  "Butterworth 6dB/oct",
                                  "Butterworth 12dB/oct",                               
                                  "Butterworth 18dB/oct",                               
                                  "Butterworth 24dB/oct",                               
                                  "Butterworth 30dB/oct",                               
                                  "Butterworth 36dB/oct",
                                  "Butterworth 42dB/oct",
                                  "Butterworth 48dB/oct",                                                   
                                  "Linkwitz-Riley 24dB/oct",
                                  "Linkwitz-Riley 36dB/oct",
                                  "Linkwitz-Riley 48dB/oct"};
    }

    private void CreateCEquelEQFilterUnitStrings()
    {
      //this is to limit the dry gain setting to 0 to 8 dB
      Max = (int)8;
      // Nine labels whose positions match the bare codes 0 to 8 used by the Filter property for
      // this class.
      UnitStrings = new string[]{ "Parametric EQ",	 
                                      "LP Shelf 6dB/oct", 
                                      "HP Shelf 6dB/oct",
                                      "LP Butterworth 6dB/oct",                                      
                                      "HP Butterworth 6dB/oct",
                                      "LP Shelf EQ",  
                                      "HP Shelf EQ",      
                                      "LP Butterworth 12dB/oct",                                  
                                      "HP Butterworth 12dB/oct"};
    }

    /// <summary>
    /// Seven labels in the order of the Cequel low-pass UsableFilters; the first has a double space
    /// before "6dB", which GetList's Trim does not remove.
    /// </summary>
    private void CreateCEquelLowPassFilterUnitStrings()
    {
      UnitStrings = new string[]{ 
                                  "LP Butterworth  6dB/oct",                              
                                  "LP Butterworth 12dB/oct",
                                  "LP Butterworth 18dB/oct",
                                  "LP Butterworth 24dB/oct",
                                  "LP Linkwitz-Riley 24dB/oct",
                                  "LP Linkwitz-Riley 48dB/oct",
                                  "LP Butterworth 48dB/oct"
                                  };
    }

    /// <summary>
    /// Seven high-pass labels, mirroring the low-pass list.
    /// </summary>
    private void CreateCEquelHighPassFilterUnitStrings()
    {
      UnitStrings = new string[]{ 
                                  "HP Butterworth  6dB/oct",                              
                                  "HP Butterworth 12dB/oct",
                                  "HP Butterworth 18dB/oct",
                                  "HP Butterworth 24dB/oct",
                                  "HP Linkwitz-Riley 24dB/oct",
                                  "HP Linkwitz-Riley 48dB/oct",
                                  "HP Butterworth 48dB/oct"
                                  };
    }

    /// <summary>
    /// Three labels for the FIR filter class.
    /// </summary>
    private void CreateFIRFilterUnitStrings()
    {
      UnitStrings = new string[] { "Linear phase Brickwall",
                                   "Linear phase 24 dB/oct",
                                   "Linear phase 48 dB/oct"
                                 };
    }

    /// <summary>
    /// Replaces the device-supplied enum values with fixed label sets for the filter classes, then
    /// discards the enum values.
    /// </summary>
    protected override void CreateUnitStrings()
    {
      // Runs only when enum values exist, so a later call after they are cleared does nothing and
      // leaves UnitStrings as first set.
      if (EnumValues != null && EnumValues.Count > 0)
      {
        // Set before the switch, so every enum-backed class, including those handed to the base,
        // is switched to the enum control law.
        ControlLaw = eSvControlLaw.Enum;

        switch ((SVClasses)ClassID)
        {
          case SVClasses.SV_EQ_FILTER:
            CreateEQFilterUnitStrings();
            break;
          case SVClasses.SV_LPF_FILTER:
            CreateLowPassFilterUnitStrings();
            break;
          case SVClasses.SV_HPF_FILTER:
            CreateHighPassFilterUnitStrings();
            break;
          case SVClasses.SV_CEQUEL_EQ_FILTER:
            CreateCEquelEQFilterUnitStrings();
            break;
          case SVClasses.SV_CEQUEL_LPF_FILTER:
            CreateCEquelLowPassFilterUnitStrings();
            break;
          case SVClasses.SV_CEQUEL_HPF_FILTER:
            CreateCEquelHighPassFilterUnitStrings();
            break;
          case SVClasses.SV_FIR_FILTER:
            CreateFIRFilterUnitStrings();
            break;
          case SVClasses.SV_FIR_FILTER_FAMILY:
            CreateFilterFamilyUnitStrings();
            break;
          // Other classes use the base labels; that call runs while EnumValues is still populated,
          // before the clear below.
          default:
            base.CreateUnitStrings();
            break;
        }

        // Clearing and nulling EnumValues makes this a one-time conversion and makes UnitStrings
        // the only label source afterwards.
        if (EnumValues != null)
        {
          EnumValues.Clear();
          EnumValues = null;
        }
      }
    }

    /// <summary>
    /// Three family labels, one more than the two families UsableFamilyTypes offers.
    /// </summary>
    private void CreateFilterFamilyUnitStrings()
    {
      UnitStrings = new string[] { "Off", "IIR", "FIR" };
    }

    /// <summary>
    /// Converts between a voltage reading and decibels relative to Max, and passes any other unit
    /// pair to the base.
    /// </summary>
    private double ITHDUnitConvert(double dVal, eSvUnits from, eSvUnits to)
    {      
      if (from == eSvUnits.VOLTAGE && to == eSvUnits.DB)
      {
        // Math.Log with base 10; with Max 100, a reading of 50 gives about -6.02 dB, while 200
        // would give +6.02 and is clamped to 0 by Math.Min; a reading of 0 gives negative
        // infinity.
        return Math.Min(20 * Math.Log((double)dVal / (float)Max, 10), 0);
      }
      else if (from == eSvUnits.DB && to == eSvUnits.VOLTAGE)
      {
        // The inverse without a clamp: -6.02 dB with Max 100 gives about 50, and +6.02 dB gives
        // about 200.
        return ((float)Max) * Math.Pow(10, dVal / 20);
      }
      else
      {
        return base.UnitConvert(dVal, from, to);
      }
    }

    /// <summary>
    /// Reads the analog gain-map setting from the node's configuration object and returns the
    /// full-scale reference for it.
    /// </summary>
    private byte XTi2FullScaleValue()
    {
      TELTANEX.VALRIBEX.Storage.Object obj = Node.NodeManager.Objects[Addresses.CONFIGURATION_SETTINGS_BASE];//0x8C00
      // The object and its state variable are looked up on every call, so a change to the gain map
      // takes effect on the next conversion.
      byte gainMap = (byte)obj.StateVariables[(ushort)(
        ConfigurationSettingsOffsets.CFG_ANALOG_10DB_GAIN_MAP)/*0x0006*/].Value;
      // Gain maps 0, 1 and 2 give 47, 59 and 69.
      switch (gainMap)
      {
        case 0: return 47;
        case 1: return 59;
        case 2: return 69;
      }
      // Any other gain-map value uses 100.
      return 100;
    }

    /// <summary>
    /// Same formulas as ITHDUnitConvert but relative to the gain-map full-scale value, and with no
    /// clamp on the decibel result.
    /// </summary>
    private double XTi2UnitConvert(double dVal, eSvUnits from, eSvUnits to)
    {
      if (from == eSvUnits.VOLTAGE && to == eSvUnits.DB)
      {
        // With gain map 1 the reference is 59: a reading of 59 gives 0 dB, 29.5 gives about -6.02
        // dB, and 118 gives about +6.02 dB.
        return 20.0 * Math.Log((double)dVal / (double)XTi2FullScaleValue(), 10);
      }
      else if (from == eSvUnits.DB && to == eSvUnits.VOLTAGE)
      {
        // Reads the gain map again for the inverse; -6.02 dB with reference 59 returns about 29.5.
        double fVal = (double)XTi2FullScaleValue() * Math.Pow(10, (double)dVal / 20);
        return fVal;
      }
      else
      {
        return base.UnitConvert(dVal, from, to);
      }
    }

    /// <summary>
    /// Picks the conversion by the owning node's ClassID; Node must be set before any conversion
    /// runs.
    /// </summary>
    public override double UnitConvert(double dVal, eSvUnits from, eSvUnits to)
    {

      // Node classes 143 and 147 use the gain-map reference, classes 76 and 140 use Max as
      // reference, and all others use the base conversion.
      if (Node.ClassID == 143 ||
          Node.ClassID == 147)
      {
        return XTi2UnitConvert(dVal, from, to);
      }
      else if (Node.ClassID == 76 ||
               Node.ClassID == 140)
      {
        return ITHDUnitConvert(dVal, from, to);
      }
      else
      {
        return base.UnitConvert(dVal, from, to);
      }
    }

    /// <summary>
    /// Formats through the base, then trims the text for percent units.
    /// </summary>
    public override string ValueToUnitStringAttributed(double dVal, eSvUnits unit, string Format, bool AppendAttribute)
    {
      string str = base.ValueToUnitStringAttributed(dVal, unit, Format, AppendAttribute);
      
      // Strip off the % on CEQ trim controls...
      if (unit == eSvUnits.Percent)
      {
        // Drops the last two characters only when the text is longer than two, so a five-character
        // result becomes three while a two-character one is left whole.
        if (str.Length > 2)
        {
          str = str.Remove((str.Length - 2));
        }
      }
      return str;
    }
  }
}

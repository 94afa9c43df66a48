using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Maps the graphs' curve kinds to the processing groups (BuddyProcessingGroups) whose
	/// parameters a curve of that kind binds, and makes the parameter set such a curve holds.
	/// </summary>
	public static class CurveMapper
	{
		public static BuddyProcessingGroups EQCurveTypeToBuddyType(TeltaNexCurveType curveType)
		{
			switch (curveType)
			{
				case TeltaNexCurveType.CROSSOVER:
					return BuddyProcessingGroups.BANDPASS;
				case TeltaNexCurveType.DEESSER:
					return BuddyProcessingGroups.DEESSER;
				case TeltaNexCurveType.FIR:
					return BuddyProcessingGroups.FIRIIR;
				default:
					return BuddyProcessingGroups.PEQ;
			}
		}

		public static BuddyProcessingGroups DynCurveTypeToBuddyType(TeltaNexDynProcessorCurveType curveType)
		{
			switch (curveType)
			{
				case TeltaNexDynProcessorCurveType.LIMITER:
					return BuddyProcessingGroups.TAILORED_LIMITER_OPTIMIZATIONS;
				case TeltaNexDynProcessorCurveType.GATE:
					return BuddyProcessingGroups.GATE_CONTROLS;
				case TeltaNexDynProcessorCurveType.AGC:
					return BuddyProcessingGroups.PROGRAM_LEVEL_BASED_CONTROL;
				default:
					return BuddyProcessingGroups.COMPRESSOR_LEVEL_PROCESSOR_CONTROLS;
			}
		}

		/// <summary>
		/// An empty parameter set of the kind a curve of the group holds.
		/// </summary>
		public static GraphParamBase CreateParams(BuddyProcessingGroups group)
		{
			switch (group)
			{
				case BuddyProcessingGroups.BANDPASS:
					return new Bandpass_Params();
				case BuddyProcessingGroups.DEESSER:
					return new DeEsser_Params();
				case BuddyProcessingGroups.FIRIIR:
					return new FIRIIR_Params();
				case BuddyProcessingGroups.COMPRESSOR_LEVEL_PROCESSOR_CONTROLS:
				case BuddyProcessingGroups.TAILORED_LIMITER_OPTIMIZATIONS:
				case BuddyProcessingGroups.GATE_CONTROLS:
				case BuddyProcessingGroups.PROGRAM_LEVEL_BASED_CONTROL:
					return new DynProcessorGraphParams();
				default:
					return new PEQ_Params();
			}
		}
	}
}

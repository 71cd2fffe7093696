namespace Obvodex.STSeries
{
    /// <summary>
    /// The phase reports completion through the callback passed to StartPhase, and GetNextPhaseId
    /// names the phase to run after it.
    /// </summary>
    public interface ISTSeriesWorkflowPhase 
    {
        /// <summary>
        /// Starts the phase.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="callback">The callback.</param>
        void StartPhase(STSeriesDevice device, STSeriesWorkflowPhase.PhaseCompleteDelegate callback);
        void StopPhase();
        int GetPhaseId();
        int GetNextPhaseId();
    }
}

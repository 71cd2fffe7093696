/*
 * Runs as the final workflow phase. It opens the device, adds each default region numbered above 1
 * to the current display and writes it, then refreshes all regions and reports completion with
 * next phase -1.
 */
namespace Obvodex.STSeries {
	// This is the default set of regions as stored in the deviceIDJSON on the STNullDevice.
	// Some regions may need to be overridden, which is done by defining custom regions in
	// the first three phases of the workflow, especially if using a device that does not
	// have DataDisplay support (like the SC10).

	public class STSeriesDefaultRegionsWorkflowPhase : ISTSeriesWorkflowPhase {
		public STSeriesDefaultRegionsWorkflowPhase () {}
		public void StartPhase(STSeriesDevice device, STSeriesWorkflowPhase.PhaseCompleteDelegate callback) {
			
			device.Open();		// This is the start of the workflow. The device needs to be opened
								// at some point and this is the place. This ensures that the device
								// is open for all subsequent phases.

			try {
				// The assumption here is that the workflow will first add any custom regions
				// and so subsequent regions will not have overlapping region numbers.
				STSeriesRegion[] regions = device.GetDefaultRegions();

				foreach(STSeriesRegion region in regions) {
					// Regions 0 and 1 are skipped; for example, defaults numbered 0, 1, 2 and 5
					// put only 2 and 5 on the display.
					if (region.RegionNumber > 1) {
						// The device is attached before the region joins the display and is
						// written.
						region.SetDevice(device);
						device.CurrentDisplay.AddRegion(region);
						region.WriteRegion();
					}
				}
				device.CurrentDisplay.UpdateAllRegions();
			} catch (STException) {
				// don't do anything. Likely does not support this. A higher-level phase of the workflow
				// should define regions.
			} 

			// The callback runs even after a swallowed STException, but an exception from Open
			// escapes before it is reached.
			callback(this, -1);	 // If there is another phase, then give us the phase id here.
 							  	 // This last phase of the workflow, since we return -1.			
		}

		public void StopPhase () {}
		public int GetPhaseId () { return -1; }
		public int GetNextPhaseId () { return -1; }
	}
}

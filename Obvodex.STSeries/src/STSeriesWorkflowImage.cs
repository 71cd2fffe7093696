namespace Obvodex.STSeries
{
	/// <summary>
	/// The background image of a workflow phase and where it is drawn on the display.
	/// </summary>
	/// <seealso cref="STSeriesWorkflowPhase"/>
	public class STSeriesWorkflowImage
	{
		private int x;
		private int y;
		private string filename;

		/// <summary>
		/// Instantiates a workflow image.
		/// </summary>
		/// <param name="x">The x position on the display, in pixels.</param>
		/// <param name="y">The y position on the display, in pixels.</param>
		/// <param name="filename">The monochrome BitMap file to draw.</param>
		public STSeriesWorkflowImage(int x, int y, string filename)
		{
			this.x = x;
			this.y = y;
			this.filename = filename;
		}

		/// <summary>
		/// The x position on the display, in pixels.
		/// </summary>
		public int X { get { return x; } }

		/// <summary>
		/// The y position on the display, in pixels.
		/// </summary>
		public int Y { get { return y; } }

		/// <summary>
		/// The image file.
		/// </summary>
		public string Filename { get { return filename; } }
	}
}

namespace Obvodex.STSeries
{
	/// <summary>
	/// A button of a workflow phase: its bounds on the display and what it does when touched.
	/// </summary>
	/// <seealso cref="STSeriesWorkflowPhase"/>
	public class STSeriesWorkflowButton
	{
		/// <summary>
		/// What a workflow button does when it is touched.
		/// </summary>
		public enum WorkflowButtonType
		{
			NEXT_SCREEN,
			HOME_SCREEN,
			PREVIOUS_SCREEN,
			CLEAR_SCREEN,
			ACCEPT_SIGNATURE
		}

		private int left;
		private int right;
		private int top;
		private int bottom;
		private WorkflowButtonType buttonType;

		/// <summary>
		/// Instantiates a workflow button.
		/// </summary>
		public STSeriesWorkflowButton(int left, int right, int top, int bottom, WorkflowButtonType buttonType)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
			this.buttonType = buttonType;
		}

		/// <summary>
		/// The left edge of the button.
		/// </summary>
		public int Left { get { return left; } }

		/// <summary>
		/// The right edge of the button.
		/// </summary>
		public int Right { get { return right; } }

		/// <summary>
		/// The top edge of the button.
		/// </summary>
		public int Top { get { return top; } }

		/// <summary>
		/// The bottom edge of the button.
		/// </summary>
		public int Bottom { get { return bottom; } }

		/// <summary>
		/// What the button does when it is touched.
		/// </summary>
		public WorkflowButtonType ButtonType { get { return buttonType; } }
	}
}

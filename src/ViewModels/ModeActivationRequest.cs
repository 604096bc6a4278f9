namespace TellaRio.ViewModels
{
	/// <summary>
	/// One pending switch-on request: command sent, command to read back, and the state that counts
	/// as success.
	/// </summary>
	public class ModeActivationRequest
	{
		private bool _requestPending;

		// Flag that indicates if a mode activation request is pending reception of resolved status values.
		public bool RequestPending
		{
			get { return _requestPending; }
			set { _requestPending = value; }
		}
		public string ModeName { get; set; }
		public string CommandSent { get; set; }
		public string CommandGetValue { get; set; }
		/// <summary>
		/// Float here, while FeedbackMessage holds ExpectedState as UInt32.
		/// </summary>
		public float ExpectedState { get; set; }
	}
}

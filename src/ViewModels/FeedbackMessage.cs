using System;
using System.Collections.Generic;

namespace TellaRio.ViewModels
{
	public class FeedbackMessage
	{
		public string ModeName { get; set; }                    // The mode that triggered the error message
		public eCMD CommandSent { get; set; }                 // The correponding laser command, others can be derived from that.
		public eCMD CommandGetValue { get; set; }
		public UInt32 ExpectedState { get; set; }
		public bool ActualState { get; set; }						// What the mastermind actually reported
		/// <summary>
		/// Can be null until assigned.
		/// </summary>
		public List<string> IncompatibleModes { get; set; }		// List of the modes that are active while we expect it to be off.
		public FeedbackType Type { get; set; }

		public string Title { get; set; }
		public string Details { get; set; }

		public string Message
		{
			// Title and Details joined by one space; a null part becomes empty, leaving a stray
			// space.
			get { return Title + " " + Details; }   
		}
	}
}

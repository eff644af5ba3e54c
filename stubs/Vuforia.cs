// Stand-in for Vuforia's tracker, not the tracker itself: only the members that src/ and example/
// call. The camera's part (example/) reports a target's new status; every registered handler hears it.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NOT_FOUND, DETECTED, TRACKED }

		private Status status = Status.NOT_FOUND;
		private readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

		public void OnTrackerUpdate(Status newStatus)
		{
			Status previous = status;
			status = newStatus;
			if (previous != newStatus)
				foreach (ITrackableEventHandler handler in handlers) handler.OnTrackableStateChanged(previous, newStatus);
		}
	}

	public class VirtualButtonBehaviour : MonoBehaviour { }
}

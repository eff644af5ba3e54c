/*
 * Declares a callback that receives a trackable's previous and new tracking status.
 */
using UnityEngine;

using Vuforia;

public interface ITrackableEventHandler
{
    void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus);
}

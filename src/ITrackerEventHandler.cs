/*
 * Declares a callback invoked when trackables have been updated.
 */
using UnityEngine;

using Vuforia;

public interface ITrackerEventHandler
{
    void OnTrackablesUpdated();
}

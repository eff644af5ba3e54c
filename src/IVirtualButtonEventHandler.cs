/*
 * Declares callbacks for a virtual button being pressed and released.
 */
using UnityEngine;

using Vuforia;

public interface IVirtualButtonEventHandler
{
    void OnButtonPressed(VirtualButtonBehaviour vb);
    void OnButtonReleased(VirtualButtonBehaviour vb);
}

// Stand-in for the XR Interaction Toolkit: not the real toolkit, no tracked hands or controllers.
// A socket is seated and emptied by the host with StartManualInteraction / EndManualInteraction.
using UnityEngine.Events;
using UnityEngine.XR.Interaction.Toolkit.Interactables;

namespace UnityEngine.XR.Interaction.Toolkit
{
    public class SelectEnterEventArgs { }
    public class SelectExitEventArgs { }
    public class SelectEnterEvent : UnityEvent<SelectEnterEventArgs> { }
    public class SelectExitEvent : UnityEvent<SelectExitEventArgs> { }
}

namespace UnityEngine.XR.Interaction.Toolkit.Interactables
{
    public interface IXRSelectInteractable
    {
        Transform transform { get; }
    }

    public class XRGrabInteractable : MonoBehaviour, IXRSelectInteractable { }
}

namespace UnityEngine.XR.Interaction.Toolkit.Interactors
{
    public class XRSocketInteractor : MonoBehaviour
    {
        public SelectEnterEvent selectEntered { get; } = new SelectEnterEvent();
        public SelectExitEvent selectExited { get; } = new SelectExitEvent();
        public IXRSelectInteractable firstInteractableSelected { get; private set; }
        public bool hasSelection => firstInteractableSelected != null;

        /// <summary>
        /// The event args carry nothing here, while the toolkit's args name the interactor and
        /// interactable.
        /// </summary>
        public void StartManualInteraction(IXRSelectInteractable interactable)
        {
            firstInteractableSelected = interactable;
            selectEntered.Invoke(new SelectEnterEventArgs());
        }

        public void EndManualInteraction()
        {
            firstInteractableSelected = null;
            selectExited.Invoke(new SelectExitEventArgs());
        }
    }
}

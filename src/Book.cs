/*
 * Checks five XR sockets for a set of books and finishes the puzzle once every socket holds the
 * object with its expected name. Listeners on each socket's select-entered and select-exited
 * events rerun Evaluate on every placement or removal, and OnEnable also evaluates once so books
 * already seated count. Evaluate requires all five sockets occupied before it compares any name.
 * Complete then plays the success clip and deactivates the two assigned objects, and the
 * _completed flag blocks any repeat while onlyTriggerOnce is set.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit.Interactors;
using UnityEngine.XR.Interaction.Toolkit.Interactables;

public class book : MonoBehaviour
{
    [Header("Sockets in order (Socket1..Socket5)")]
    [SerializeField] private XRSocketInteractor socket1;
    [SerializeField] private XRSocketInteractor socket2;
    [SerializeField] private XRSocketInteractor socket3;
    [SerializeField] private XRSocketInteractor socket4;
    [SerializeField] private XRSocketInteractor socket5;

    [Header("Expected book GameObject names (must match exactly)")]
    // Check the book gameobject for name, this order assumes book 1 starts in the leftmost. 
    [SerializeField] private string expectedNameSocket1 = "Yellow";
    [SerializeField] private string expectedNameSocket2 = "Blue";
    [SerializeField] private string expectedNameSocket3 = "Green";
    [SerializeField] private string expectedNameSocket4 = "Brown";
    [SerializeField] private string expectedNameSocket5 = "Red";

    [Header("Object to disappear")]
    [SerializeField] private GameObject objectToDisappear;
    [SerializeField] private GameObject blackbox;

    [Header("Audio cue")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip successClip;

    [Header("Options")]
    [SerializeField] private bool onlyTriggerOnce = true;
    [SerializeField] private bool ignoreNameCase = true;
    [Tooltip("If your grabbed objects are nested, you can compare the topmost/root name instead.")]
    [SerializeField] private bool compareRootObjectName = true;

    /// <summary>
    /// Set by Complete and never cleared, so with onlyTriggerOnce the puzzle cannot fire again
    /// while this component lives.
    /// </summary>
    private bool _completed;

    private void OnEnable()
    {
        Hook(socket1, true);
        Hook(socket2, true);
        Hook(socket3, true);
        Hook(socket4, true);
        Hook(socket5, true);

        // Sockets may already hold books when this component is enabled, and no select event would
        // report them.
        Evaluate();
    }

    private void OnDisable()
    {
        Hook(socket1, false);
        Hook(socket2, false);
        Hook(socket3, false);
        Hook(socket4, false);
        Hook(socket5, false);
    }

    /// <summary>
    /// Each listener added on enable is removed on disable, so a disabled component does not react
    /// to socket changes.
    /// </summary>
    private void Hook(XRSocketInteractor socket, bool hook)
    {
        if (socket == null) return;

        if (hook)
        {
            socket.selectEntered.AddListener(OnSocketChanged);
            socket.selectExited.AddListener(OnSocketChanged);
        }
        else
        {
            socket.selectEntered.RemoveListener(OnSocketChanged);
            socket.selectExited.RemoveListener(OnSocketChanged);
        }
    }

    /// <summary>
    /// Entered and exited events pass different argument types, so two overloads are needed; both
    /// ignore the arguments and re-check every socket.
    /// </summary>
    private void OnSocketChanged(UnityEngine.XR.Interaction.Toolkit.SelectEnterEventArgs args) => Evaluate();
    private void OnSocketChanged(UnityEngine.XR.Interaction.Toolkit.SelectExitEventArgs args) => Evaluate();

    private void Evaluate()
    {
        if (_completed && onlyTriggerOnce) return;

        // A removal fires selectExited and lands here with a socket empty, so the check simply
        // waits for the next placement.
        if (!socket1.hasSelection || !socket2.hasSelection || !socket3.hasSelection || !socket4.hasSelection || !socket5.hasSelection)
            return;

        if (Matches(socket1, expectedNameSocket1) &&
            Matches(socket2, expectedNameSocket2) &&
            Matches(socket3, expectedNameSocket3) &&
            Matches(socket4, expectedNameSocket4) &&
            Matches(socket5, expectedNameSocket5))
        {
            Complete();
        }
    }

    private bool Matches(XRSocketInteractor socket, string expectedName)
    {
        if (socket == null || !socket.hasSelection) return false;

        // Only the first selected interactable is compared, which is the one object a socket
        // holds.
        var interactable = socket.firstInteractableSelected;
        if (interactable == null) return false;

        GameObject go = interactable.transform.gameObject;

        // Example: a grabbed mesh named "Cover" under a root named "Blue" is read as "Blue" when
        // comparing root names, and as "Cover" otherwise.
        string actualName = compareRootObjectName ? go.transform.root.name : go.name;

        if (ignoreNameCase)
            return string.Equals(actualName, expectedName, System.StringComparison.OrdinalIgnoreCase);

        return actualName == expectedName;
    }

    private void Complete()
    {
        if (_completed && onlyTriggerOnce) return;

        // The flag is set before the cues run, so a socket event raised by deactivating objects
        // cannot complete the puzzle a second time.
        _completed = true;

        if (audioSource != null && successClip != null)
            audioSource.PlayOneShot(successClip);

        if (objectToDisappear != null)
            objectToDisappear.SetActive(false);

        if (blackbox != null)
            blackbox.SetActive(false);
    }
}

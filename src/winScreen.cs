/*
 * Ties an assigned canvas object's visibility to this component: Awake, OnEnable and OnDisable
 * each apply whether the component is active and enabled, and OnDestroy hides it.
 */
using UnityEngine;

public class winScreen : MonoBehaviour
{
    [Header("World Space Canvas Root")]
    [Tooltip("Assign the Canvas GameObject (or a parent) that you want to enable/disable.")]
    [SerializeField] private GameObject worldSpaceCanvasRoot;

    private void Awake()
    {
        Apply();
    }

    private void OnEnable()
    {
        Apply();
    }

    private void OnDisable()
    {
        Apply();
    }

    private void OnDestroy()
    {
        // Hides the canvas when this component is destroyed, as it is not destroyed along with it.
        if (worldSpaceCanvasRoot != null)
            worldSpaceCanvasRoot.SetActive(false);
    }

    private void Apply()
    {
        if (worldSpaceCanvasRoot == null) return;
        // Show the canvas only when this script's GameObject is active AND enabled.
        worldSpaceCanvasRoot.SetActive(isActiveAndEnabled);
    }

    private void QuitGame()
    {
        Application.Quit();
    }
}

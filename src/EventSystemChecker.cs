/*
 * After each scene load, adds an EventSystem with standalone and touch input modules if the new
 * scene has none, so UI input keeps working.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour
{
    void OnLevelWasLoaded()
    {
        if (!FindObjectOfType<EventSystem>())
        {
            GameObject eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();

            var standaloneInputModule = eventSystem.AddComponent<StandaloneInputModule>();
            standaloneInputModule.forceModuleActive = true;

            eventSystem.AddComponent<TouchInputModule>();
        }
    }
}

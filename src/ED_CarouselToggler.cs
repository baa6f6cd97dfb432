/*
 * Keeps a list of the Toggle components that sit directly under Container and moves the carousel
 * between them with the base class's CenterToggleOnRect. Start builds the list through
 * RefreshList, and it has to be rebuilt whenever children change, because every navigation method
 * reads it. GetLastId records the index of targetToggle so that RefreshAfterRemovingItem can
 * reselect a nearby toggle. Update recomputes isLastIndex every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AsPerSpec;

public class ED_CarouselToggler : CarouselToggler
{
    /// <summary>
    /// Holds only direct children of Container; toggles nested deeper are left out.
    /// </summary>
    List<Toggle>       toggles = new List<Toggle>();
    public Transform   Container;
    public bool        isLastIndex;
    int LastId = 0;

    protected override void Start()
    {
        base.Start();
        RefreshList();
    }

    public void Cleanup()
    {
        toggles = new List<Toggle>();
        // Destroys every Toggle found anywhere under contentRectTransform, not only Container's
        // children, and leaves the list empty.
        Toggle[] alltoggles = contentRectTransform.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < alltoggles.Length; i++) { DestroyImmediate(alltoggles[i].gameObject); }
    }

    public void RefreshList()
    {
        toggles = new List<Toggle>();
        Toggle[] alltoggles = contentRectTransform.GetComponentsInChildren<Toggle>();
        if (alltoggles == null) return;
        for (int i = 0; i < alltoggles.Length; i++)
        {
            if (alltoggles[i].transform.parent == Container.transform)
            {
                toggles.Add(alltoggles[i]);
            }
        }
    }

    public void GetLastId()
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            if (toggles[i] == targetToggle)
            {
                // If targetToggle is not in the list, LastId keeps its previous value.
                LastId = i;
                break;
            }
        }
    }

    public void RefreshAfterRemovingItem()
    {
        toggles = new List<Toggle>();
        Toggle[] alltoggles = contentRectTransform.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < alltoggles.Length; i++)
        {
            if (alltoggles[i].transform.parent == Container.transform)
            {
                toggles.Add(alltoggles[i]);
            }
        }
        if (toggles.Count > 0)
        {
            // GetLastId must be called before the removal. The clamp keeps the old index valid:
            // LastId 4 with five toggles becomes 3 after one is removed.
            LastId = Mathf.Clamp(LastId, 0, toggles.Count - 1);
            targetToggle = toggles[LastId];
            targetToggle.isOn = true;
            CenterToggleOnRect(targetToggle);
        }
    }

    public void NextToggle()
    {
        // If no toggle is on, the search falls back to index 0, so the carousel moves to the
        // second toggle.
        int currentToggle = 0;
        for (int i = 0; i < toggles.Count; i++)
        {
            if (toggles[i].isOn)
            {
                currentToggle = i;
                break;
            }
        }
        if (currentToggle+1 < toggles.Count) CenterToggleOnRect(toggles[currentToggle + 1]);
    }

    /// <summary>
    /// Expects at least one toggle in the list.
    /// </summary>
    public void SkipToLastToggle() { CenterToggleOnRect(toggles[toggles.Count - 1]); }

    void Update()
    {
        isLastIndex = false;
        if (toggles.Count > 0)
        {
            // isLastIndex is true only when the target is the final toggle and that toggle is also
            // on.
            if (targetToggle == toggles[toggles.Count - 1])
            {
                if (targetToggle.isOn)
                {
                    isLastIndex = true;
                }
            }
        }
    }
}

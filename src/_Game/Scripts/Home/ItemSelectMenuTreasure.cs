/*
 * A menu tab in the treasure popup. Select runs the action given to Init and shows the highlight;
 * UnSelect only hides the highlight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemSelectMenuTreasure : MonoBehaviour
{
    [SerializeField] GameObject GO_BGSelect;

    private Action actionSelect;

    public void Init(Action action)
    {
        actionSelect = action;
    }

    public void Select()
    {
        // Init must run first: with no action set, this call throws.
        actionSelect();

        GO_BGSelect.SetActive(true);
    }

    public void UnSelect()
    {
        GO_BGSelect.SetActive(false);
    }
}

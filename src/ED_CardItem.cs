/*
 * Holds an Icon image and a Description text for a card, set in the Inspector; the class has no
 * behaviour of its own.
 */
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.MyListView;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ED_CardItem : MonoBehaviour
{
    public Image Icon;
    public Text Description;

}

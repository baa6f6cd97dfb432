/*
 * Model and views holder for one row of the top-countries list. CollectViews finds the rank,
 * country, value and value-type texts and the flag's remote image by path under the row root.
 * UpdateFromModel then writes a model's strings into them and starts loading the flag image from
 * its address.
 */
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.MyListView;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using UnityEngine;
using UnityEngine.UI;

public class ED_TournamentTopCountriesItemModel
{
    public string Rank;
    public string FlagImage;
    public string Country;
	public string Value;
    public string ValueType;
}


public class ED_TournamentTopCountriesViewHolder : BaseItemViewsHolder
{
    public Text Rank, Country, Value, ValueType;
    public RemoteImageBehaviour RemoteImage;


    public override void CollectViews()
	{
		base.CollectViews();

        // Rank sits under the Flag object, so these paths must follow the prefab's hierarchy.
        root.GetComponentAtPath("Flag/Rank", out Rank);
        root.GetComponentAtPath("Country", out Country);
        root.GetComponentAtPath("Value", out Value);
        root.GetComponentAtPath("ValueType", out ValueType);
        root.GetComponentAtPath("Flag", out RemoteImage);
   
    }


	public virtual void UpdateFromModel(ED_TournamentTopCountriesItemModel model)
	{
        Rank.text = model.Rank;
        Country.text = model.Country;
        Value.text = model.Value;
        ValueType.text = model.ValueType;

        RemoteImage.Load(model.FlagImage);
    }
}

/*
 * Plain data shapes for categories, businesses and the add-business form, with settable properties
 * that a JSON serializer can fill. They carry no behavior beyond MainCategoryWithKey starting with
 * an empty list.
 */
using System;
using System.Collections.Generic;

public class MainCategoryWithKey
{
    public List<MainCategory> MainCategories { get; set; }
    public Guid Key { get; set; }   
    public bool isUnlocked { get; set; }    

    /// <summary>
    /// Creating the list here means MainCategories is an empty list rather than null until it is
    /// filled or replaced.
    /// </summary>
    public MainCategoryWithKey()
    {
        MainCategories = new List<MainCategory>();
    }
}

public class MainCategory
{
    public int Id { get; set; }   
    public string Name { get; set; }
    public string Description { get; set; }    
}

public class Categories
{
    public int Id { get; set; }            
    public string Name { get; set; }
    public string Thumbnail { get; set; }
    /// <summary>
    /// Stored as a byte, so the diamond requirement ranges from 0 to 255.
    /// </summary>
    public byte RequiredDiamonds { get; set; }
    public int RequiredCredits { get; set; }
    public string LevelName { get; set; }
}

public class Business
{
    public int SubCategoryId { get; set; }   
    public string Name { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public Guid Key { get; set; }
}

public class AddBusinessData
{
    public string MainCategory { get; set; }
    public string SubCategory { get; set; }
    public string BusinessName { get; set; }
    public string SelectedMainCategory { get; set; }
    public int SelectedMainCategoryId { get; set; } 
    public string SelectedSubCategory { get; set; }
    public int SelectedSubCategoryId { get; set; }  
    public int CostCredits { get; set; }
    public int CostDiamonds { get; set; }
}

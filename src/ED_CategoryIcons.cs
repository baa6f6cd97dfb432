using UnityEngine;

/// <summary>
/// The category icons of the business page, one sprite per category shown.
/// </summary>
public class ED_CategoryIcons : MonoBehaviour
{
    public Sprite FoodCafe;
    public Sprite FoodRestaurant;
    public Sprite ShopsStores;
    public Sprite ShopsGym;
    public Sprite ShopsBanking;
    public Sprite NightlifeBars;
    public Sprite NightlifeClubs;
    public Sprite Education;
    public Sprite ProfessionalOffice;
    public Sprite ProfessionalHospital;
    public Sprite ProfessionalLandmark;
    public Sprite TransportTrains;
    public Sprite TransportAirport;
    public Sprite TransportBus;
    public Sprite TransportHotel;
    public Sprite ArtsTheater;
    public Sprite ArtsMovies;
    public Sprite ArtsStadium;
}

/// <summary>
/// Reverse look-up answers of a place name: the features of a geocoder (RootObject), and the address
/// of the OpenStreetMap look-up (Xml2CSharp.RootObject). Fields, as JsonUtility reads them.
/// </summary>
[System.Serializable]
public class RootObject
{
    public LocationFeature[] features;
}

[System.Serializable]
public class LocationFeature
{
    public string text;
    public string place_name;
}

namespace Xml2CSharp
{
    public class RootObject
    {
        public Address address;
    }

    public class Address
    {
        public string road;
        public string suburb;
        public string city;
    }
}

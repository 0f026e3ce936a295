namespace LiveChat.Entities
{
    /// <summary>
    /// Where a visitor is: in China or not, and the province and city.
    /// </summary>
    public class Location
    {
        public bool IsChina;
        public string Province;
        public string City;
    }
}

namespace PrineZa.Core.Models
{
    /// <summary>
    /// This is the accessibility of the content: whether in Web Portal only,
    /// Mobile Only, or Both. 
    /// </summary>
    public enum ClientAppType
    {
        WebPortal = 1,
        Mobile,
        Both
    }
}

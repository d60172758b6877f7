/*
 * Plain data for one shop entry: position, product id, name, star count and display price.
 */
namespace UI.Academy
{
    public class ShopProduct
    {
        public int Pr_Position { get; set; }
        public string Pr_Id { get; set; }
        public string Pr_ProductName { get; set; }
        public int Pr_ProductStars { get; set; }
        public string Pr_DisplayProductPrice { get; set; }
    }
}

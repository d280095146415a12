/*
 * Pairs a page size with its displayed text for the page-size combo box.
 */
namespace BRISANEX.Client.OL
{
    public class NumItemPerPage
    {
        public string DisplayValue { get; set; }
        public int Value { get; set; }
    }
}

/*
 * Holds a customer's name as a plain settable property, nothing more.
 */
namespace FenneFen.ViewModel
{
    public class Customer
    {
        public string Name { get; set; }      
    }
}

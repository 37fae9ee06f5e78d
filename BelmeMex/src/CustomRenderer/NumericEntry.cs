/*
 * An Entry whose keyboard defaults to numeric; XAML can still override it.
 */
using Xamarin.Forms;

namespace BelmeMex.CustomRenderer
{
    public class NumericEntry : Entry
    {
        public NumericEntry()
        {
            Keyboard = Keyboard.Numeric;
        }
    }
}

/*
 * Declares an Entry subclass that adds no members or behaviour.
 */
using Xamarin.Forms;

namespace BelmeMex.CustomRenderer
{
    public class MyEntry : Entry
    {
    }
}

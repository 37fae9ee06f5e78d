/*
 * Loads the shell's XAML and registers ItemDetailPage as a route named after its type.
 */
using BelmeMex.Views;
using Xamarin.Forms;

namespace BelmeMex
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            Routing.RegisterRoute(nameof(ItemDetailPage), typeof(ItemDetailPage));
        }
    }
}

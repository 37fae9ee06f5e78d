/*
 * Loads the page's XAML layout and binds it to a new item detail view model.
 */
using BelmeMex.ViewModels;
using Xamarin.Forms;

namespace BelmeMex.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        public ItemDetailPage()
        {
            InitializeComponent();
            // Each page instance gets its own view model.
            BindingContext = new ItemDetailViewModel();
        }
    }
}

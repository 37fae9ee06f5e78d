/*
 * Holds an item's Text and Description as bindable properties that raise PropertyChanged when they
 * change.
 */
namespace BelmeMex.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        string text;
        string description;

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using BelmeMex.Model;

namespace BelmeMex.Services
{
   public interface IDataStore<NewItemPage> 
    {
        Task<bool> AddItemAsync(NewItemPage item);
        Task<IEnumerable<NewItemPage>> GetItemsAsync(bool forceRefresh = false);
    }
}

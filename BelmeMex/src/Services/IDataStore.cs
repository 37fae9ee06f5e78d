/*
 * Contract for an asynchronous store that adds one item and returns the whole item collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BelmeMex.Model;

namespace BelmeMex.Services
{
   public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
